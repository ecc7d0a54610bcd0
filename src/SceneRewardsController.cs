/*
 * Spawns collectable reward objects (coin bags, karma hearts, XP stars and fun mini balls) under
 * the world GUI spawn panel. The amounts not yet collected are kept in CoinSceneCounter,
 * KarmaSceneCounter and XpSceneCounter. The Reduce methods later move those amounts to Player or
 * LevelController in chunks. SaveValues stores the counters in PlayerPrefs, and LoadValues clears
 * placed rewards and spawns fresh objects for the stored counters. Typed XP rewards are also
 * limited to one grant per 240 minutes per type, and the last grant times are saved alongside.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SceneRewardsController : MonoBehaviour, ISaveController
{
	/// <summary>
	/// Assigned in Awake; other scripts reach the controller through it.
	/// </summary>
	public static SceneRewardsController Instance;
	public GameObject CoinBag;
	public GameObject KarmaHeart;
	public GameObject XpStar;
    public GameObject XpBonusStar;
	public GameObject HappyBallMiniPrefab;
	/// <summary>
	/// Coins held by spawned rewards, already converted by Player.GetCoinValue; this converted
	/// figure is what gets saved.
	/// </summary>
	public int CoinSceneCounter = 0;
	public int KarmaSceneCounter = 0;
	/// <summary>
	/// Pending XP from dropped stars; the bonus-star amount from the XP boost is not added here.
	/// </summary>
	public int XpSceneCounter = 0;
	/// <summary>
	/// Length in seconds of the grow tween in StartRewardAnimation, and of the wait before the
	/// scale is snapped.
	/// </summary>
	private float timeForScaleTweening = 0.5f;
    /// <summary>
    /// Held until GiveXpAfterCustTutorial drops it as XP; that method does not reset it.
    /// </summary>
    public int XpSceneCustTutorialCounter = 0;
    // scene reward visual effects
    public GameObject FxRewardAppearance;

    public string AudioClipDropCoinBag;

    /// <summary>
    /// The key is the int value of an Enums.XpRewardType and the value is the local time of its
    /// last grant; CanGiveReward reads it, and it is saved under LastGivenXpRewardTypes.
    /// </summary>
    private Dictionary<int, DateTime> xpRewardTypes = new Dictionary<int, DateTime>();
	
	// Use this for initialization
	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Static, so all instances share it; DeletePlacedRewards destroys every object in it.
	/// </summary>
	public static List<GameObject> currentActiveRewards = new List<GameObject>();

    public void DropRewardsIntoScene(List<Reward> rewards)
	{
		foreach(Reward r in rewards) {
			DropRewardIntoScene(r);
		}
	}

	public void DropRewardIntoScene(Reward reward)
	{
		// Rewards with a value of zero or below spawn nothing, and types other than Coins, Karma
		// and XP are ignored.
		if (reward.GetRewardValue () > 0) {
			switch (reward.GetRewardType ()) {
				case RewardType.Coins:
					DropCoinReward (reward.GetRewardValue ());
					break;
				case RewardType.Karma:
					DropKarmaReward (reward.GetRewardValue ());
					break;
				case RewardType.XP:
					DropXpReward (reward.GetRewardValue ());
					break;
			}
		}
	}

    public void PlaceRewardsIntoScene(List<Reward> rewards)
    {
        foreach (Reward r in rewards)
        {
            PlaceRewardIntoScene(r);
        }
    }

    /// <summary>
    /// Coins end up in DropCoinReward, karma in PlaceKarmaIntoScene (the same steps as
    /// DropKarmaReward) and XP in DropXpReward, so the result matches DropRewardIntoScene.
    /// </summary>
    public void PlaceRewardIntoScene(Reward reward)
    {
        if (reward.GetRewardValue() > 0)
        {
            switch (reward.GetRewardType())
            {
                case RewardType.Coins:
                    PlaceCoinsIntoScene(reward.GetRewardValue());
                    break;
                case RewardType.Karma:
                    PlaceKarmaIntoScene(reward.GetRewardValue());
                    break;
                case RewardType.XP:
                    DropXpReward(reward.GetRewardValue());
                    break;
            }
        }
    }

    public void PlaceCoinsIntoScene(int amount)
    {
        if (amount <= 0) return;

        DropCoinReward(amount);
    }

	/// <summary>
	/// Spawns one coin holding the converted value and adds that same converted value to
	/// CoinSceneCounter; no sound, effect or grow animation is played.
	/// </summary>
	public void DropSingleCoinReward(GameObject coinPrefab, int value, string coinName, Vector3 position, Quaternion rotation, float delay = 0) 
	{
		GameObject coin = Instantiate(coinPrefab, position, rotation) as GameObject;
		coin.name = coinName;
        coin.transform.parent = WaterfallHills.Instance.WorldGuiSpawnPanel.transform;
		coin.GetComponent<CoinHandler>().ThrowCoinIntoScene(Player.Instance.GetCoinValue(value), delay);
		CoinSceneCounter += Player.Instance.GetCoinValue(value);
	}

	public void DropSingleXpReward(GameObject xpPrefab, string xpName, Vector3 position, Quaternion rotation) 
	{
		GameObject star = Instantiate(xpPrefab, position, rotation) as GameObject;
		star.name = xpName;
        star.transform.parent = WaterfallHills.Instance.WorldGuiSpawnPanel.transform;
		// Throws a fixed 75 XP with no delay, whatever prefab is passed, and leaves XpSceneCounter
		// unchanged.
		star.GetComponent<XpStar>().ThrowXpIntoScene(75, 0f);
	}

	/// <summary>
	/// Takes an unconverted amount: it plays the drop sound, converts the amount with
	/// Player.GetCoinValue and spawns the bag through DropConvertedCoinReward.
	/// </summary>
	public void DropCoinReward (int amount)
	{
		if (amount <= 0)
			return;

        #region Soundeffect
        SoundController.Instance.PlayOneShot(AudioClipDropCoinBag, SoundController.SoundLayer.Fx, 0f, 1f, 0f, false);
        #endregion Soundeffect
        // Reseeds Unity's global random generator from the current millisecond (0 to 999); the
        // next Random.Range call sets the bag's x position.
        UnityEngine.Random.seed = DateTime.Now.Millisecond;
        DropConvertedCoinReward(Player.Instance.GetCoinValue(amount));
	}

	/// <summary>
	/// Drops a bag of coins already converted by the coin value, as the save keeps them.
	/// </summary>
	private void DropConvertedCoinReward(int convertedAmount)
	{
        // The amount is added as given. Passing an unconverted figure here would skip
        // GetCoinValue, and sending a saved figure through DropCoinReward would convert it twice.
        CoinSceneCounter += convertedAmount;

        #region Visual effect
        // The effect and the bag share this position: x is random between -0.3 and 0.1, while y
        // and z are fixed.
        Vector3 fxPosition = new Vector3(UnityEngine.Random.Range(-0.3f, 0.1f), -0.26f, -6.0f);
		Instantiate(FxRewardAppearance, fxPosition, Quaternion.identity);
		#endregion Visual effect

		// StartRewardAnimation shrinks the bag at once and grows it back after 0.3 s; the amount
		// and parent are set in the same frame.
		GameObject cbag = (GameObject)Instantiate (CoinBag, fxPosition, CoinBag.transform.rotation);
		StartCoroutine(StartRewardAnimation(cbag));
		cbag.GetComponent<CoinBag> ().SetCoinAmount (convertedAmount);
		cbag.transform.parent = WaterfallHills.Instance.WorldGuiSpawnPanel.transform;
	}

    /// <summary>
    /// Spawns one mini ball named mini_0 carrying the amount; unlike the other drops it changes no
    /// scene counter and plays no grow animation.
    /// </summary>
    public void DropFunReward(int amount)
    {
        if (amount <= 0)
            return;

        #region Visual effect
        Vector3 fxPosition = new Vector3(UnityEngine.Random.Range(0.4f, 0.5f), -0.3f, -5.5f);
        Instantiate(FxRewardAppearance, fxPosition, Quaternion.identity);
        #endregion Visual effect

        GameObject cbag = Instantiate(HappyBallMiniPrefab, fxPosition, HappyBallMiniPrefab.transform.rotation) as GameObject;
        cbag.transform.parent = WaterfallHills.Instance.WorldGuiSpawnPanel.transform;
        cbag.name = "mini_" + 0;
        cbag.GetComponent<HappyBallMiniHandler>().ThrowHappyMiniBallsIntoScene(amount, 0, true);
    }

	/// <summary>
	/// Same steps as DropKarmaReward: karma amounts are not converted and go straight into
	/// KarmaSceneCounter.
	/// </summary>
	public void PlaceKarmaIntoScene(int amount)
	{
		if(amount <= 0)
			return;
		KarmaSceneCounter += amount;
		Vector3 fxPosition = new Vector3(UnityEngine.Random.Range(0.35f, 0.45f), -0.3f, -5.5f);
		Instantiate(FxRewardAppearance, fxPosition, Quaternion.identity);
		GameObject kh = (GameObject)Instantiate(KarmaHeart, fxPosition, KarmaHeart.transform.rotation);
		
		StartCoroutine(StartRewardAnimation(kh));
		kh.GetComponent<Karma> ().SetKarmaAmount (amount);
		kh.transform.parent = WaterfallHills.Instance.WorldGuiSpawnPanel.transform;
	}

	public void DropKarmaReward (int amount)
	{
        if (amount <= 0)
			return;
		KarmaSceneCounter += amount;
		Vector3 fxPosition = new Vector3(UnityEngine.Random.Range(0.35f, 0.45f), -0.3f, -5.5f);
		Instantiate(FxRewardAppearance, fxPosition, Quaternion.identity);
		
		GameObject kh = (GameObject)Instantiate(KarmaHeart, fxPosition, KarmaHeart.transform.rotation);
		StartCoroutine(StartRewardAnimation(kh));
		kh.GetComponent<Karma> ().SetKarmaAmount (amount);
		kh.transform.parent = WaterfallHills.Instance.WorldGuiSpawnPanel.transform;
	}

	public void DropXpReward (int amount)
	{
		// if FtUE, dont give xp, could happen, because DailyTasks can be done during FtUE
	    if (FirstThreeMinutesController.Instance.IsInTutorial() && FirstThreeMinutesController.Instance.CurrentCheckPoint != 7) 
	    {
	        // During the tutorial, XP is dropped only at checkpoint 7; otherwise the amount is
	        // discarded, not queued.
	        return;
	    }

	    // XP is also withheld during evolution; in that case LoadValues restores the counter
	    // directly.
	    if (LevelController.Instance.InEvolution()) return;
        
		if (amount <= 0)
			return;

		// The counter grows before the level-up check below, so that check already includes this
		// amount.
		XpSceneCounter += amount;
        // The main star and its effect sit at a fixed x of 0.25; the bonus star sits at 0.45.
        Vector3 fxPosition = new Vector3(0.25f, -0.3f, -5.5f);
		Instantiate(FxRewardAppearance, fxPosition, Quaternion.identity);
		
		GameObject star = (GameObject)Instantiate(XpStar, fxPosition, XpStar.transform.rotation);
		StartCoroutine(StartRewardAnimation(star));
		star.GetComponent<XpStar>().SetXpAmount(amount);
		star.transform.parent = WaterfallHills.Instance.WorldGuiSpawnPanel.transform;

	    float boostFactor = LevelController.Instance.GetXpBoostFactor();
	    // Only the extra part of the boost goes to the bonus star. With a factor of 1.5 and 10 XP,
	    // RoundToInt(15) - 10 gives 5. With a factor of 1.1, 11 - 10 gives 1, which is not above
	    // 1, so no bonus star spawns.
	    int boostedXp = Mathf.RoundToInt(boostFactor*amount) - amount;
		if (boostedXp > 1)
	    {
            fxPosition = new Vector3(0.45f, -0.3f, -5.5f);

            // The bonus star gets no appearance effect and no grow animation, and its amount is
            // not added to XpSceneCounter.
            GameObject star2 = Instantiate(XpBonusStar, fxPosition, XpBonusStar.transform.rotation) as GameObject;
            star2.GetComponent<XpStar>().SetXpAmount(boostedXp);
	        star2.transform.parent = WaterfallHills.Instance.WorldGuiSpawnPanel.transform;
	    }

        #region deactivate GUI
        // deactivate GUI to see rewards better, if level up
        if (!TaskQuestController.Instance.HasActiveQuest() && LevelController.Instance.GetCurrentXp() + XpSceneCounter + boostedXp >= LevelController.Instance.GetRequiredXpForLevel())
        {
            // Runs only when there is no active quest and current XP plus pending scene XP plus
            // the bonus reaches the level requirement, e.g. 90 + 10 + 5 against 100.
            DeactivateGui();
        }
        #endregion deactivate GUI
	}

    /// <summary>
    /// Drops the XP only if CanGiveReward allows this type now; a refused call leaves the stored
    /// grant time unchanged.
    /// </summary>
    public void DropXpReward(int amount, Enums.XpRewardType xpRewardType)
    {
        if (CanGiveReward(xpRewardType))
        {
            DropXpReward(amount);
        }
    }

	// deactivate GUI to see rewards better
	private void DeactivateGui ()
	{
		// Started as a coroutine on this controller, so it stops if this object is deactivated.
		StartCoroutine(GUIController.Instance.ShowTopInfoPanelWithoutButtons(true));
	}

	/// <summary>
	/// Unlike the check in DropXpReward, this one does not count the bonus-star XP.
	/// </summary>
	public bool IsPreparingForLevelUp ()
	{
		return LevelController.Instance.GetCurrentXp()+XpSceneCounter >= LevelController.Instance.GetRequiredXpForLevel();
	}

    /// <summary>
    /// Moves up to amount coins from the scene counter to the player and bumps the coin button.
    /// With 30 pending and an amount of 50, 30 are added and the counter drops to 0. A counter at
    /// or below zero is clamped to 0 and nothing is paid.
    /// </summary>
    public void ReduceCoinBundle(int amount)
	{
		if (CoinSceneCounter <= 0) {
			CoinSceneCounter = 0;
			return;
		}
		if (CoinSceneCounter >= amount) {
            Player.Instance.CoinsAdd(amount, Enums.AutoSaveCause.DailyTasks);
			GUIController.Instance.CoinImage.GetComponent<TweenTopButtons> ().PunshTopButton ();
			CoinSceneCounter -= amount;
		} else {
            Player.Instance.CoinsAdd(CoinSceneCounter, Enums.AutoSaveCause.DailyTasks);
			GUIController.Instance.CoinImage.GetComponent<TweenTopButtons> ().PunshTopButton ();
			CoinSceneCounter = 0;
		}
	}

	/// <summary>
	/// Same chunked transfer for karma; when the counter equals karmaAmount, the else branch pays
	/// the whole counter, which gives the same result.
	/// </summary>
	public void ReduceKarma (int karmaAmount)
	{
		if (KarmaSceneCounter <= 0) {
			KarmaSceneCounter = 0;
			return;
		}
		if (KarmaSceneCounter > karmaAmount) {
			Player.Instance.KarmaAdd(karmaAmount, Enums.AutoSaveCause.DailyTasks);
			GUIController.Instance.KarmaImage.GetComponent<TweenTopButtons> ().PunshTopButton ();
			KarmaSceneCounter -= karmaAmount;
		} else {
			Player.Instance.KarmaAdd(KarmaSceneCounter, Enums.AutoSaveCause.DailyTasks);
			GUIController.Instance.KarmaImage.GetComponent<TweenTopButtons>().PunshTopButton();
			KarmaSceneCounter = 0;
		}
	}

	/// <summary>
	/// Same transfer for XP into LevelController.AddXp, without the top-button bump.
	/// </summary>
	public void ReduceXp(int xpAmount)
	{
		if (XpSceneCounter <= 0) {
			XpSceneCounter = 0;
			return;
		}
		if (XpSceneCounter > xpAmount) {
			LevelController.Instance.AddXp(xpAmount);
			XpSceneCounter -= xpAmount;
		} else {
			LevelController.Instance.AddXp(XpSceneCounter);
			XpSceneCounter = 0;
		}
	}

	private IEnumerator StartRewardAnimation(GameObject go)
	{
		// Reads the spawned scale before shrinking, so the tween has a target and the final snap
		// has a value.
		Vector3 spawnScale = go.transform.localScale;
		
		// These checks use Unity's overloaded null test, which is also true for destroyed objects,
		// so a reward collected or deleted mid-animation is skipped.
		if (go != null)	{
			go.transform.localScale = Vector3.one * 0.0005f; 
		}
		// Keeps the reward at 0.0005 scale for 0.3 s; then it grows back with an overshooting ease
		// over timeForScaleTweening.
		yield return new WaitForSeconds(0.3f);
		if (go != null) {
			iTween.ScaleTo(go, iTween.Hash("scale", spawnScale, "isLocal", true, "easetype", iTween.EaseType.easeOutBack, "looptype", iTween.LoopType.none, "time", timeForScaleTweening));
		}
		yield return new WaitForSeconds(timeForScaleTweening);
		if (go != null)	{
			// WARNING!: iTween sets some changes into transfrom --> after iTween animation set localScale into right value
			// because last value in iTween animation is not precise
			go.transform.localScale = spawnScale;
		}
	}

    public void GiveXpAfterCustTutorial()
    {
        // Drops the counter's current value through the normal XP checks, so nothing appears in
        // the tutorial before checkpoint 7, during evolution, or when the counter is zero.
        this.DropXpReward(this.XpSceneCustTutorialCounter);
    }

    private bool CanGiveReward(Enums.XpRewardType xpRewardType)
    {
        // The first request for a type is granted and stamped. Later requests are granted only
        // once 240 minutes have passed, e.g. granted at 10:00, refused at 13:59 and granted at
        // 14:00, which restarts the wait.
        if (this.xpRewardTypes.ContainsKey((int)xpRewardType))
        {
            TimeSpan timeSpan = DateTime.Now.Subtract(this.xpRewardTypes[(int)xpRewardType]);
            if (timeSpan.TotalMinutes >= 240)
            {
                this.xpRewardTypes[(int)xpRewardType] = DateTime.Now;
                return true;
            }
            return false;
        }
        else
        {
            this.xpRewardTypes.Add((int)xpRewardType, DateTime.Now);
            return true;
        }
    }

    #region ISaveController
    /// <summary>
    /// During the tutorial nothing is loaded, including the XP throttle times.
    /// </summary>
    public void LoadValues(bool afterPause = false)
    {
		if (FirstThreeMinutesController.Instance.IsInTutorial())
			return;
		
		string json = PlayerPrefs.GetString ("SceneRewards", string.Empty);
		
		if (!String.IsNullOrEmpty (json)) {
			JSONObject savedFile = new JSONObject (json);
			
			JSONObject coinCounter = savedFile.GetField("CoinSceneCounter");
			JSONObject karmaCounter = savedFile.GetField("KarmaSceneCounter");
			JSONObject xpCounter = savedFile.GetField("XpSceneCounter");

            // Counters and spawned rewards are cleared first because the drop calls below add the
            // stored amounts back; without this the counters would double.
            DeletePlacedRewards();

            int cCnt = 0, kCnt = 0, xpC = 0;
			if(coinCounter != null)
				cCnt = (int)coinCounter.n;
			if(karmaCounter != null)
				kCnt = (int)karmaCounter.n;
			if(xpCounter != null)
				xpC = (int)xpCounter.n;

		    DebugController.Log("load xp: " + xpC);
            // Saved coins are already converted, so they bypass DropCoinReward; this zero check is
            // needed because DropConvertedCoinReward has none.
            if (cCnt > 0)
                DropConvertedCoinReward(cCnt);
            // Karma and XP rely on the amount checks inside their methods, so a zero value spawns
            // nothing.
            PlaceKarmaIntoScene(kCnt);
			// During evolution no star is spawned, but the counter keeps the restored XP.
			if (LevelController.Instance.InEvolution())
				XpSceneCounter = xpC;
			else
				DropXpReward(xpC);
		}

        // Throttle times are rebuilt from scratch on each load; an entry lacking id or value is
        // skipped, and a repeated id makes Dictionary.Add throw.
        xpRewardTypes.Clear();
        string xpRewardTypeString = PlayerPrefs.GetString("LastGivenXpRewardTypes", string.Empty);
        if (!String.IsNullOrEmpty(xpRewardTypeString))
        {
            JSONObject savedFile = new JSONObject(xpRewardTypeString);

            if (savedFile.IsArray) {
                for (int i=0; i<savedFile.Count; i++) {
                    JSONObject rewardType = savedFile.list[i];
                    JSONObject id = rewardType.GetField("id");
                    JSONObject time = rewardType.GetField("value");
                    if (id != null && time != null)
                    {
                        // Times are stored as a tick count in a string, which long.Parse turns
                        // back into the same DateTime.
                        xpRewardTypes.Add((int)id.n, new DateTime(long.Parse(time.str)));
                    }
                }
            }
        }
    }

    public void SaveValues()
    {
		// Skipped during the tutorial, which leaves the previously saved values in place.
		if (FirstThreeMinutesController.Instance.IsInTutorial())
			return;
        
		JSONObject data = new JSONObject (JSONObject.Type.OBJECT);
		data.AddField("CoinSceneCounter", CoinSceneCounter);
		data.AddField("KarmaSceneCounter", KarmaSceneCounter);
        data.AddField("XpSceneCounter", XpSceneCounter);
		PlayerPrefs.SetString("SceneRewards", data.ToString ());

        JSONObject rewardTypes = new JSONObject(JSONObject.Type.ARRAY);
        foreach (KeyValuePair<int, DateTime> entry in xpRewardTypes)
        {
            JSONObject type = new JSONObject(JSONObject.Type.OBJECT);
            type.AddField("id", entry.Key);
            type.AddField("value", entry.Value.Ticks.ToString());
            rewardTypes.Add(type);
        }
        PlayerPrefs.SetString("LastGivenXpRewardTypes", rewardTypes.ToString());
    }

    public void SerializeValues(ref JSONObject json)
    {
		// Only the counters string is sent; the throttle times under LastGivenXpRewardTypes are
		// not included.
		json.AddField("SceneRewards", WWW.EscapeURL (PlayerPrefs.GetString ("SceneRewards", string.Empty)));
	}
	
	public void DeserializeValues(JSONObject json)
	{
		// Only the PlayerPrefs string is written here; objects appear when LoadValues runs.
		if (json.HasField ("SceneRewards"))
			PlayerPrefs.SetString ("SceneRewards", WWW.UnEscapeURL (json.GetField ("SceneRewards").str));
	}
    #endregion ISaveController

    /// <summary>
    /// Zeroes all three counters and destroys coin-tagged children of the spawn panel plus
    /// everything in currentActiveRewards. Destroy takes effect at the end of the frame, so
    /// removing children inside the loop does not disturb it.
    /// </summary>
    private void DeletePlacedRewards()
    {
        CoinSceneCounter = 0;
        KarmaSceneCounter = 0;
        XpSceneCounter = 0;

        GameObject rewardParent = WaterfallHills.Instance.WorldGuiSpawnPanel;
        if (rewardParent != null)
        {
            foreach (Transform child in rewardParent.transform)
            {
                // Only objects tagged Coin are removed here; other rewards go only if they are in
                // currentActiveRewards.
                if (child.gameObject.tag == "Coin")
                {
                    Destroy(child.gameObject);
                }
            }
        }

        foreach(GameObject go in currentActiveRewards)
        {
            Destroy(go);
        }
    }
}
