/*
 * Fills in and shows the single reused notification panel for each GameMessage the game raises.
 * SetGameMessage first resets the shared widgets (text visible; rewards, checkmark and achievement
 * icon hidden; game-atlas icon tinted opaque white). It then branches on the message type to play
 * a sound, start the show animation and run one Setup method that writes the title, text and icon.
 * Reward-bearing Setup methods pass their rewards to SetRewards, which fills up to three
 * label/sprite slots, and many of them also drop the rewards into the scene and mark their source
 * (task, daily bonus, achievement) as consumed. After the branch, the game-atlas icon is resized
 * to its native size with a capped height.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Developer;
using static Enums;
using UnityEngine;

/// <summary>
/// Holds Inspector-wired references to every widget of the message panel. Every Setup method writes
/// to the same widgets, so whatever SetGameMessage's reset does not cover keeps the values the
/// previous message left.
/// </summary>
public class MessageGUI : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake to the most recently awoken instance, and null until then; other
    /// controllers reach SetGameMessage through it.
    /// </summary>
    public static MessageGUI Instance = null;

    public GameObject PanelMessage = null;
    public UILabel Label_Title = null;
    public UILabel Label_Text = null;
    /// <summary>
    /// These are two alternative icon containers. Every type except Achievement shows the
    /// game-atlas one; SetupAchievementMessage swaps them.
    /// </summary>
    public GameObject PanelIconGameAtlas = null;
    public GameObject PanelIconAchievementAtlas = null;
    public UISprite IconSpriteGameAtlas = null;
    public UISprite IconSpriteAchievementAtlas = null;
    public UISprite IconBackgroundLeftSpriteAchievementAtlas = null;
    public UISprite IconBackgroundRightSpriteAchievementAtlas = null;
    /// <summary>
    /// Three fixed reward slots, each a label paired with the sprite of the same number. SetRewards
    /// fills them in order and sets their visibility by the count of rewards it placed.
    /// </summary>
    public UILabel RewardLabel0 = null;
    public UILabel RewardLabel1 = null;
    public UILabel RewardLabel2 = null;
    public UISprite RewardSprite0 = null;
    public UISprite RewardSprite1 = null;
    public UISprite RewardSprite2 = null;
    public GameObject PanelRewards = null;

    /// <summary>
    /// Shown only by the quest-task and event-task setups, and hidden again at the start of every
    /// SetGameMessage.
    /// </summary>
    public GameObject Checkmark = null;

    /// <summary>
    /// Sound names passed to SoundController.PlayOneShot, several of them shared between types. For
    /// example, ItemLocked, FacebookError, FacebookInviteError, SaveImageFailed and LoadError all
    /// use AudioError.
    /// </summary>
    public string AudioAchievement = String.Empty;
    public string AudioDailyTask = String.Empty;
    public string AudioIllness = String.Empty;
    public string AudioMood = String.Empty;
    public string AudioError = String.Empty;
    public string AudioStandard = String.Empty;

    public Single ReactDuration = 0.5f;
    public Single DisplayDuration = 3.0f;

    void Awake()
    {
        // Whichever MessageGUI awakes last becomes Instance.
        Instance = this;
    }

    /// <summary>
    /// Resets the shared widget state, then handles the message's type: plays its sound, starts the
    /// show animation and runs the matching Setup. The animation's second argument depends on the
    /// type: 3 for most types, 5 for SilentAchievement and 6 for AppOfTheDayDownloaded. Unlisted
    /// types only log a warning, but the icon resizing after the switch still runs.
    /// </summary>
    public void SetGameMessage(GameMessage message)
    {
        // Because the panel is reused, this reset undoes what the previous message's Setup
        // changed. Setup methods that need a different state override it afterwards.
        Label_Text.gameObject.SetActive(true);
        PanelRewards.SetActive(false);
        Checkmark.SetActive(false);
        // Opaque white tint, so no earlier tint carries over. Each Setup sets the alpha again.
        IconSpriteGameAtlas.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        // Every type except Achievement relies on this reset to show the game-atlas icon instead
        // of the achievement panel.
        PanelIconAchievementAtlas.SetActive(false);
        PanelIconGameAtlas.gameObject.SetActive(true);

        switch (message.MessageType)
        {
            case GameMessageType.Achievement:
                // Achievement uses its own animation call, which takes the achievement, instead of
                // the generic StartAnimationToShowMessage.
                SoundController.Instance.PlayOneShot(AudioAchievement, SoundController.SoundLayer.Fx, 0.4f);
                SetupAchievementMessage(message);
                MessageAnimationController.Instance.StartAnimationToShowAchievementMessage(message.Achievement);
                break;

            case GameMessageType.Illness:
                SoundController.Instance.PlayOneShot(AudioIllness, SoundController.SoundLayer.Fx, 0.4f);
                SetupIllnessMessage(message);
                MessageAnimationController.Instance.StartAnimationToShowMessage(true, 3);
                break;

            case GameMessageType.Mood:
                SoundController.Instance.PlayOneShot(AudioMood, SoundController.SoundLayer.Fx, 0.4f);
                SetupMoodMessage(message);
                MessageAnimationController.Instance.StartAnimationToShowMessage(true, 3);
                break;

            case GameMessageType.ItemLocked:
                SoundController.Instance.PlayOneShot(AudioError, SoundController.SoundLayer.Fx, 0.4f);
                // From here on, most types start the animation before Setup fills the widgets;
                // both happen within this one call.
                MessageAnimationController.Instance.StartAnimationToShowMessage(true, 3);
                SetupItemLocked(message);
                break;

            case GameMessageType.FacebookError:
                SoundController.Instance.PlayOneShot(AudioError, SoundController.SoundLayer.Fx, 0.4f);
                MessageAnimationController.Instance.StartAnimationToShowMessage(true, 3);
                SetupFacebookPostError(message);
                break;

            case GameMessageType.FacebookEvent:
                SoundController.Instance.PlayOneShot(AudioStandard, SoundController.SoundLayer.Fx, 0.4f);
                MessageAnimationController.Instance.StartAnimationToShowMessage(true, 3);
                SetupFacebookEvent(message);
                break;

            case GameMessageType.FacebookInvite:
                SoundController.Instance.PlayOneShot(AudioStandard, SoundController.SoundLayer.Fx, 0.4f);
                MessageAnimationController.Instance.StartAnimationToShowMessage(true, 3);
                SetupFacebookInvite(message);
                break;

            case GameMessageType.FacebookLike:
                SoundController.Instance.PlayOneShot(AudioStandard, SoundController.SoundLayer.Fx, 0.4f);
                MessageAnimationController.Instance.StartAnimationToShowMessage(true, 3);
                SetupFacebookLike(message);
                break;

            case GameMessageType.FacebookLogin:
                SoundController.Instance.PlayOneShot(AudioStandard, SoundController.SoundLayer.Fx, 0.4f);
                MessageAnimationController.Instance.StartAnimationToShowMessage(true, 3);
                SetupFacebookLogin(message);
                break;

            case GameMessageType.FacebookInviteError:
                SoundController.Instance.PlayOneShot(AudioError, SoundController.SoundLayer.Fx, 0.4f);
                MessageAnimationController.Instance.StartAnimationToShowMessage(true, 3);
                SetupFacebookInviteError(message);
                break;

            case GameMessageType.FacebookPost:
                SoundController.Instance.PlayOneShot(AudioStandard, SoundController.SoundLayer.Fx, 0.4f);
                MessageAnimationController.Instance.StartAnimationToShowMessage(true, 3);
                SetupFacebookPost(message);
                break;

            case GameMessageType.GpsError:
                SoundController.Instance.PlayOneShot(AudioStandard, SoundController.SoundLayer.Fx, 0.4f);
                MessageAnimationController.Instance.StartAnimationToShowMessage(true, 3);
                SetupGpsError(message);
                break;

            case GameMessageType.Network:
                SoundController.Instance.PlayOneShot(AudioStandard, SoundController.SoundLayer.Fx, 0.4f);
                MessageAnimationController.Instance.StartAnimationToShowMessage(true, 3);
                SetupNetworkMessage(message);
                break;

            case GameMessageType.QuestTask:
                // A task that is already done gets nothing at all: no sound, no animation and no
                // Setup. This keeps it from reaching SetupTaskMessage again, which would repeat
                // its done mark, its reward drop and its save.
                if (!message.Task.IsDone())
                {
                    SoundController.Instance.PlayOneShot(AudioDailyTask, SoundController.SoundLayer.Fx, 0.4f);
                    MessageAnimationController.Instance.StartAnimationToShowMessage(true, 3);
                    SetupTaskMessage(message);
                }
                break;

            case GameMessageType.EventTask:
                // Same guard as QuestTask, for event tasks that EventController marks as done.
                if (!message.Task.IsDone())
                {
                    SoundController.Instance.PlayOneShot(AudioDailyTask, SoundController.SoundLayer.Fx, 0.4f);
                    MessageAnimationController.Instance.StartAnimationToShowMessage(true, 3);
                    SetupEventTaskMessage(message);
                }
                break;

            case GameMessageType.DailyReward:
                SoundController.Instance.PlayOneShot(AudioDailyTask, SoundController.SoundLayer.Fx, 0.4f);
                MessageAnimationController.Instance.StartAnimationToShowMessage(true, 3);
                SetupDailyBonusMessage(message);
                break;

            case GameMessageType.AppOfTheDayReward:
                SoundController.Instance.PlayOneShot(AudioDailyTask, SoundController.SoundLayer.Fx, 0.4f);
                MessageAnimationController.Instance.StartAnimationToShowMessage(true, 3);
                SetupDailyBonusMessage(message);
                // AppOfTheDayReward reuses the daily-bonus setup, so it also calls
                // DailyBonusController.SetDailyBonusReceived. Here only the analytics tag sets it
                // apart from DailyReward.
                Analytics.LogEvent("FreeCredits", "Rewarded", new[] { "OtherReward:AppOfTheDay" });
                break;

            case GameMessageType.AppOfTheDayDownloaded:
                SoundController.Instance.PlayOneShot(AudioDailyTask, SoundController.SoundLayer.Fx, 0.4f);
                // Passes 6 instead of 3 as the animation's second argument.
                MessageAnimationController.Instance.StartAnimationToShowMessage(true, 6);
                SetupAppOfTheDayDownloadedMessage(message);
                break;

            case GameMessageType.SponsorReward:
                SoundController.Instance.PlayOneShot(AudioDailyTask, SoundController.SoundLayer.Fx, 0.4f);
                MessageAnimationController.Instance.StartAnimationToShowMessage(true, 3);
                SetupSponsorPayRewardMessage(message);
                Analytics.LogEvent("FreeCredits", "Rewarded", new[] { "OtherReward:SponsorPay" });
                break;

            case GameMessageType.VideoReward:
                SoundController.Instance.PlayOneShot(AudioDailyTask, SoundController.SoundLayer.Fx, 0.4f);
                MessageAnimationController.Instance.StartAnimationToShowMessage(true, 3);
                SetupVideoRewardMessage(message);
                Analytics.LogEvent("FreeCredits", "Rewarded", new[] { "OtherReward:RewardedVideo" });
                break;

            case GameMessageType.CoinBoostBonus:
                SoundController.Instance.PlayOneShot(AudioDailyTask, SoundController.SoundLayer.Fx, 0.4f);
                MessageAnimationController.Instance.StartAnimationToShowMessage(true, 3);
                SetupCoinBoostBonus(message);
                break;

            case GameMessageType.SaveImageSucceeded:
            // Saving succeeded and sharing succeeded use one layout. SaveImageFailed below differs
            // only in its error sound.
            case GameMessageType.ImageSharedSuccessful:
                SoundController.Instance.PlayOneShot(AudioDailyTask, SoundController.SoundLayer.Fx, 0.4f);
                MessageAnimationController.Instance.StartAnimationToShowMessage(true, 3);
                SetupSaveImage(message);
                break;
            case GameMessageType.SaveImageFailed:
                SoundController.Instance.PlayOneShot(AudioError, SoundController.SoundLayer.Fx, 0.4f);
                MessageAnimationController.Instance.StartAnimationToShowMessage(true, 3);
                SetupSaveImage(message);
                break;

            case GameMessageType.LoadError:
                SoundController.Instance.PlayOneShot(AudioError, SoundController.SoundLayer.Fx, 0.4f);
                MessageAnimationController.Instance.StartAnimationToShowMessage(true, 3);
                SetupLoadError(message);
                break;

            case GameMessageType.Help:
                // Help and SilentAchievement play no sound.
                MessageAnimationController.Instance.StartAnimationToShowMessage(true, 3);
                SetupHelpMessage(message);
                break;

            case GameMessageType.SilentAchievement:
                // In addition to this animation call, SetupSilentAchievement schedules BlendOut
                // after 5 seconds.
                MessageAnimationController.Instance.StartAnimationToShowMessage(true, 5);
                SetupSilentAchievement(message);
                break;

            case GameMessageType.VideoUploadFacebookResult:
            case GameMessageType.VideoUploadTwitterResult:
            case GameMessageType.VideoUploadYouTubeResult:
            case GameMessageType.VideoUploadKamCordResult:
                // The sound is chosen by a substring test on the raw Text, before localization.
                // Text containing "Failure" gets AudioError; anything else gets AudioStandard.
                String videoUploadAudio = message.Text.Contains("Failure") ? AudioError : AudioStandard;
                SoundController.Instance.PlayOneShot(videoUploadAudio, SoundController.SoundLayer.Fx, 0.4f);
                MessageAnimationController.Instance.StartAnimationToShowMessage(true, 3);
                SetupVideoUploadResultMessage(message);
                break;

            case GameMessageType.InviteCodeWelcome:
            case GameMessageType.InviteCodeError:
            case GameMessageType.InviteCodeInviteReward:
            case GameMessageType.InviteCodeShared:
            case GameMessageType.InviteCodeShareCanceled:
                // Error and share-canceled get the error sound; welcome, invite reward and shared
                // get the standard sound.
                Boolean isInviteCodeErrorOrCanceled = message.MessageType == GameMessageType.InviteCodeError || message.MessageType == GameMessageType.InviteCodeShareCanceled;
                String inviteCodeAudio = isInviteCodeErrorOrCanceled ? AudioError : AudioStandard;
                SoundController.Instance.PlayOneShot(inviteCodeAudio, SoundController.SoundLayer.Fx, 0.4f);
                MessageAnimationController.Instance.StartAnimationToShowMessage(true, 3);
                SetupInviteCodeMessage(message);
                break;

            case GameMessageType.PurchaseRestoredCompleted:
            case GameMessageType.PurchaseRestoredFailed:
                // Only the failed restore gets the error sound.
                Boolean isPurchaseRestoredFailed = message.MessageType == GameMessageType.PurchaseRestoredFailed;
                String purchaseRestoreAudio = isPurchaseRestoredFailed ? AudioError : AudioStandard;
                SoundController.Instance.PlayOneShot(purchaseRestoreAudio, SoundController.SoundLayer.Fx, 0.4f);
                MessageAnimationController.Instance.StartAnimationToShowMessage(true, 3);
                SetupPurchaseRestoreResultMessage(message);
                break;

            default:
                // Unknown types still reach the icon resizing below, which then applies to
                // whatever sprite the previous message left.
                DebugController.LogWarning("Unable to create Message of typ '" + message.MessageType + "'!");
                break;
        }

        // Free aspect lets MakePixelPerfect set both dimensions to the sprite's native size.
        // Switching to BasedOnHeight afterwards makes the width follow the height, so the cap
        // below shrinks the icon proportionally. Example: a native 100x80 sprite becomes 70 high
        // and about 88 wide.
        IconSpriteGameAtlas.keepAspectRatio = UIWidget.AspectRatioSource.Free;
        IconSpriteGameAtlas.MakePixelPerfect();
        IconSpriteGameAtlas.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
        if (IconSpriteGameAtlas.height > 70)
        {
            // Limit icon size otherwise it is too big and breaks the messages layout.
            IconSpriteGameAtlas.height = 70;
        }
    }

    /// <summary>
    /// Fills the slots in list order and counts them. Only Coins, Karma and XP rewards take a slot;
    /// other types are skipped without using one. Example: [Coins, XP] ends with index 2, which
    /// shows slots 0 and 1 and hides slot 2. With more than three counted rewards, the extras write
    /// no slot and no visibility case matches, so the visibility stays as it was.
    /// </summary>
    private void SetRewards(List<Reward> rewards, Boolean forAchievements = false)
    {
        Int32 index = 0;
        foreach (Reward reward in rewards)
        {
            switch (reward.GetRewardType())
            {
                case RewardType.Coins:
                    // The forAchievements flag is passed on, so Coins and Karma labels can carry
                    // the localized achievement suffix.
                    this.SetRewardForIndex(index, reward, forAchievements);
                    index += 1;
                    break;

                case RewardType.Karma:
                    this.SetRewardForIndex(index, reward, forAchievements);
                    index += 1;
                    break;

                case RewardType.XP:
                    // XP is called without forAchievements, so XP labels never get the achievement
                    // suffix.
                    this.SetRewardForIndex(index, reward);
                    index += 1;
                    break;
            }
        }

        // The count of placed rewards, not the list length, decides which slots are visible.
        switch (index)
        {
            case 0:
                RewardLabel0.gameObject.SetActive(false);
                RewardLabel1.gameObject.SetActive(false);
                RewardLabel2.gameObject.SetActive(false);
                RewardSprite0.gameObject.SetActive(false);
                RewardSprite1.gameObject.SetActive(false);
                RewardSprite2.gameObject.SetActive(false);
                break;

            case 1:
                RewardLabel0.gameObject.SetActive(true);
                RewardLabel1.gameObject.SetActive(false);
                RewardLabel2.gameObject.SetActive(false);
                RewardSprite0.gameObject.SetActive(true);
                RewardSprite1.gameObject.SetActive(false);
                RewardSprite2.gameObject.SetActive(false);
                break;

            case 2:
                RewardLabel0.gameObject.SetActive(true);
                RewardLabel1.gameObject.SetActive(true);
                RewardLabel2.gameObject.SetActive(false);
                RewardSprite0.gameObject.SetActive(true);
                RewardSprite1.gameObject.SetActive(true);
                RewardSprite2.gameObject.SetActive(false);
                break;

            case 3:
                RewardLabel0.gameObject.SetActive(true);
                RewardLabel1.gameObject.SetActive(true);
                RewardLabel2.gameObject.SetActive(true);
                RewardSprite0.gameObject.SetActive(true);
                RewardSprite1.gameObject.SetActive(true);
                RewardSprite2.gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Picks the icon name and size by reward type, builds the "+value" label with an optional
    /// localized suffix, and writes both into the slot chosen by index. An index outside 0 to 2
    /// writes no slot.
    /// </summary>
    private void SetRewardForIndex(Int32 index, Reward reward, Boolean forAchievements = false)
    {
        // These defaults apply only to a type matching none of the cases below; SetRewards passes
        // only Coins, Karma and XP.
        String spriteName = "iconCoin";
        Vector2 size = new Vector2(28, 28);

        switch (reward.GetRewardType())
        {
            case RewardType.Coins:
                spriteName = "iconCoin";
                // The Vector3 converts implicitly to the Vector2 size, dropping z.
                size = new Vector3(30, 32);
                break;

            case RewardType.Karma:
                spriteName = "iconKarma";
                size = new Vector3(30, 32);
                break;

            case RewardType.XP:
                spriteName = "barIcon_XP";
                size = new Vector3(32, 32);
                break;
        }

        String achievementString = String.Empty;
        if (forAchievements)
        {
            // The leading space separates the suffix from the number, for example "+50" followed
            // by the localized Achievement.GetReward text.
            achievementString = " " + Localization.Get("Achievement.GetReward");
        }

        switch (index)
        {
            case 0:
                RewardLabel0.text = "+" + Player.Instance.GetCoinValue(reward.GetRewardValue()) + achievementString;
                RewardSprite0.spriteName = spriteName;
                break;

            case 1:
                RewardLabel1.text = "+" + reward.GetRewardValue() + achievementString;
                RewardSprite1.spriteName = spriteName;
                break;

            case 2:
                RewardLabel2.text = "+" + reward.GetRewardValue() + achievementString;
                RewardSprite2.spriteName = spriteName;
                break;
        }

        RewardSprite0.width = (Int32)size.x;
        RewardSprite0.height = (Int32)size.y;
    }

    /// <summary>
    /// Title and Text are localization keys that Localization.Get resolves before display, as in
    /// most Setup methods below.
    /// </summary>
    private void SetupHelpMessage(GameMessage gameMessage)
    {
        this.Label_Title.text = Localization.Get(gameMessage.Title);
        this.Label_Text.text = Localization.Get(gameMessage.Text);

        IconSpriteGameAtlas.spriteName = "Notifications";
        // Alpha is set back to 1 so an icon faded by an earlier message shows again; every
        // game-atlas Setup repeats this.
        IconSpriteGameAtlas.alpha = 1.0f;
    }

    /// <summary>
    /// Uses the same iconFace05 sprite as the mood message.
    /// </summary>
    private void SetupLoadError(GameMessage gameMessage)
    {
        this.Label_Title.text = Localization.Get(gameMessage.Title);
        this.Label_Text.text = Localization.Get(gameMessage.Text);

        IconSpriteGameAtlas.spriteName = "iconFace05";
        IconSpriteGameAtlas.alpha = 1.0f;
    }

    /// <summary>
    /// Handles saving succeeded, sharing succeeded and saving failed alike. Only Title, Text and
    /// the sound chosen in SetGameMessage tell the results apart.
    /// </summary>
    private void SetupSaveImage(GameMessage gameMessage)
    {
        this.Label_Title.text = Localization.Get(gameMessage.Title);
        this.Label_Text.text = Localization.Get(gameMessage.Text);

        IconSpriteGameAtlas.spriteName = "iconSavePhoto";
        IconSpriteGameAtlas.alpha = 1.0f;
    }

    /// <summary>
    /// Reward layout: the body text is hidden and the reward slots take its place. The same reward
    /// list is also dropped into the scene while the message is being set up.
    /// </summary>
    private void SetupSponsorPayRewardMessage(GameMessage gameMessage)
    {
        this.Label_Title.text = Localization.Get(gameMessage.Title);
        this.Label_Text.gameObject.SetActive(false);
        PanelRewards.SetActive(true);
        SetRewards(gameMessage.Rewards);

        IconSpriteGameAtlas.spriteName = "iconCoinsPack01";
        IconSpriteGameAtlas.alpha = 1.0f;

        SceneRewardsController.Instance.DropRewardsIntoScene(gameMessage.Rewards);
    }

    /// <summary>
    /// Same flow as the sponsor reward, with a video icon.
    /// </summary>
    private void SetupVideoRewardMessage(GameMessage gameMessage)
    {
        this.Label_Title.text = Localization.Get(gameMessage.Title);
        this.Label_Text.gameObject.SetActive(false);
        PanelRewards.SetActive(true);
        SetRewards(gameMessage.Rewards);

        IconSpriteGameAtlas.spriteName = "Icon_Video_Ad";
        IconSpriteGameAtlas.alpha = 1.0f;

        SceneRewardsController.Instance.DropRewardsIntoScene(gameMessage.Rewards);
    }

    /// <summary>
    /// Shows the text and hides the rewards again, repeating what SetGameMessage's reset already
    /// did.
    /// </summary>
    private void SetupFacebookInvite(GameMessage gameMessage)
    {
        this.Label_Title.text = Localization.Get(gameMessage.Title);
        this.Label_Text.gameObject.SetActive(true);
        this.Label_Text.text = Localization.Get(gameMessage.Text);
        this.PanelRewards.SetActive(false);

        IconSpriteGameAtlas.spriteName = "iconFacebook";
        IconSpriteGameAtlas.alpha = 1.0f;
    }

    private void SetupFacebookEvent(GameMessage gameMessage)
    {
        this.Label_Title.text = Localization.Get(gameMessage.Title);
        this.Label_Text.gameObject.SetActive(true);
        this.Label_Text.text = Localization.Get(gameMessage.Text);

        IconSpriteGameAtlas.spriteName = "iconFacebook";
        IconSpriteGameAtlas.alpha = 1.0f;
    }

    /// <summary>
    /// Besides showing and dropping the like rewards, sets FacebookController.UserLikedPage to true
    /// each time a FacebookLike message reaches this point.
    /// </summary>
    private void SetupFacebookLike(GameMessage gameMessage)
    {
        this.Label_Title.text = Localization.Get(gameMessage.Title);
        this.Label_Text.gameObject.SetActive(false);
        this.PanelRewards.SetActive(true);
        SetRewards(gameMessage.Rewards);

        IconSpriteGameAtlas.spriteName = "iconFacebook";
        IconSpriteGameAtlas.alpha = 1.0f;

        SceneRewardsController.Instance.DropRewardsIntoScene(gameMessage.Rewards);
        FacebookController.Instance.UserLikedPage = true;
    }

    private void SetupCoinBoostBonus(GameMessage gameMessage)
    {
        this.Label_Title.text = Localization.Get(gameMessage.Title);
        this.Label_Text.gameObject.SetActive(true);
        this.Label_Text.text = Localization.Get(gameMessage.Text);
        this.PanelRewards.SetActive(false);

        IconSpriteGameAtlas.spriteName = "iconCoin";
        IconSpriteGameAtlas.alpha = 1.0f;
    }

    /// <summary>
    /// Completes a quest task. It shows the rewards and the checkmark and marks the task done by
    /// ID. It then calls TaskQuestController: FreeTaskSolved for a generated task, CheckQuestSolved
    /// otherwise. Finally it drops the rewards into the scene and saves.
    /// </summary>
    private void SetupTaskMessage(GameMessage gameMessage)
    {
        this.Label_Title.text = Localization.Get(gameMessage.Title);
        this.Label_Text.gameObject.SetActive(false);
        PanelRewards.SetActive(true);
        Checkmark.SetActive(true);
        SetRewards(gameMessage.Rewards);
        IconSpriteGameAtlas.spriteName = gameMessage.Task.GetTaskIconName();
        IconSpriteGameAtlas.alpha = 1.0f;
        // The done mark comes before the solved checks that follow.
        TaskQuestController.Instance.SetTaskAsDone(gameMessage.Task.GetTaskID());
        if (gameMessage.Task.GetIsGeneratedTask())
        {
            TaskQuestController.Instance.FreeTaskSolved();
        }
        else
        {
            TaskQuestController.Instance.CheckQuestSolved();
        }

        SceneRewardsController.Instance.DropRewardsIntoScene(gameMessage.Rewards);

        // The save comes last, after the task state has been updated and the rewards dropped.
        SaveController.Instance.Save(AppExitMode.None);
    }

    /// <summary>
    /// Event counterpart of SetupTaskMessage: marks the task done through EventController with no
    /// quest-solved call, then drops the rewards and saves.
    /// </summary>
    private void SetupEventTaskMessage(GameMessage gameMessage)
    {
        this.Label_Title.text = Localization.Get(gameMessage.Title);
        this.Label_Text.gameObject.SetActive(false);
        PanelRewards.SetActive(true);
        Checkmark.SetActive(true);
        SetRewards(gameMessage.Rewards);
        IconSpriteGameAtlas.spriteName = gameMessage.Task.GetTaskIconName();
        IconSpriteGameAtlas.alpha = 1.0f;
        EventController.Instance.SetEventTaskToDone(gameMessage.Task.GetTaskID());

        SceneRewardsController.Instance.DropRewardsIntoScene(gameMessage.Rewards);

        SaveController.Instance.Save(AppExitMode.None);
    }

    private void SetupAppOfTheDayDownloadedMessage(GameMessage gameMessage)
    {
        // App Of The Day clicked and downloaded.
        this.Label_Title.text = Localization.Get(gameMessage.Title);
        // Text only, with no reward slots, although it uses the same coin-pack icon as the reward
        // messages.
        this.Label_Text.gameObject.SetActive(true);

        this.Label_Text.text = Localization.Get(gameMessage.Text);

        IconSpriteGameAtlas.spriteName = "iconCoinsPack01";
        IconSpriteGameAtlas.alpha = 1.0f;
    }

    /// <summary>
    /// Shared by DailyReward and AppOfTheDayReward. Marks the daily bonus as received on
    /// DailyBonusController before dropping the rewards into the scene.
    /// </summary>
    private void SetupDailyBonusMessage(GameMessage gameMessage)
    {
        this.Label_Title.text = Localization.Get(gameMessage.Title);
        this.Label_Text.gameObject.SetActive(false);
        PanelRewards.SetActive(true);
        SetRewards(gameMessage.Rewards);

        IconSpriteGameAtlas.spriteName = "iconCoinsPack01";
        IconSpriteGameAtlas.alpha = 1.0f;

        DailyBonusController.Instance.SetDailyBonusReceived();

        SceneRewardsController.Instance.DropRewardsIntoScene(gameMessage.Rewards);
    }

    /// <summary>
    /// Uses the game-atlas trophy icon, not the achievement panel, and does not call SetAchieved.
    /// </summary>
    private void SetupSilentAchievement(GameMessage gameMessage)
    {
        this.Label_Title.text = Localization.Get(gameMessage.Title);
        this.Label_Text.text = Localization.Get(gameMessage.Text);

        IconSpriteGameAtlas.spriteName = "trophyFrogLife";
        IconSpriteGameAtlas.alpha = 1.0f;

        // Unity's Invoke looks up the method by name on this component when the delay ends, so
        // renaming BlendOut requires changing this string as well; the compiler does not check it.
        Invoke("BlendOut", 5.0f);
    }

    /// <summary>
    /// Switches to the achievement-atlas icon panel, shows rewards with the achievement suffix, and
    /// finally marks the achievement as achieved. Unlike the other reward setups, it does not drop
    /// the rewards into the scene.
    /// </summary>
    private void SetupAchievementMessage(GameMessage gameMessage)
    {
        this.Label_Title.text = Localization.Get(gameMessage.Achievement.GetTitleKey());
        this.Label_Text.gameObject.SetActive(false);
        PanelIconAchievementAtlas.gameObject.SetActive(true);
        PanelIconGameAtlas.gameObject.SetActive(false);
        IconSpriteAchievementAtlas.spriteName = gameMessage.Achievement.GetIconName();
        // Native size for the achievement icon; the resize block at the end of SetGameMessage
        // applies only to the game-atlas icon.
        IconSpriteAchievementAtlas.MakePixelPerfect();
        // The name is "bg" followed by the type's string form and then the level number. Both
        // background halves use the same sprite.
        String backgroundSpriteName = "bg" + gameMessage.Achievement.GetAchievementType() + gameMessage.Achievement.GetAchievementLevel();
        IconBackgroundLeftSpriteAchievementAtlas.spriteName = backgroundSpriteName;
        IconBackgroundRightSpriteAchievementAtlas.spriteName = backgroundSpriteName;

        // The scale is assigned outright rather than multiplied, so repeated achievement messages
        // do not compound it.
        PanelIconAchievementAtlas.transform.localScale = Vector3.one*0.7f;
        IconSpriteAchievementAtlas.alpha = 1.0f;

        PanelRewards.SetActive(true);
        SetRewards(gameMessage.Rewards, true);

        // Setting up the message is what records the achievement as achieved.
        gameMessage.Achievement.SetAchieved();
    }

    private void SetupNetworkMessage(GameMessage gameMessage)
    {
        this.Label_Title.text = Localization.Get(gameMessage.Title);
        this.Label_Text.text = Localization.Get(gameMessage.Text);

        IconSpriteGameAtlas.spriteName = "iconNoInternet";
        IconSpriteGameAtlas.alpha = 1.0f;
    }

    private void SetupGpsError(GameMessage gameMessage)
    {
        this.Label_Title.text = Localization.Get(gameMessage.Title);
        this.Label_Text.text = Localization.Get(gameMessage.Text);

        IconSpriteGameAtlas.spriteName = "iconNoGps";
        IconSpriteGameAtlas.alpha = 1.0f;
    }

    private void SetupFacebookLogin(GameMessage gameMessage)
    {
        this.Label_Title.text = Localization.Get(gameMessage.Title);
        this.Label_Text.text = Localization.Get(gameMessage.Text);

        IconSpriteGameAtlas.spriteName = "iconFacebook";
        IconSpriteGameAtlas.alpha = 1.0f;
    }

    private void SetupFacebookPost(GameMessage gameMessage)
    {
        this.Label_Title.text = Localization.Get(gameMessage.Title);
        this.Label_Text.text = Localization.Get(gameMessage.Text);

        IconSpriteGameAtlas.spriteName = "iconFacebook";
        IconSpriteGameAtlas.alpha = 1.0f;
    }

    private void SetupFacebookPostError(GameMessage gameMessage)
    {
        this.Label_Title.text = Localization.Get(gameMessage.Title);
        this.Label_Text.text = Localization.Get(gameMessage.Text);

        IconSpriteGameAtlas.spriteName = "iconFacebook";
        IconSpriteGameAtlas.alpha = 1.0f;
    }

    private void SetupFacebookInviteError(GameMessage gameMessage)
    {
        this.Label_Title.text = Localization.Get(gameMessage.Title);
        this.Label_Text.text = Localization.Get(gameMessage.Text);

        IconSpriteGameAtlas.spriteName = "iconFacebook";
        IconSpriteGameAtlas.alpha = 1.0f;
    }

    private void SetupItemLocked(GameMessage gameMessage)
    {
        this.Label_Title.text = Localization.Get(gameMessage.Title);
        this.Label_Text.text = Localization.Get(gameMessage.Text);

        IconSpriteGameAtlas.spriteName = "iconLock";
        IconSpriteGameAtlas.alpha = 1.0f;
    }

    private void SetupMoodMessage(GameMessage gameMessage)
    {
        this.Label_Title.text = Localization.Get(gameMessage.Title);
        this.Label_Text.text = Localization.Get(gameMessage.Text);

        IconSpriteGameAtlas.spriteName = "iconFace05";
        IconSpriteGameAtlas.alpha = 1.0f;
    }

	private void SetupIllnessMessage(GameMessage gameMessage)
	{
		this.Label_Title.text = Localization.Get(gameMessage.Title);
		this.Label_Text.text = Localization.Get(gameMessage.Text);

		IconSpriteGameAtlas.spriteName = "iconShopMedicine";
		IconSpriteGameAtlas.alpha = 1.0f;
	}

    /// <summary>
    /// The title and text come from the message; the icon is picked by upload target, and only
    /// these four types set one.
    /// </summary>
    private void SetupVideoUploadResultMessage(GameMessage gameMessage)
    {
        Label_Title.text = Localization.Get(gameMessage.Title);
        Label_Text.text = Localization.Get(gameMessage.Text);

        switch (gameMessage.MessageType)
        {
            case GameMessageType.VideoUploadFacebookResult:
                IconSpriteGameAtlas.spriteName = "iconFacebook";
                break;
            case GameMessageType.VideoUploadTwitterResult:
                IconSpriteGameAtlas.spriteName = "iconTwitter";
                break;
            case GameMessageType.VideoUploadYouTubeResult:
                IconSpriteGameAtlas.spriteName = "iconYouTube";
                break;
            case GameMessageType.VideoUploadKamCordResult:
                IconSpriteGameAtlas.spriteName = "IconMedia";
                break;
        }

        IconSpriteGameAtlas.alpha = 1.0f;
    }

    /// <summary>
    /// Rewards are optional. Only a non-null, non-empty list shows the slots and drops the rewards;
    /// otherwise PanelRewards stays hidden from the reset.
    /// </summary>
    private void SetupInviteCodeMessage(GameMessage gameMessage)
    {
        Label_Title.text = Localization.Get(gameMessage.Title);
        Label_Text.text = Localization.Get(gameMessage.Text);

        IconSpriteGameAtlas.spriteName = "IconInvite";
        IconSpriteGameAtlas.alpha = 1.0f;
        IconSpriteGameAtlas.MakePixelPerfect();

        if (gameMessage.Rewards != null && gameMessage.Rewards.Count > 0)
        {
            PanelRewards.SetActive(true);
            SetRewards(gameMessage.Rewards);
            SceneRewardsController.Instance.DropRewardsIntoScene(gameMessage.Rewards);
        }
    }

    private void SetupPurchaseRestoreResultMessage(GameMessage gameMessage)
    {
        Label_Title.text = Localization.Get(gameMessage.Title);

        // On failure, Text is shown as-is rather than treated as a key, with a localized default
        // when it is null or empty. On success, Text is a key resolved through Localization.
        if (gameMessage.MessageType == GameMessageType.PurchaseRestoredFailed)
        {
            if (String.IsNullOrEmpty(gameMessage.Text))
            {
                Label_Text.text = Localization.Get("InAppShop.Restore.Message.Failure");
            }
            else 
            {
                Label_Text.text = gameMessage.Text;
            }
           
        }
        else
        {
            Label_Text.text = Localization.Get(gameMessage.Text);
        }
       
        IconSpriteGameAtlas.spriteName = "iconMehrCoins";
        IconSpriteGameAtlas.alpha = 1.0f;
        IconSpriteGameAtlas.MakePixelPerfect();
    }
}
