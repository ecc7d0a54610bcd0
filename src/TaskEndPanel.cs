using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Popup that shows the info about the finished quest
/// </summary>
public class TaskEndPanel : GUIPanelView {
	
	public UISprite QuestIcon1 = null;
	public UISprite QuestIcon2 = null;
	public UILabel QuestTitle = null;
	public UILabel CoinLabel = null;
	public UILabel XpLabel = null;
	public GameObject FxQuestEnd;
	
	GameObject questEndEffect;
	
	public GameObject Ribbon = null;
	public GameObject RibbonLeft = null;
	public GameObject RibbonRight = null;
	public GameObject DoneLabel = null;
	public GameObject OkButton = null;
	public GameObject OkButtonBackground = null;
	
	public string AudioClipReward;
	
	float ribbonSpawnX = 1.0f;
	float ribbonLeftRightX = 1.0f;
	float timeForTweening = 0.2f;
	float doneSpawnScaleX = 1.0f;
	Vector3 okButtonBigScale = new Vector3(0.95f, 1.05f, 1.0f);
	float timeForButtonTweening = 0.8f;
	
	#region Init from unity
	/// <summary>
	/// Raises the disable event.
	/// </summary>
	void OnDisable() {
		DestroyQuestEndEffect();
	}
	
	/// <summary>
	/// Creates the view.
	/// </summary>
	protected override void CreateView(){
		//This panel only called when there is a quest active or we have leveled up!
		//sets the rewards for each specific quest
		SoundController.Instance.PlayOneShot(AudioClipReward, SoundController.SoundLayer.Fx, 0.0f, 1.0f, 0, false);
		
		// This panel expects a current quest to exist.
		Quest q = TaskQuestController.Instance.GetCurrentQuest();
		QuestTitle.text = Localization.Get(q.GetQuestTitle());
		string sprite = q.GetQuestIconName();
		
		// QuestIcon1's atlas is checked first. If it lacks the sprite, QuestIcon2 shows it, and
		// exactly one icon is visible.
		if(QuestIcon1.atlas.GetSprite(sprite)!= null){
			QuestIcon1.spriteName = sprite;
			QuestIcon1.alpha = 1;
			QuestIcon2.alpha = 0;
		}
		else {
			QuestIcon2.spriteName = sprite;
			QuestIcon2.alpha = 1;
			QuestIcon1.alpha = 0;
		}
		
		List<Reward> rewards = q.GetQuestRewards();
		foreach(Reward r in rewards){
			// Coin rewards are shown after passing through GetCoinValue, while XP is shown as the
			// raw value.
			if (r.GetRewardType() == RewardType.Coins)
				CoinLabel.text = "+" + Player.Instance.GetCoinValue(r.GetRewardValue());
			else if(r.GetRewardType() == RewardType.XP)
				XpLabel.text = "+" + r.GetRewardValue();
			else //This happened if you want this type of Reward but its not implemented!
				DebugController.LogWarning("RewardType '" + r.GetRewardType() + "' not set/possible for Quest!");
		}
		
		//Init sprites
		UIHelper.ResizeSpriteWhileKeepingAspectRatio(QuestIcon1, 100, UIWidget.AspectRatioSource.BasedOnHeight);
		UIHelper.ResizeSpriteWhileKeepingAspectRatio(QuestIcon2, 100, UIWidget.AspectRatioSource.BasedOnHeight);
		// Parts are hidden by scaling x to 0.0005 rather than 0, and are then tweened back.
		ResetAllAnimationObjects();
		// The effect is spawned 0.3 s after opening and destroyed when the panel is disabled.
		Invoke("ShowEffect", 0.3f);
		
		StartCoroutine(StartLevelAnimations());
	}
	
	/// <summary>
	/// Closes the view.
	/// </summary>
	/// <param name="showGUI">if set to <c>true</c> [show GUI].</param>
	void CloseView (bool showGUI) {
		GUIController.Instance.CloseEndTaskQuestPanel(this.gameObject, showGUI);
		
		// The counter button may not exist in the scene, so it is refreshed only if present.
		if (TaskCounterButton.Instance) 
			TaskCounterButton.Instance.InitTaskCounter();
	}
	
	/// <summary>
	/// Action close the end quest panel.
	/// Handles the opening of the tutorial quests
	/// </summary>
	public void ActionCloseQuestEnd() {
		// In the tutorial, the panel closes without the main GUI and the checkpoint advances
		// before rewards are given and the next quest loads.
		if (FirstThreeMinutesController.Instance.IsInTutorial()) {
			CloseView(false);
 			FirstThreeMinutesController.Instance.GoToNextCheckPoint();
			TaskQuestController.Instance.GetCurrentQuest().GiveRewards();
			TaskQuestController.Instance.LoadNextQuest();
		}
		else {
			//set the reward
			TaskQuestController.Instance.GetCurrentQuest().GiveRewards();
			CloseTaskQuestEndPanelDependingOnXp();
		}
	}
	
	private void CloseTaskQuestEndPanelDependingOnXp() {
		TaskQuestController.Instance.LoadNextQuest();
		
		//Checks if there is enughe xp for an levelup because after level up a new task will be generated which
		//will be overriden by a the new task after the tasks ended.
		if (LevelController.Instance.GetCurrentXp() + SceneRewardsController.Instance.XpSceneCounter >= LevelController.Instance.GetRequiredXpForLevel()) {
			CloseView(false);
		}
		else {
			CloseView(true);
		}	
	}
	#endregion
	
	#region Support methods
	void ResetAllAnimationObjects() {
		DoneLabel.transform.localScale = new Vector3(0.0005f, 1.0f, 1.0f);
		
		Ribbon.transform.localScale = new Vector3(0.0005f, 1.0f, 1.0f);
		Ribbon.SetActive(false);		
		RibbonLeft.transform.localScale = new Vector3(0.0005f, 1.0f, 1.0f);
		RibbonRight.transform.localScale = new Vector3(0.0005f, 1.0f, 1.0f);
		RibbonLeft.SetActive(false);
		RibbonRight.SetActive(false);
		OkButton.transform.localScale = Vector3.one * 0.0005f;
		OkButtonBackground.transform.localScale = Vector3.one;
	}
	
	IEnumerator StartLevelAnimations() {
		// Timeline: at 1.0 s the ribbon grows over 0.2 s, and the done label starts 0.15 s later.
		// At 1.3 s the side ribbons grow. At 1.4 s the OK button grows, and from 1.8 s its
		// background pulses.
		yield return new WaitForSeconds(1.0f);
		StartCoroutine(StartRibbonAnimation());
		StartCoroutine(StartOkayButtonAnimation());
	}
	
	IEnumerator StartRibbonAnimation() {	
		Ribbon.SetActive(true);	
		iTween.ScaleTo(Ribbon, iTween.Hash("x", ribbonSpawnX, "isLocal", true, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.none, "time", timeForTweening));
		iTween.ScaleTo(DoneLabel.gameObject, iTween.Hash("delay", 0.15f, "x", doneSpawnScaleX, "isLocal", true, "easetype", iTween.EaseType.easeOutBack, "looptype", iTween.LoopType.none, "time", timeForTweening));
			
		yield return new WaitForSeconds(timeForTweening+0.1f);//wait for each end
		RibbonLeft.SetActive(true);
		RibbonRight.SetActive(true);
		iTween.ScaleTo(RibbonLeft, iTween.Hash("x", ribbonLeftRightX, "isLocal", true, "easetype", iTween.EaseType.easeOutBack, "looptype", iTween.LoopType.none, "time", timeForTweening));
		iTween.ScaleTo(RibbonRight, iTween.Hash("x", ribbonLeftRightX, "isLocal", true, "easetype", iTween.EaseType.easeOutBack, "looptype", iTween.LoopType.none, "time", timeForTweening));
	}
	
	IEnumerator StartOkayButtonAnimation() {
		yield return new WaitForSeconds(timeForTweening*2);
		iTween.ScaleTo(OkButton, iTween.Hash("scale", Vector3.one, "isLocal", true, "easetype", iTween.EaseType.easeOutBack, "looptype", iTween.LoopType.none, "time", timeForTweening));
		yield return new WaitForSeconds(timeForTweening);
		// The tween is stopped and the scale is then forced to exactly one, so the button never
		// ends at a partial scale.
		iTween.Stop(OkButton);
		yield return new WaitForSeconds(timeForTweening);
		OkButton.transform.localScale = Vector3.one;
		iTween.ScaleBy(OkButtonBackground, iTween.Hash("amount", okButtonBigScale, "isLocal", true, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.pingPong, "time", timeForButtonTweening));
	}
	
	private void ShowEffect() {
		if (FxQuestEnd) {
			questEndEffect = NGUITools.AddChild(this.gameObject, FxQuestEnd);
			// The effect is placed slightly below and in front of the panel's origin.
			questEndEffect.transform.localPosition = new Vector3(0, -15, -6.6f);
		}
	}
	
	private void DestroyQuestEndEffect() {
		if (questEndEffect)
			GameObject.Destroy(questEndEffect);
	}
	
	#endregion
	
}
