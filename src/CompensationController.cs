/*
 * Collects compensation or revoke entries sent by the server and applies them to the player once
 * the game is in a quiet state. LoadValues restores the saved list from PlayerPrefs and, unless
 * resuming from pause, asks the server for entries. Each parsed entry is parked in a waiting list
 * and a delete request goes out with its id. A deleted reply moves the entry into the pending
 * list, while a not-deleted reply drops it. Both replies ask the server again, so the cycle
 * repeats until the server says none are available; then the dialog opens and every pending entry
 * is applied, cleared and saved.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CompensationController : MonoBehaviour, ISaveController {

    /// <summary>
    /// Set in Awake, so it points at whichever instance woke last.
    /// </summary>
    public static CompensationController Instance;
    /// <summary>
    /// Entries whose deletion the server confirmed; only these are saved, shown and applied.
    /// </summary>
    List<Compensation> compensations = new List<Compensation>();
    /// <summary>
    /// Entries still waiting for the server's delete reply; they are never saved, so they are gone
    /// after a restart.
    /// </summary>
    List<Compensation> compensationsToBeAdded = new List<Compensation>();

    void Awake()
    {
        Instance = this;
    }

    void AskServerForCompensation()
    {
        ServerCommunicationController.Instance.AskForCompensation();
    }

    /// <summary>
    /// Anything other than a JSON array is ignored. Each valid entry is queued and its deletion
    /// requested right away; the reply for it arrives through the two delete handlers below.
    /// </summary>
    public void ParseCompensationAvailableResponse(JSONObject json)
    {
        if (json == null || !json.IsArray)
        {
            return;
        }
        DebugController.Log(json.ToString());
        for (int i = 0; i < json.list.Count; i++)
        {
            JSONObject rewartTypeValueObj = json.list[i];
            Compensation compensation = Compensation.ParseCompensation(rewartTypeValueObj);
            if (compensation != null)
            {
                compensationsToBeAdded.Add(compensation);
                ServerCommunicationController.Instance.AskForCompensationDelete(compensation.Id);
            }
        }
    }

    /// <summary>
    /// Ends the request cycle: with nothing pending, no dialog is shown.
    /// </summary>
    public void ParseCompensationNotAvailableResponse()
    {
        if (compensations.Count > 0)
        {
            ShowCompensationsDialog();
        }
    }

    /// <summary>
    /// Moves only the first waiting entry whose id equals the reply's "key". Removing inside the
    /// loop is fine because the loop breaks right after.
    /// </summary>
    public void ParseCompensationDeletedResponse(JSONObject json)
    {
        if (json == null)
        {
            return;
        }
        string id = string.Empty;
        json.GetField(ref id, "key");
        for (int i = 0; i < compensationsToBeAdded.Count; i++)
        {
            if (compensationsToBeAdded[i].Id == id)
            {
                compensations.Add(compensationsToBeAdded[i]);
                compensationsToBeAdded.Remove(compensationsToBeAdded[i]);
                break;
            }
        }
        // Asking again keeps the cycle going until the server reports nothing available.
        AskServerForCompensation();
    }

    /// <summary>
    /// An entry the server failed to delete is dropped and never applied.
    /// </summary>
    public void ParseCompensationNotDeletedResponse(JSONObject json)
    {
        if (json == null)
        {
            return;
        }
        string id = string.Empty;
        json.GetField(ref id, "key");
        for (int i = 0; i < compensationsToBeAdded.Count; i++)
        {
            if (compensationsToBeAdded[i].Id == id)
            {
                compensationsToBeAdded.Remove(compensationsToBeAdded[i]);
                break;
            }
        }
        AskServerForCompensation();
    }

    /// <summary>
    /// If any of these blocking states is active, the entries simply stay pending (and saved), and
    /// are applied on a later not-available reply once the game is idle.
    /// </summary>
    void ShowCompensationsDialog()
    {
        if (PlayerPrefs.GetInt("ChangeLogSeen", 0) != CurrentBundleVersion.Version
            || TimebreakerController.Instance.GetIsInTimebreaker()
            || FirstThreeMinutesController.Instance.IsInTutorial()
            || RandomEventsController.Instance.currentRandomEvent != RandomEventsController.RandomEvent.None
            || BonusBoostController.Instance.IsInBonusOrChallengeMode())
        {
            return;
        }
        // The panel is opened before ApplyAllCompensations empties the list.
        GUIController.Instance.OpenCompensationPanel();
        ApplyAllCompensations();
    }

    /// <summary>
    /// The list is cleared before Save, so the saved state holds no pending entries; saving first
    /// would restore and apply them again on the next load.
    /// </summary>
    public void ApplyAllCompensations()
    {
        for (int i = 0; i < compensations.Count; i++)
        {
            CompensateOrRevokeRewardToUser(compensations[i]);
        }
        ItemController.Instance.UnlockAllItemsToCurrentLevel(LevelController.Instance.GetCurrentLevel());
        compensations.Clear();
        SaveController.Instance.Save();
    }

    /// <summary>
    /// Returns the live list, not a copy; ApplyAllCompensations empties the same object.
    /// </summary>
    public List<Compensation> GetAllRewardsFromPendingCompensations()
    {
        return compensations;
    }

    /// <summary>
    /// The stored reward value goes on unchanged; the type says whether it is given or taken.
    /// </summary>
    public void CompensateOrRevokeRewardToUser(Compensation compensation)
    {
        // The two checks are independent; a type value loaded from storage that matches neither
        // enum member applies nothing.
        if (compensation.CompensationType == CompensationType.Compensation)
        {
            CompensateUser(compensation);
        }

        if (compensation.CompensationType == CompensationType.Revoke)
        {
            RevokeCompensation(compensation);
        }
    }

    /// <summary>
    /// Reward types other than Coins, Karma and Item fall through the switch with no effect.
    /// </summary>
    void CompensateUser(Compensation compensation)
    {
        if (compensation.CompensationType == CompensationType.Compensation)
        {
            Reward reward = compensation.Reward;
            switch (reward.GetRewardType())
            {
                case RewardType.Coins:
                    Player.Instance.CoinsAdd(reward.GetRewardValue());
                    break;
                case RewardType.Karma:
                    Player.Instance.KarmaAdd(reward.GetRewardValue());
                    break;
                case RewardType.Item:
                    ItemController.Instance.AddCompensationItem(reward.GetRewardValue());
                    break;
            }
        }
    }

    /// <summary>
    /// Mirrors CompensateUser, removing the same positive amount instead of adding it.
    /// </summary>
    void RevokeCompensation(Compensation compensation)
    {
        if (compensation.CompensationType == CompensationType.Revoke)
        {
            Reward reward = compensation.Reward;
            switch (reward.GetRewardType())
            {
                case RewardType.Coins:
                    Player.Instance.CoinsRemove(reward.GetRewardValue());
                    break;
                case RewardType.Karma:
                    Player.Instance.KarmaRemove(reward.GetRewardValue());
                    break;
                case RewardType.Item:
                    ItemController.Instance.RevokeItem(reward.GetRewardValue());
                    break;
            }
        }
    }

    /// <summary>
    /// Stores enums as ints; an empty list is written as an empty JSON array, overwriting earlier
    /// saved entries.
    /// </summary>
    public void SaveValues()
    {
        JSONObject json = new JSONObject(JSONObject.Type.ARRAY);
        foreach (Compensation compensation in compensations)
        {
            JSONObject json2 = new JSONObject(JSONObject.Type.OBJECT);
            json2.AddField("compensationID", compensation.Id);
            json2.AddField("compensationType", (int)compensation.CompensationType);
            json2.AddField("rewardType", (int)compensation.Reward.RewardType);
            json2.AddField("rewardValue", compensation.Reward.RewardValue);
            json.Add(json2);
        }
        PlayerPrefs.SetString("Compensations", json.ToString());
    }

    /// <summary>
    /// A missing saved string keeps the current list. Missing fields fall back to
    /// CompensationType's default, Coins and 0, and any entry with a zero value or empty id is
    /// skipped. afterPause suppresses the server request.
    /// </summary>
    public void LoadValues(bool afterPause = false)
    {
        string stringJson = PlayerPrefs.GetString("Compensations", string.Empty);
        if (!string.IsNullOrEmpty(stringJson))
        {
            compensations = new List<Compensation>();
            JSONObject json = new JSONObject(stringJson);
            for (int i = 0; i < json.list.Count; i++)
            {
                JSONObject json2 = json.list[i];
                Compensation compensation = new Compensation();
                RewardType rewardType = RewardType.Coins;
                int rewardValue = 0;
                json2.GetField(ref compensation.Id, "compensationID");
                JSONObject jsonObject = json2.GetField("compensationType");
                if (jsonObject != null)
                {
                    // The stored int is cast without a range check.
                    compensation.CompensationType = (CompensationType)((int)jsonObject.n);
                }
                jsonObject = json2.GetField("rewardType");
                if (jsonObject != null)
                {
                    rewardType = (RewardType)((int)jsonObject.n);
                }
                jsonObject = json2.GetField("rewardValue");
                if (jsonObject != null)
                {
                    rewardValue = (int)jsonObject.n;
                }
                compensation.Reward = new Reward(rewardType, rewardValue);
                if (rewardValue != 0 && compensation.Id != string.Empty)
                {
                    compensations.Add(compensation);
                }
            }
        }
        if (!afterPause)
        {
            AskServerForCompensation();
        }
    }

    public void SerializeValues(ref JSONObject json)
    {
        // Reads PlayerPrefs rather than the in-memory list, so SaveValues must run first for
        // current entries to be included. URL-escaping keeps the nested JSON as one plain string
        // field.
        json.AddField("Compensations", WWW.EscapeURL(PlayerPrefs.GetString("Compensations", string.Empty)));
    }

    public void DeserializeValues(JSONObject json)
    {
        if (json.HasField("Compensations"))
        {
            // Only PlayerPrefs is updated; the in-memory list changes on the next LoadValues.
            PlayerPrefs.SetString("Compensations", WWW.UnEscapeURL(json.GetField("Compensations").str));
        }
    }

    /// <summary>
    /// These menu entries add fixed-id entries straight to the pending list, bypassing the server
    /// round trip.
    /// </summary>
    [ContextMenu("CompensateStretchromper")]
    void DebugCompensateStretchromper()
    {
        Compensation compensation = new Compensation();
        compensation.CompensationType = CompensationType.Compensation;
        compensation.Id = "1";
        compensation.Reward = new Reward(RewardType.Item, 14003);
        compensations.Add(compensation);
    }

    [ContextMenu("RevokeStretchromper")]
    void DebugRevokeStretchromper()
    {
        Compensation compensation = new Compensation();
        compensation.CompensationType = CompensationType.Revoke;
        compensation.Id = "2";
        compensation.Reward = new Reward(RewardType.Item, 14003);
        compensations.Add(compensation);
    }

    [ContextMenu("CompensateCoins")]
    void DebugCompensateCoins()
    {
        Compensation compensation = new Compensation();
        compensation.CompensationType = CompensationType.Compensation;
        compensation.Id = "3";
        compensation.Reward = new Reward(RewardType.Coins, 100);
        compensations.Add(compensation);
    }

    [ContextMenu("RevokeCoins")]
    void DebugRevokeCoins()
    {
        Compensation compensation = new Compensation();
        compensation.CompensationType = CompensationType.Revoke;
        compensation.Id = "4";
        compensation.Reward = new Reward(RewardType.Coins, 100);
        compensations.Add(compensation);
    }

    [ContextMenu("CompensateKarma")]
    void DebugCompensateKarma()
    {
        Compensation compensation = new Compensation();
        compensation.CompensationType = CompensationType.Compensation;
        compensation.Id = "5";
        compensation.Reward = new Reward(RewardType.Karma, 10);
        compensations.Add(compensation);
    }

    [ContextMenu("RevokeKarma")]
    void DebugRevokeKarma()
    {
        Compensation compensation = new Compensation();
        compensation.CompensationType = CompensationType.Revoke;
        compensation.Id = "6";
        compensation.Reward = new Reward(RewardType.Karma, 10);
        compensations.Add(compensation);
    }

    /// <summary>
    /// Goes through the same blocking checks as the normal path.
    /// </summary>
    [ContextMenu("ShowCompensationPanel")]
    void DebugShowCompensationsDialog()
    {
        ShowCompensationsDialog();
    }

}
