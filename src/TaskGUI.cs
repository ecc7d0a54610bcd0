/*
 * Fills one task row of the task quest panel from a Task and handles its skip and go-to buttons.
 * SetTaskGui copies the title, description, rewards, progress, skip cost and softgate time into
 * the widgets, and switches the row to its done look when the task counts as finished. Update only
 * spins the clock hands while the skip clock is visible. ActionSkipTask either skips at once and
 * redraws the row through SetTaskGui, or hands the task to TaskQuestController and asks for
 * confirmation. ActionGoTo closes the parent quest panel in a way chosen by task type, then
 * InitAndOpenCategory waits and opens whatever lets the player work on the task.
 */
using UnityEngine;
using System.Collections;

public class TaskGUI : MonoBehaviour
{
	private Color normalColor = Color.white;
	/// <summary>
	/// Tint applied by SetTaskToDone; SetTaskGui puts normalColor back for open tasks, so a reused
	/// row does not keep this tint.
	/// </summary>
	private readonly Color doneColor = new Color(0.94f, 0.72f, 0.33f, 1.0f);
	
	
	public UISprite Background;
	public UILabel TaskNameLabel;
	public UILabel TaskDescriptionLabel;
	public UILabel XpLabel;
	public UILabel CoinLabel;
	public UILabel SkipAmountLabel;
	public UISprite SkipCurrencyIcon;
	public UILabel ToCategoryLabel;
	
	public GameObject AmountPanel;
	public UILabel AmountLabel;
	public UISprite AmountProgressSprite;
	
	public GameObject SkipButton;
	public GameObject Check;
	public GameObject QuestionButton;
	public GameObject PanelReward;
	public GameObject PanelButtonToGo;
	
	public UISprite TaskIcon;
	public UILabel LabelSkipText;
	public GameObject PanelSoftgate;
	public UILabel SoftgateLabel;
	public UISprite SoftgateFillSprite;
	public GameObject ClockPanel;
	public Transform ClockCounterBig;
	public Transform ClockCounterSmall;
	
	
	
	/// <summary>
	/// Set by SetTaskGui and read by the skip and go-to actions, so those actions need SetTaskGui
	/// to have run first.
	/// </summary>
	public Task actualTask;
	/// <summary>
	/// True only after SetTaskGui met a Count or CountValue condition; read through
	/// ShowAmountPanel.
	/// </summary>
	private bool showAmountPanel = false;

	public GameObject PanelRight;
	
	
	
	void Update ()
	{
		// SetTaskGui turns the clock on only for a nonzero skip cost, so the hands turn only then.
		if (ClockPanel.activeSelf)
		{
			// The big hand turns 480 degrees per second and the small one 48, a ratio of 10 to 1;
			// at 60 frames per second that is about 8 and 0.8 degrees per frame.
			ClockCounterBig.Rotate(0, 0, -Time.deltaTime * 4 * 120);
			ClockCounterSmall.Rotate(0, 0, -Time.deltaTime *4 * 12);	
		}
	}
	
	
	
	
	/// <summary>
	/// Rebuilds the whole row from task, so the same component can show another task or be
	/// refreshed after a skip. The coin and XP labels are written only when the task has that
	/// reward, otherwise they keep their earlier text.
	/// </summary>
	public void SetTaskGui(Task task)
	{
		actualTask = task;
		TaskNameLabel.text = Localization.Get(task.GetTitleKey());
		TaskDescriptionLabel.text = task.GetDescriptionLocalizationForGeneratedTask();
		int skipValue = task.GetSkipValue();
		
		// A skip cost of zero shows a checkmark, no amount and no clock, and hides the softgate
		// label by alpha; any other cost shows the karma icon with the amount and starts the
		// clock.
		if (skipValue == 0)
		{
			SkipCurrencyIcon.spriteName = "checkmarkNotifications";
			SkipCurrencyIcon.width = 48;
			SkipCurrencyIcon.height = 39;
			SkipAmountLabel.text = string.Empty;
			ClockPanel.SetActive(false);
			SoftgateLabel.alpha =0;
		}
		else
		{
			SkipCurrencyIcon.spriteName = "iconKarma";
			SkipCurrencyIcon.width = 38;
			SkipCurrencyIcon.height = 40;
			SkipAmountLabel.text = string.Empty + skipValue;
			ClockPanel.SetActive(true);
			SoftgateLabel.alpha =1;
		}
		
		
		
		foreach (Reward reward in task.GetRewards())
		{
			switch (reward.GetRewardType())
			{
				case RewardType.Coins:
				// Coins are shown as whatever Player.GetCoinValue returns for the stored amount,
				// while XP is shown as the raw amount; other reward types are ignored.
				CoinLabel.text = "+" + Player.Instance.GetCoinValue(reward.GetRewardValue());
				break;
				case RewardType.XP:
				XpLabel.text = "+" + reward.GetRewardValue();
				break;
				default:
				break;
			}
		}
		
		
		TaskCondition condition = task.GetTaskCondition();
		switch (condition.GetTaskConditionType())
		{
			// Only counting conditions get the progress bar. For example, currentValue 3 and
			// targetValue 5 give the text 3/5 and a fill of 0.6. A finished task shows
			// target/target and a full bar, whatever its stored current value.
			case TaskConditionType.Count:
			case TaskConditionType.CountValue:
			if (!task.IsDone())
			{
				
				AmountLabel.text = condition.currentValue + "/" + condition.targetValue;
				AmountProgressSprite.fillAmount = (float)condition.currentValue / (float)condition.targetValue;
			}
			else
			{
				AmountLabel.text = condition.targetValue + "/" + condition.targetValue;
				AmountProgressSprite.fillAmount = 1;
			}
			
			AmountPanel.SetActive(true);
			showAmountPanel = true;
			break;
			
			default:
			AmountPanel.SetActive(false);
			showAmountPanel = false;
			break;
		}
		
		
		TaskIcon.spriteName = task.GetTaskIconName();
		UIHelper.ResizeSpriteWhileKeepingAspectRatio(TaskIcon, 55, UIWidget.AspectRatioSource.BasedOnHeight);
		ToCategoryLabel.text = Localization.Get(task.GetGotoButtonLocaKey());
		
		// A task counts as finished either through IsDone or, for counting conditions, when a
		// positive target has been reached. A target of 0 never finishes here.
		if (task.IsDone())
		{
			SetTaskToDone();
		}
		else
		{
			if (condition.GetTaskConditionType() == TaskConditionType.Count || condition.GetTaskConditionType() == TaskConditionType.CountValue)
			{
				if (condition.targetValue > 0 && condition.currentValue >= condition.targetValue)
				{
					// The target was reached but the task is not yet marked done, so the row
					// switches to done and a solved message is posted. The early return skips the
					// softgate and skip-text setup below.
					SetTaskToDone();
					MessageController.Instance.NewTaskSolvedMessage(task);
					return;
				}
			}
			
			
			// These five lines undo each change SetTaskToDone makes, so a row that was showing a
			// done task looks open again.
			Background.color = normalColor;
			SkipButton.GetComponent<BoxCollider>().enabled = true;
			QuestionButton.SetActive(true);
			Check.SetActive(false);
			PanelReward.SetActive(true);
			
			// The softgate counts down from GetSoftgateMinutes. With 30 softgate minutes and 12
			// actual minutes, the row shows 18 minutes left and a fill of 1 - 12/30 = 0.6. Once
			// actual minutes reach the softgate, the panel hides and the fill clamps to 0.
			if (task.GetSoftgateMinutes() > 0)
			{
				int value = task.GetSoftgateMinutes() - task.GetActualMinutes();
				if (value <= 0)
				{
					PanelSoftgate.SetActive(false);
				}
				else
				{
					PanelSoftgate.SetActive(true);
					SoftgateLabel.text = Helpers.GetTimeStringFromMinutes(task.GetSoftgateMinutes() - task.GetActualMinutes());
				}
				
				SoftgateFillSprite.fillAmount = Mathf.Clamp(1 - (((float)task.GetActualMinutes())/((float)task.GetSoftgateMinutes())), 0, 1);
				UIHelper.Instance.SetTaskSoftgateToCenter(ClockPanel, SoftgateLabel);
			}
			else
			{
				PanelSoftgate.SetActive(false);
			}
			LabelSkipText.text = Localization.Get("TaskQuest.SkipTask");
			
		}
	}
	
	
	/// <summary>
	/// recenter the skip button infos.
	/// </summary>
	public void RecenterSkipButtonInfos()
	{
		// Centres the icon and the amount as one group around x = 0, with padding between them.
		// With a label width of 40, an icon width of 38 and padding 10, the icon goes to x = -(40
		// + 38 + 10) / 2 + 19 = -25 and the label to -25 + 10 + 19 = 4.
		float valueLeftMaxX = SkipAmountLabel.width;
		float padding =10;
		
		SkipCurrencyIcon.transform.localPosition = new Vector3(-(valueLeftMaxX+SkipCurrencyIcon.width+padding)/2 + SkipCurrencyIcon.width/2f , SkipCurrencyIcon.transform.localPosition.y, SkipCurrencyIcon.transform.localPosition.z);
		 
		
		SkipAmountLabel.transform.localPosition = new Vector3(SkipCurrencyIcon.transform.localPosition.x + padding + (SkipCurrencyIcon.width/2f) , SkipAmountLabel.transform.localPosition.y, SkipAmountLabel.transform.localPosition.z);
	}
	
	
	
	
	
	/// <summary>
	/// Done look: tinted background, the skip button's collider off so it cannot be pressed, the
	/// help button hidden and the check mark shown. SetTaskGui calls it whenever the task counts as
	/// finished.
	/// </summary>
	public void SetTaskToDone()
	{
		Background.color = doneColor;
		SkipButton.GetComponent<BoxCollider>().enabled = false;
		QuestionButton.SetActive(false);
		Check.SetActive(true);
		PanelReward.SetActive(true);
	}
	
	
	public Task ActualTask
	{
		get
		{
			return actualTask;
		}
	}
	
	
	public bool ShowAmountPanel
	{
		get
		{
			return showAmountPanel;
		}
	}

	/// <summary>
	/// A paid skip with skip confirmation turned on in the options parks the task on
	/// TaskQuestController, closes the quest panel and opens the confirmation panel 0.5 seconds
	/// later. Otherwise the task is skipped at once and the row is redrawn from the updated task.
	/// </summary>
	public void ActionSkipTask()
	{
		FingerAnimationController.Instance.RemoveFingerAnimation();
		
		if (OptionsController.Instance.AskToSkipTask() && actualTask.GetSkipValue() > 0)
		{
			TaskQuestController.Instance.ActualTaskToSkip = actualTask;
			GUIController.Instance.CloseTaskQuestPanel(gameObject.transform.parent.gameObject, false,false,false);
			// Invoke looks the method up by its name, so renaming ShowAskSkipTaskPanel breaks this
			// call without a compile error.
			Invoke("ShowAskSkipTaskPanel", 0.5f);
		}
		else
		{
			TaskQuestController.Instance.SkipQuestTaskWithID(actualTask.GetTaskID(), actualTask.GetDifficulty(), gameObject.transform.parent.gameObject);
			SetTaskGui(actualTask);
		}
	}
	private void ShowAskSkipTaskPanel ()
	{
		GUIController.Instance.OpenAskSkipTaskPanel();
	}
	
	
	/// <summary>
	/// Fills the bar after a skip without redrawing the rest of the row. It reads ActualTask, so
	/// SetTaskGui must have run.
	/// </summary>
	public void SetTaskAmountToFullAfterSkip()
	{
		AmountLabel.text = ActualTask.GetTaskCondition().targetValue + "/" + ActualTask.GetTaskCondition().targetValue;
		AmountProgressSprite.fillAmount = 1;
	}

	
	
	
	public void ActionGoTo()
	{
		FingerAnimationController.Instance.RemoveFingerAnimation();
		StartCoroutine(MenuAnimationHandler.Instance.SetBottomButtonsToInvisible(0f));
		CloseTaskQuestPanel();
	}
	
	
	
	
	/// <summary>
	/// Closes the parent quest panel with CloseTaskQuestPanel flags chosen by task type, then
	/// starts InitAndOpenCategory for the same task. A task type added later falls into the default
	/// branch here and matches no case there, so nothing opens for it.
	/// </summary>
	private void CloseTaskQuestPanel()
	{
		//disable background blur
		Camera.main.GetComponent<FreezeBackground>().enabled = false;
		FingerAnimationController.Instance.RemoveFingerAnimation();
		GameObject closeingPanel = gameObject.transform.parent.gameObject;
		switch (actualTask.GetTaskType())
		{
			
			case TaskType.Gestures:
			case TaskType.Money:		
			case TaskType.Social:
			case TaskType.BoostMode:
			// For all four of these types, an active bonus boost reports BoostMode progress of 1
			// before the panel closes.
			if(BonusBoostController.Instance.IsInBonusMode())
			{
				TaskQuestController.Instance.CheckTask(TaskType.BoostMode, 0, 1, Enums.AnalyticsType.BoostMode, false);
			}
			
			GUIController.Instance.CloseTaskQuestPanel(closeingPanel, true,false,false);
			break;
			
			
			case TaskType.Daytime:
			DaytimeController.Instance.CheckDayTimeForTaskQuest();
			GUIController.Instance.CloseTaskQuestPanel(closeingPanel, true,false,false);
			break;
			case TaskType.Special:
			// For Special tasks, the condition's target id is read as a TaskGotoType, which
			// decides how the panel closes.
			TaskGotoType special =  (TaskGotoType)actualTask.GetTaskCondition().GetTargetId();
			switch (special)
			{
				case TaskGotoType.Name://name input
				GUIController.Instance.CloseTaskQuestPanel(closeingPanel, false,false, false);
				break;
				// The softgate is rechecked first, and the panel closes here only for a paid skip.
				// A free skip leaves the panel open, and InitAndOpenCategory then skips the task
				// itself.
				case TaskGotoType.Skip:
				actualTask.CheckSoftgate(false);
				if (actualTask.GetSkipValue() > 0)
				{
					GUIController.Instance.CloseTaskQuestPanel(closeingPanel, true,false, false);
				}
				break;
				case TaskGotoType.FreeCredits:
				// True as the second flag is passed only in the guided case (quest 0 with task 2
				// open). InitAndOpenCategory then points a finger at the free credits button
				// instead of opening that panel; FreeCreditsFee below does the same for level 3
				// with task 3 open.
				if (TaskQuestController.Instance.GetCurrentQuestID() == 0 && !TaskQuestController.Instance.CheckIfTaskIsDone(2))
				{
					GUIController.Instance.CloseTaskQuestPanel(closeingPanel, true,false, false);
				}
				else
				{
					GUIController.Instance.CloseTaskQuestPanel(closeingPanel, false,false, false);
				}
				break;
				case TaskGotoType.FreeCreditsFee:
				if (LevelController.Instance.GetCurrentLevel() == 3 && !TaskQuestController.Instance.CheckIfTaskIsDone(3))
				{
					GUIController.Instance.CloseTaskQuestPanel(closeingPanel, true,false, false);
				}
				else
				{
					GUIController.Instance.CloseTaskQuestPanel(closeingPanel, false,false, false);
				}
				break;
				case TaskGotoType.WatchVideo:
				case TaskGotoType.Coins:
				case TaskGotoType.Karma:
				case TaskGotoType.KarmaOpen:
				GUIController.Instance.CloseTaskQuestPanel(closeingPanel, true,false, false);
				break;
			}
			break;
			case TaskType.EnvCustBig:
			case TaskType.EnvCustBigOrMiddle:
			// During quest 1 with task 1 still open, a finger points at the customization button
			// and the last flag stays false. InitAndOpenCategory tests the same condition.
			if (TaskQuestController.Instance.GetCurrentQuestID() == 1 && !TaskQuestController.Instance.CheckIfTaskIsDone(1))
			{
				FingerAnimationController.Instance.StartFingerAnimationAtGameObject(FirstThreeMinutesGuiController.Instance.CustomizationButton, false, false, false, false);
				GUIController.Instance.CloseTaskQuestPanel(closeingPanel, true,false, false);
			}
			else
			{
				GUIController.Instance.CloseTaskQuestPanel(closeingPanel, true,false, true);					
			}
			
			break;
			
			case TaskType.Weather:
			WeatherSystem.Instance.CheckWeatherForTask();
			GUIController.Instance.CloseTaskQuestPanel(closeingPanel, true, false ,false);
			break;
			
			case TaskType.Upgrade:
			DebugController.Log("CreateLocalPromotion ");
			// Only the task with this title key closes with false as the second flag; other
			// Upgrade tasks use the same flags as the default branch.
			if (actualTask.GetTitleKey().Equals("Quest.5.Task.1.Title"))
			{
				GUIController.Instance.CloseTaskQuestPanel(closeingPanel, false,false, false);
			}
			else
			{
				GUIController.Instance.CloseTaskQuestPanel(closeingPanel, true,false, true);				
			}
			break;
			default:
			GUIController.Instance.CloseTaskQuestPanel(closeingPanel, true,false, true);
			break; 
		}
		
		GUIController.Instance.SetTaskQuestShineFx(false);
		StartCoroutine(InitAndOpenCategory());
	}
	
	
	
	
	/// <summary>
	/// Waits 0.4 seconds after the close began, then opens the target for the task, mostly through
	/// InitMenu with a category and the condition's target id. Upgrade, RememberIt, Money, Social,
	/// Daytime, Karma and any type without a case open nothing.
	/// </summary>
	private IEnumerator InitAndOpenCategory()
	{
		yield return new WaitForSeconds(0.4f);
		
		//init category
		int id = actualTask.GetTaskCondition().GetTargetId();
			
		switch (actualTask.GetTaskType())
		{
			case TaskType.Potion:
			MainMenuController.Instance.InitMenu(ItemCategory.Potion, id, true);
			break;
			case TaskType.FoodItem:
			MainMenuController.Instance.InitMenu(ItemCategory.Food, id, true);
			break;
			case TaskType.Illness:
			// Target ids 1 to 4 open the medicine menu at items 11201 to 11204. Ids of 0 or less,
			// and of 10 or more, open the sponge menu with the id unchanged.
			if (id > 0 && id < 10)
			{
				int illnessId = 0;
				if (id == 1)
				{
					illnessId = 11201;
				}
				else if (id == 2)
				{
					illnessId = 11202;
				}
				else if (id == 3)
				{
					illnessId = 11203;
				}
				else if (id == 4)
				{
					illnessId = 11204;
				}
				
				MainMenuController.Instance.InitMenu(ItemCategory.Medicine, illnessId, true);
			}
			else
			{
				MainMenuController.Instance.InitMenu(ItemCategory.Sponge, id, true);
			}
			break;
			case TaskType.Minigame:
			case TaskType.NewHighScore:
			case TaskType.MiniGameCrown:
			case TaskType.MiniGameCoins:
			MainMenuController.Instance.InitMenu(ItemCategory.Minigame, id, true);
			break;
			case TaskType.Upgrade:
			break;
			// Tasks tied to one minigame open the minigame menu at a fixed item per minigame
			// rather than at the condition's target id.
			case TaskType.WhackAWormHitWormsWithHelmet:
			case TaskType.WhackAWormCombo3:
			case TaskType.WhackAWormCombo5:
			case TaskType.WhackAWormCombo7:
			case TaskType.WhackAWormReachLastLevel:
			MainMenuController.Instance.InitMenu(ItemCategory.Minigame, 18002, true);
			break;
			case TaskType.ClapHandsClapLeft:
			case TaskType.ClapHandsClapRight:
			case TaskType.ClapHandsClapCenter:
			case TaskType.ClapHandsReachPointsWithOneLife:
			MainMenuController.Instance.InitMenu(ItemCategory.Minigame, 18001, true);
			break;
			case TaskType.MemoryFirstMatch:
			case TaskType.MemoryCollectBonusCard:
			case TaskType.MemoryReachLastLevel:
			MainMenuController.Instance.InitMenu(ItemCategory.Minigame, 18003, true);
			break;
			case TaskType.SoccerHitBarAndGoal:
			case TaskType.SoccerHitEckiAndGoal:
			MainMenuController.Instance.InitMenu(ItemCategory.Minigame, 18006, true);
			break;
			case TaskType.JumpTheRopeJump:
			MainMenuController.Instance.InitMenu(ItemCategory.Minigame, 18005, true);
			break;
			case TaskType.RememberItWithoutJoker:
			case TaskType.RememberItFinalStage:
			break;
			case TaskType.SkateboardCatchFlys:
			case TaskType.SkateboardJump:
			case TaskType.SkateboardAroundTheWorld:
			MainMenuController.Instance.InitMenu(ItemCategory.Minigame, 18004, true);
			break;
			case TaskType.Needs:
			// Need tasks open their menu with -1 in place of an item id. Hunger and Hygiene also
			// report the current need percentage to CheckTask, with ids 1 and 3.
			TaskNeedType need =  (TaskNeedType)actualTask.GetTaskCondition().GetTargetId();
			switch (need)
			{
				case TaskNeedType.Hunger:
				MainMenuController.Instance.InitMenu(ItemCategory.Food, -1, true);
				TaskQuestController.Instance.CheckTask(TaskType.Needs, 1, NeedController.Instance.GetHungerPercentage(), Enums.AnalyticsType.None, false);
				break;
				case TaskNeedType.Boredom:
				MainMenuController.Instance.InitMenu(ItemCategory.Minigame, -1, true);
				break;
				case TaskNeedType.Hygiene:
				MainMenuController.Instance.InitMenu(ItemCategory.Sponge, -1, true);
				TaskQuestController.Instance.CheckTask(TaskType.Needs, 3, NeedController.Instance.GetHygienePercentage(), Enums.AnalyticsType.None, false);
				break;
				case TaskNeedType.Sleep:
				MainMenuController.Instance.InitMenu(ItemCategory.Minigame, -1, true);
				break;
			}
			break;
			
			case TaskType.EnvCustMiddle:
			// A customization that is already in use gets its task checked before the
			// customization menu opens.
			if (EnvironmentCustomizationController.Instance.CheckIsUsedEnvCustomization(id))
			{
				TaskQuestController.Instance.CheckTask(TaskType.EnvCustMiddle, id, 0, Enums.AnalyticsType.None, true);
			}
			
			MainMenuController.Instance.InitAndOpenLevelCustomizationFromLevelUp(ItemCategory.MiddleEnvCustomization, id);
			break;
			case TaskType.EnvCustBig:
			case TaskType.EnvCustBigOrMiddle:
			if (TaskQuestController.Instance.GetCurrentQuestID() == 1 && !TaskQuestController.Instance.CheckIfTaskIsDone(1))
			{
				FingerAnimationController.Instance.StartFingerAnimationAtGameObject(FirstThreeMinutesGuiController.Instance.CustomizationButton, false, false, false, false);
			}
			else
			{
				if (EnvironmentCustomizationController.Instance.CheckIsUsedEnvCustomization(id))
				{
					TaskQuestController.Instance.CheckTask(TaskType.EnvCustBig, id, 0, Enums.AnalyticsType.None, true);
				}
			
				MainMenuController.Instance.InitAndOpenLevelCustomizationFromLevelUp(ItemCategory.BigEnvCustomization, id);
			}
			break;
			case TaskType.Clothing:
			// The suit currently worn is reported before the menu opens; BodyColor and EyeColor
			// below do the same with their current ids.
			TaskQuestController.Instance.CheckTask(TaskType.Clothing, ItemController.Instance.GetCurrentCustomizationSuitID(), 0, Enums.AnalyticsType.None, true);
			MainMenuController.Instance.InitMenu(ItemCategory.CustomizeSuits, id, true);
			break;
			case TaskType.HatOrGlasses:
			// Ids strictly between 12000 and 12499, such as 12010, are treated as hats; anything
			// else, 12499 included, goes to glasses. Each branch first reports the item currently
			// worn.
			if(id > 12000 && id < 12499)
			{
				TaskQuestController.Instance.CheckTask(TaskType.HatOrGlasses, ItemController.Instance.GetCurrentCustomizationHatID(), 0, Enums.AnalyticsType.None, true);
				MainMenuController.Instance.InitMenu(ItemCategory.Hat, id, true);
			}
			else
			{
				TaskQuestController.Instance.CheckTask(TaskType.HatOrGlasses, ItemController.Instance.GetCurrentCustomizationGlassesID(), 0, Enums.AnalyticsType.None, true);
				MainMenuController.Instance.InitMenu(ItemCategory.Glasses, id, true);
			}
			break;
			case TaskType.BodyColor:
			TaskQuestController.Instance.CheckTask(TaskType.BodyColor, ItemController.Instance.GetCurrentCustomizationColorID(),  0, Enums.AnalyticsType.None, true);
			MainMenuController.Instance.InitMenu(ItemCategory.CustomizeColor, id, true);
			break;
			case TaskType.EyeColor:
			TaskQuestController.Instance.CheckTask(TaskType.EyeColor, ItemController.Instance.GetCurrentCustomizationEyeColorID(), 0, Enums.AnalyticsType.None, true);
			MainMenuController.Instance.InitMenu(ItemCategory.CustomizeEyeColor, id, true);
			break;
			case TaskType.Special:
			TaskGotoType special =  (TaskGotoType)actualTask.GetTaskCondition().GetTargetId();
			switch (special)
			{
				case TaskGotoType.Name://name input
				GUIController.Instance.OpenNameInputPanel();
				break;
				case TaskGotoType.Skip:
				// Here the free skip runs with no panel to close, because CloseTaskQuestPanel left
				// the quest panel open for it.
				if (actualTask.GetSkipValue() == 0)
				{
					TaskQuestController.Instance.SkipQuestTaskWithID(actualTask.GetTaskID(), actualTask.GetDifficulty(), null);
				}
				break;
				case TaskGotoType.FreeCredits:
				if (TaskQuestController.Instance.GetCurrentQuestID() == 0 && !TaskQuestController.Instance.CheckIfTaskIsDone(2))
				{
					FingerAnimationController.Instance.StartFingerAnimationAtGameObject(GUIController.Instance.FreeCreditsButton, false, false, false, false);
				}
				else
				{
					GUIController.Instance.OpenFreeCreditsPanel();	
				}
				break;
				case TaskGotoType.FreeCreditsFee:
				if (LevelController.Instance.GetCurrentLevel() == 3 && !TaskQuestController.Instance.CheckIfTaskIsDone(3))
				{
					FingerAnimationController.Instance.StartFingerAnimationAtGameObject(GUIController.Instance.FreeCreditsButton, false, false, false, false);
				}
				else
				{
					GUIController.Instance.OpenFreeCreditsPanel();	
				}
				break;
				case TaskGotoType.WatchVideo:
				// A finger points at the multimedia button only during quest 1 with task 3 open;
				// otherwise nothing happens.
				if (TaskQuestController.Instance.GetCurrentQuestID() == 1 && !TaskQuestController.Instance.CheckIfTaskIsDone(3))
				{
					FingerAnimationController.Instance.StartFingerAnimationAtGameObject(ScreenshotVideoGUIController.Instance.MultimediaMenuOpenButton, false, false, false, false);	
				}
				
				break;
				case TaskGotoType.Karma:
		
				break;
				case TaskGotoType.Coins:
				FingerAnimationController.Instance.StartFingerAnimationAtGameObject(GUIController.Instance.PanelCoinButton, false, false, false, false);
				break;
				case TaskGotoType.KarmaOpen:
				FingerAnimationController.Instance.StartFingerAnimationAtGameObject(GUIController.Instance.PanelKarmaButton, false, false, false, false);
				break;
			}
			break;
			case TaskType.Gestures:
			FingerAnimationController.Instance.RemoveFingerAnimation();
			// The gesture to demonstrate is the condition's target id cast to Enums.Gesture.
			FeedbackAnimationController.Instance.PlayFingerAnimationForGesture((Enums.Gesture)actualTask.GetTaskCondition().GetTargetId(), true, false);
			break;
			case TaskType.Money:
			break;
			case TaskType.Social:
			break;
			case TaskType.Daytime:
			break;
		}

	}
}
