using UnityEngine;

/// <summary>
/// Control the dialog asking to skip a task.
/// </summary>
public class AskSkipTaskGUI : GUIPanelView {
	public UILabel TaskNameLabel;
	public UILabel TaskSkipValueLabel;
	public UIToggle AskAgainCheckbox;
	
	private Task skipTask;

	#region Overrides
	/// <summary>
	/// Creates the view.
	/// </summary>
	protected override void CreateView(){
		//Sets the text for the skip dialog
		skipTask = TaskQuestController.Instance.ActualTaskToSkip;

		TaskNameLabel.text = Localization.Get("Quest.Skip.Title");
		TaskSkipValueLabel.text = "" + skipTask.GetSkipValue();
	}
	#endregion
	
	#region Specific
	/// <summary>
	/// Actions the close.
	/// </summary>
	public void ActionClose() {
		CloseView();
		// The task list reopens half a second later whether the task was skipped or the dialog was
		// cancelled.
		Invoke("ShowTaskQuestPanel", 0.5f);
	}
	
	public void ActionSkipTask() {
		// A ticked checkbox means "don't ask again", so the stored flag is its inverse.
		OptionsController.Instance.SetAskToSkipDialog(!AskAgainCheckbox.value);
		
		CloseView();
		SkipTask();
		
		Invoke("ShowTaskQuestPanel", 0.5f);
	}
	
	private void CloseView() {
		GUIController.Instance.CloseFeedbackPanel(this.gameObject);
	}
	
	private void SkipTask() {
		Task st = TaskQuestController.Instance.ActualTaskToSkip;
		if (st != null) {
			TaskQuestController.Instance.SkipQuestTaskWithID(st.GetTaskID(), st.GetDifficulty());
		}
	}
	
	private void ShowTaskQuestPanel() {
		GUIController.Instance.OpenTaskQuestPanel();
	}
	
	public int GetSkipTaskID() {
		return skipTask.GetTaskID();
	}
	
	public Task GetSkipTask() {
		return skipTask;
	}
	#endregion
}
