/*
 * Level-up panel. CreateView reads the level and the reward list and starts SetLevelUpGui, which
 * fills the labels, unlocks reward items and puts up to three of them in the grid. It then shrinks
 * every animated widget to almost nothing before the star, ribbon, item and OK button tweens run
 * in parallel. The star then pulses every six seconds and spawns effect objects that OnDisable
 * destroys. Closing grants fixed tutorial rewards or places the rewards into the scene, may show
 * an interstitial ad, and opens a feedback panel at the maximum level.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class LevelUpGui : GUIPanelView
{
	public UILabel LevelNumberLabel;
	public UILabel LevelLabel;
	public UILabel CoinsLabel;
	public UILabel KarmaLabel;
	
	public GameObject Grid;
	public GameObject LevelUpItem;
	
	public GameObject Star;
	public GameObject Ribbon;
	public GameObject RibbonLeft;
	public GameObject RibbonRight;
	
	public GameObject FxLevelUp;
	/// <summary>
	/// Spawned once, by the first run of the star animation.
	/// </summary>
	private GameObject levelUpEffect;
	
	public GameObject FxLevelUpLoop;
	/// <summary>
	/// Reassigned on every repeat of the star pulse, so it refers to the most recent instance.
	/// </summary>
	private GameObject levelUpLoopEffect;
	
	public GameObject OkButton;
	public GameObject OkButtonBackground;
	public GameObject OkButtonLabel;
	
	private Vector3 levelNumberSpawnScale = Vector3.one;
	
	private float levelSpawnScaleX = 1f;
	
	private Vector3 starSpawnScale = Vector3.one;
	
	private float ribbonSpawnX = 1f;
	private float ribbonLeftRightX = 1f;
	
	private float timeForTweening = 0.3f;
	
	/// <summary>
	/// Factor passed to ScaleBy for the ping-pong pulse, making the widget slightly narrower and
	/// taller.
	/// </summary>
	private Vector3 okButtonBigScale = new Vector3(0.95f, 1.05f, 1f);
	private float timeForButtonTweening = .8f;
	
	private List<GameObject> items;
	
	/// <summary>
	/// Number of items shown in the grid, capped at 3; it also chooses the grid's x offset.
	/// </summary>
	private int rewardCounter = 0;
	
	public string AudioClipReward;
	
	/// <summary>
	/// Karma figure shown on the label instead of the reward value during the tutorial.
	/// </summary>
	private int tutorialRewardValue = 5;
	
	#region Destroy GUI and remove Effect
	/// <summary>
	/// The effects are runtime children of this panel, so they are removed whenever the panel is
	/// disabled.
	/// </summary>
	private void OnDisable () {

		DestroyLevelUpEffect();
	}
	#endregion

	#region Create GUI
	protected override void CreateView()
	{
		int currentLevel = LevelController.Instance.GetCurrentLevel();
		List<Reward> rewardList = LevelController.Instance.ActualRewardList;
		
		// Runs as a coroutine because the setup waits until the end of a frame before
		// repositioning the grid.
		StartCoroutine(SetLevelUpGui(currentLevel, rewardList));
	}
	#endregion
	#region Close GUI
	private void CloseView(bool showGUI = true)
	{
		GUIController.Instance.CloseLevelUpGuiPanel(gameObject, false, showGUI);
	}
	#endregion
	#region Actions
	public void ActionClose () 
	{
		// During the tutorial, false is passed for showGUI and the next checkpoint follows 0.75 s
		// later.
		CloseView(!FirstThreeMinutesController.Instance.IsInTutorial());
		
		if(FirstThreeMinutesController.Instance.IsInTutorial())
			Invoke("GoToNextCheckPointInTutorial", 0.75f);
		else
		{
			MenuCamera.Instance.CheckCameraSettingsAfterLevelUp();
			
			if(LaunchController.Instance.Ads.ShowLevelUpInterstitial)
				GoogleMobileAdsController.Instance.ShowInterstitial();
		}
		
		if(FirstThreeMinutesController.Instance.IsInTutorial())
		{
			// In the tutorial, a fixed 50 coins and 5 karma are granted instead of the reward
			// list; the 5 equals the tutorialRewardValue shown on the label.
			Player.Instance.CoinsAdd(50, Enums.AutoSaveCause.LevelUp);
			Player.Instance.KarmaAdd(5, Enums.AutoSaveCause.LevelUp);
		}
		else
		{
			SceneRewardsController.Instance.PlaceRewardsIntoScene(LevelController.Instance.ActualRewardList);
		}
		
		if(LevelController.Instance.IsMaxLevelReached())
		{
			GUIController.Instance.OpenMaxLevelFeedbackPanel();
			
			// Whole days since the player's birthday value, truncated: 3.8 days logs 3.
			int playingDays = (int)DateTime.Now.Subtract(Player.Instance.GetBirthdayValue()).TotalDays;
			Analytics.LogEvent("PlayingTime", "MaxLevel", "Reached", "Time", playingDays, (string[])null, true, (string[])null);
		}
	}
	
	private void GoToNextCheckPointInTutorial()
	{
		FirstThreeMinutesController.Instance.GoToNextCheckPoint();
	}
	#endregion
	#region Level Up GUI
	private IEnumerator SetLevelUpGui(int level, List<Reward> rewards)
	{
		SoundController.Instance.PlayOneShot(AudioClipReward, SoundController.SoundLayer.Fx, 0f, 1f, 0f, false);
			
		LevelNumberLabel.text = "" + level;
		LevelLabel.text = Localization.Get("LevelUp.Label.Level") + " " + level;
		
		// Old grid children are destroyed before the new ones are added; Unity's Destroy takes
		// effect at the end of the frame.
		DeleteGrid();
		rewardCounter = 0;
		items = new List<GameObject>();
		
		if(rewards != null)
		{
			foreach(Reward reward in rewards)
			{
				switch(reward.GetRewardType())
				{
				case RewardType.Coins:
					// The coin reward is shown through Player.GetCoinValue, not as the raw reward
					// value.
					CoinsLabel.text = "+" + Player.Instance.GetCoinValue(reward.GetRewardValue());
					break;
					
				case RewardType.Karma:
					if(FirstThreeMinutesController.Instance.IsInTutorial())
						KarmaLabel.text = "+" + tutorialRewardValue;
					else
						KarmaLabel.text = "+" + reward.GetRewardValue();
					break;
				
				case RewardType.Item:
					int itemID = reward.GetRewardValue();
					
					// Every item reward is unlocked, including those that the checks below leave
					// out of the grid.
					ItemController.Instance.UnlockItem(itemID, false);
					// Items with IDs from 15000 to 15999 and from 17000 to 17999, and the two
					// listed IDs, are unlocked but not shown; continue moves on to the next
					// reward.
					if(15000 <= itemID && itemID < 16000 || 17000 <= itemID && itemID < 18000) continue;
					if(itemID == 12012 || itemID == 12511) continue;
					// At most three items get a grid cell, and later items are only unlocked. Each
					// cell starts at almost zero scale so that StartItemAnimation can grow it.
					if(rewardCounter < 3){
						Item item = ItemController.Instance.GetItemByID(itemID);
						
						GameObject levelUpItemGo = NGUITools.AddChild(Grid, this.LevelUpItem);
						LevelUpItem levelUpItem = levelUpItemGo.GetComponent<LevelUpItem>();
						levelUpItem.InitLevelUpItem(item);
						levelUpItem.transform.localScale = Vector3.one*0.0005f;
						
						items.Add(levelUpItemGo);
						rewardCounter++;
					}
					break;
					
				default:
					DebugController.LogWarning("RewardType " + reward.GetRewardType() + " not possible!");
					break;
				}
			}
			
			Vector3 gridPosition = Grid.transform.localPosition;
			// Moves the grid left by 55 units for each item beyond the first, so three items put
			// it at x = -110. With no items, the position is left unchanged.
			switch(rewardCounter)
			{
			case 1:
				Grid.transform.localPosition = new  Vector3(0, gridPosition.y, gridPosition.z);
				break;
				
			case 2:
				Grid.transform.localPosition = new  Vector3(-55, gridPosition.y, gridPosition.z);
				break;
				
			case 3:
				Grid.transform.localPosition = new  Vector3(-110, gridPosition.y, gridPosition.z);
				break;
			}
			
			// Repositioning is requested only after the end of the frame, by which time the old
			// children destroyed above are gone.
			yield return new WaitForEndOfFrame();
			
			Grid.GetComponent<UIGrid>().repositionNow = true;
		}
		ResetAllAnimationObjects();
		StartCoroutine(StartLevelAnimations());
	}
	#endregion
	#region Delete Grid
	private void DeleteGrid()
	{
		foreach (Transform transform in Grid.transform) 
		{
			Destroy (transform.gameObject);	
		}
	}
	#endregion
	#region Reset all Animation GameObjects	
	/// <summary>
	/// Shrinks each animated widget to 0.0005 (only along x for the label and the ribbons) and
	/// hides the ribbons, so the tweens grow them from almost nothing.
	/// </summary>
	private void ResetAllAnimationObjects()
	{
		LevelNumberLabel.transform.localScale = Vector3.one*0.0005f;
		LevelLabel.transform.localScale = new Vector3(0.0005f,1f, 1f);	
		
		Star.transform.localScale = Vector3.one*0.0005f;
		
		Ribbon.transform.localScale = new Vector3(0.0005f,1f, 1f);
		Ribbon.SetActive(false);
		
		RibbonLeft.transform.localScale = new Vector3(0.0005f,1f, 1f);
		RibbonRight.transform.localScale = new Vector3(0.0005f,1f, 1f);
		RibbonLeft.SetActive(false);
		RibbonRight.SetActive(false);
		
		OkButton.transform.localScale = Vector3.one*0.0005f;
		// The background is reset to 1 because ScaleBy multiplies whatever scale the background
		// currently has.
		OkButtonBackground.transform.localScale = Vector3.one;
		OkButtonLabel.transform.localScale = Vector3.one;
	}
	#endregion
	#region Put it all together
	private IEnumerator StartLevelAnimations()
	{
		yield return new WaitForSeconds(1f);
		
		StartCoroutine(StartStarAnimation(true));
		StartCoroutine(StartRibbonAnimation());
		StartCoroutine(StartItemAnimation());
		StartCoroutine(StartOkayButtonAnimation());
	}
	
	/// <summary>
	/// The first call grows the star and the level number in. Later calls shrink both to 0.9 over
	/// 0.6 s and grow them back over 0.3 s. Each call then waits six seconds and starts the next,
	/// so the pulse repeats until the panel's object is deactivated.
	/// </summary>
	private IEnumerator StartStarAnimation(bool firstStart)
	{
		if(firstStart)
		{
			iTween.ScaleTo(	Star,
					iTween.Hash("scale",starSpawnScale ,
					"isLocal", true, 
					"easetype",	iTween.EaseType.easeOutBack , 
					"looptype",	iTween.LoopType.none,
					"time",		timeForTweening));
			
			iTween.ScaleTo(	LevelNumberLabel.gameObject,
					iTween.Hash("scale",levelNumberSpawnScale ,
					"isLocal", true,
					"easetype",	iTween.EaseType.easeOutBack , 
					"looptype",	iTween.LoopType.none,
					"time",		timeForTweening));
			
			// The effect appears halfway through the 0.3 s grow, after 0.15 s, shifted 270 units
			// up from where AddChild places it.
			yield return new WaitForSeconds(timeForTweening/2f);
			
			levelUpEffect = NGUITools.AddChild(gameObject, FxLevelUp);
			levelUpEffect.transform.localPosition += new Vector3(0, 270, 0);
		}
		else
		{
			iTween.ScaleTo(	Star,
							iTween.Hash("scale",starSpawnScale*0.9f ,
							"isLocal", true, 
							"easetype",	iTween.EaseType.easeOutSine , 
							"looptype",	iTween.LoopType.none,
							"time",		timeForTweening*2));
			
			iTween.ScaleTo(	LevelNumberLabel.gameObject,
							iTween.Hash("scale",levelNumberSpawnScale*0.9f ,
							"isLocal", true, 
							"easetype",	iTween.EaseType.easeOutSine , 
							"looptype",	iTween.LoopType.none,
							"time",		timeForTweening*2));
				
			
			yield return new WaitForSeconds(timeForTweening*2);
			
			iTween.ScaleTo(	Star,
							iTween.Hash("scale",starSpawnScale ,
							"isLocal", true, 
							"easetype",	iTween.EaseType.easeOutBack , 
							"looptype",	iTween.LoopType.none,
							"time",		timeForTweening));
			
			iTween.ScaleTo(	LevelNumberLabel.gameObject,
							iTween.Hash("scale",levelNumberSpawnScale ,
							"isLocal", true, 
							"easetype",	iTween.EaseType.easeOutBack , 
							"looptype",	iTween.LoopType.none,
							"time",		timeForTweening));
			
			yield return new WaitForSeconds(timeForTweening/2f);
			
			levelUpLoopEffect = NGUITools.AddChild(gameObject, FxLevelUpLoop);
			levelUpLoopEffect.transform.localPosition += new Vector3(0, 270, 0);
		}
		
		yield return new WaitForSeconds(6);
		StartCoroutine(StartStarAnimation(false));
	}
	
	private IEnumerator StartRibbonAnimation()
	{
		Ribbon.SetActive(true);
		
		iTween.ScaleTo(	Ribbon,
						iTween.Hash("x",ribbonSpawnX ,
						"isLocal", true, 
						"easetype",	iTween.EaseType.easeOutBack , 
						"looptype",	iTween.LoopType.none,
						"time",		timeForTweening));
		
		iTween.ScaleTo(	LevelLabel.gameObject,
						iTween.Hash("x",levelSpawnScaleX ,
						"isLocal", true, 
						"easetype",	iTween.EaseType.easeOutBack , 
						"looptype",	iTween.LoopType.none,
						"time",		timeForTweening));
		
		// The side ribbons appear 0.05 s before the centre ribbon finishes its 0.3 s grow, that is
		// after 0.25 s.
		yield return new WaitForSeconds(timeForTweening - 0.05f);
		
		RibbonLeft.SetActive(true);
		RibbonRight.SetActive(true);
		
		iTween.ScaleTo(	RibbonLeft,
						iTween.Hash("x",ribbonLeftRightX ,
						"isLocal", true, 
						"easetype",	iTween.EaseType.easeOutBack , 
						"looptype",	iTween.LoopType.none,
						"time",		timeForTweening));
		
		iTween.ScaleTo(	RibbonRight,
						iTween.Hash("x",ribbonLeftRightX ,
						"isLocal", true, 
						"easetype",	iTween.EaseType.easeOutBack , 
						"looptype",	iTween.LoopType.none,
						"time",		timeForTweening));
	}
	
	private IEnumerator StartItemAnimation()
	{
		// Each shown item grows to full scale; the count checks cover the up to three items that
		// SetLevelUpGui creates.
		if(items.Count >= 1)
		{
			iTween.ScaleTo(	items[0],
						iTween.Hash(
						"name","ScaleUp1",
						"scale",Vector3.one,
						"isLocal", true,
						"easetype",	iTween.EaseType.easeOutBack , 
						"looptype",	iTween.LoopType.none,
						"time",		timeForTweening));
		}
		
		if(items.Count >= 2)
		{
			iTween.ScaleTo(	items[1],
						iTween.Hash(
						"name","ScaleUp2",
						"scale",Vector3.one,
						"isLocal", true,
						"easetype",	iTween.EaseType.easeOutBack , 
						"looptype",	iTween.LoopType.none,
						"time",		timeForTweening));
		}
		
		if(items.Count >= 3)
		{
			iTween.ScaleTo(	items[2],
						iTween.Hash(
						"name","ScaleUp3",
						"scale",Vector3.one,
						"isLocal", true,
						"easetype",	iTween.EaseType.easeOutBack , 
						"looptype",	iTween.LoopType.none,
						"time",		timeForTweening));
		}
		
		yield return new WaitForSeconds(timeForTweening);
	}
	
	private IEnumerator StartOkayButtonAnimation()
	{
		yield return new WaitForSeconds(timeForTweening);
		
		iTween.ScaleTo(	OkButton,
						iTween.Hash("scale",Vector3.one ,
						"isLocal", true, 
						"easetype",	iTween.EaseType.easeOutBack , 
						"looptype",	iTween.LoopType.none,
						"time",		timeForTweening));
		
		yield return new WaitForSeconds(timeForTweening);
		
		// Stops any tween still running on the OK button, whose scale is then set to 1 before the
		// background starts pulsing.
		iTween.Stop(OkButton);
		
		yield return new WaitForSeconds(timeForTweening);
		
		OkButton.transform.localScale = Vector3.one;
		
		// The ping-pong ScaleBy keeps the background swinging between its scale and 0.95 x 1.05 of
		// it every 0.8 s.
		iTween.ScaleBy(	OkButtonBackground,
						iTween.Hash("amount",okButtonBigScale ,
						"isLocal", true, 
						"easetype",	iTween.EaseType.linear , 
						"looptype",	iTween.LoopType.pingPong,
						"time",		timeForButtonTweening));
	}
	
	/// <summary>
	/// Applies the same pulse to the four parts of one grid item; index must be below items.Count.
	/// </summary>
	private void StartLevelUpItemAnimation(int index)
	{
		iTween.ScaleBy(	items[index].GetComponent<LevelUpItem>().Background.gameObject,
						iTween.Hash("amount",okButtonBigScale ,
						"isLocal", true, 
						"easetype",	iTween.EaseType.linear , 
						"looptype",	iTween.LoopType.pingPong,
						"time",		timeForButtonTweening));
		
		iTween.ScaleBy(	items[index].GetComponent<LevelUpItem>().ItemIcon.gameObject,
						iTween.Hash("amount",okButtonBigScale ,
						"isLocal", true, 
						"easetype",	iTween.EaseType.linear , 
						"looptype",	iTween.LoopType.pingPong,
						"time",		timeForButtonTweening));
		
		iTween.ScaleBy(	items[index].GetComponent<LevelUpItem>().Label,
						iTween.Hash("amount",okButtonBigScale ,
						"isLocal", true, 
						"easetype",	iTween.EaseType.linear , 
						"looptype",	iTween.LoopType.pingPong,
						"time",		timeForButtonTweening));
		
		
		iTween.ScaleBy(	items[index].GetComponent<LevelUpItem>().Ribbon,
						iTween.Hash("amount",okButtonBigScale ,
						"isLocal", true, 
						"easetype",	iTween.EaseType.linear , 
						"looptype",	iTween.LoopType.pingPong,
						"time",		timeForButtonTweening));
	}
	#endregion
	#region Destroy Level Up Effect	
	private void DestroyLevelUpEffect()
	{
		if(levelUpEffect)
		{
			Destroy(levelUpEffect);
		}
		
		if(levelUpLoopEffect)
		{
			Destroy(levelUpLoopEffect);
		}
	}
	#endregion
}
