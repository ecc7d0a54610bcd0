/*
 * Fills the quest start panel: with an active quest it shows that quest's localized title,
 * description and icon, otherwise a daily text picked by the current daytime. ActionStartQuest
 * marks the start panel as seen, closes it and opens the task quest panel half a second later.
 */
using UnityEngine;

public class TaskStartPanel : GUIPanelView
{
	public UILabel  questTitle;
	public UILabel questDescription;
	public UISprite questIcon1;
	public UISprite questIcon2;
	
    protected override void CreateView()
	{
		if (TaskQuestController.Instance.HasActiveQuest())
		{
			Quest quest = TaskQuestController.Instance.GetCurrentQuest();
			
			questTitle.text = Localization.Get(quest.GetQuestTitle());
			questDescription.text = Localization.Get(quest.GetQuestDescription());
			string icon = quest.GetQuestIconName();
			
			// The icon name is looked up in questIcon1's atlas; if it is not found there it goes
			// to questIcon2. Alpha hides whichever sprite is not used.
			if (questIcon1.atlas.GetSprite(icon) != null)
			{
				questIcon1.spriteName = icon;
				questIcon1.alpha = 1;
				questIcon2.alpha = 0;
			}
			else
			{
				questIcon2.spriteName = icon;
				questIcon2.alpha = 1;
				questIcon1.alpha = 0;
			}
		}
		else
		{
			/*** EMPTY DAILY QUESTS ***/

			questIcon2.alpha = 1;
			questIcon1.alpha = 0;

			// Each daytime has its own title and description keys but the same icon. A daytime
			// outside these five leaves the labels unchanged.
			switch (DaytimeController.Instance.CurrentDaytime())
			{
				case Enums.DayTime.Morning:
					questTitle.text = Localization.Get("Tasks.Morning");
					questDescription.text = Localization.Get("DailyTask.Morning.Description");
					questIcon2.spriteName = "quest_visit_daytime";
					break;

				case Enums.DayTime.Noon:
					questTitle.text = Localization.Get("Tasks.Noon");
					questDescription.text = Localization.Get("DailyTask.Noon.Description");
					questIcon2.spriteName = "quest_visit_daytime";
					break;

				case Enums.DayTime.Afternoon:
					questTitle.text = Localization.Get("Tasks.Afternoon");
					questDescription.text = Localization.Get("DailyTask.Afternoon.Description");
					questIcon2.spriteName = "quest_visit_daytime";
					break;

				case Enums.DayTime.Evening:
					questTitle.text = Localization.Get("Tasks.Evening");
					questDescription.text = Localization.Get("DailyTask.Evening.Description");
					questIcon2.spriteName = "quest_visit_daytime";
					break;

				case Enums.DayTime.Night:
					questTitle.text = Localization.Get("Tasks.Night");
					questDescription.text = Localization.Get("DailyTask.Night.Description");
					questIcon2.spriteName = "quest_visit_daytime";
					break;
			}
		}

		// Both sprites are scaled to height 100 with their aspect ratio kept, whichever of them is
		// visible.
		UIHelper.ResizeSpriteWhileKeepingAspectRatio(questIcon1, 100, UIWidget.AspectRatioSource.BasedOnHeight);
		UIHelper.ResizeSpriteWhileKeepingAspectRatio(questIcon2, 100, UIWidget.AspectRatioSource.BasedOnHeight);
    }
	
		
	private void CloseView()
	{
		GUIController.Instance.CloseStartTaskQuestPanel(gameObject , false, true);
	}
	public void ActionStartQuest()
	{
		GUIController.Instance.StartTaskQuestSeen = true;
		CloseView();
		// Invoke looks the method up by name, so renaming OpenTaskQuestPanelAfterFirstStart breaks
		// this call without a compile error.
		Invoke("OpenTaskQuestPanelAfterFirstStart", 0.5f);
	}
	private void OpenTaskQuestPanelAfterFirstStart()
	{
		GUIController.Instance.OpenTaskQuestPanel();
	}
}
