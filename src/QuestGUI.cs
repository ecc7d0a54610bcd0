/*
 * Fills up to three task panels, either from the active quest or, when no quest is active, from
 * the tasks of the current day time. After short delays it enlarges the first unfinished panel and
 * shows the dialog with a frozen background. CreateView starts the ScaleTask coroutine, and
 * CloseView undoes the freeze, finger hint and shine effect that opening set up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Control the quest panel.
/// </summary>
public class QuestGUI : GUIPanelView {
 	/// <summary>
 	/// Must hold at least three panels, since CreateView toggles indexes 0 to 2 whatever the task
 	/// count is.
 	/// </summary>
 	public GameObject[] TaskPanels;
	public UILabel QuestNamelLabel;
	public GameObject TaskQuestCloseButton;

	#region Overrides
	/// <summary>
	/// Creates the view.
	/// </summary>
	protected override void CreateView() {

		//Get reference to current quest
		List<Task> tasks;
		if (TaskQuestController.Instance.HasActiveQuest()) {
			Quest currentQuest = TaskQuestController.Instance.GetCurrentQuest();
			//Sets the title of the actual quest 
			QuestNamelLabel.text = Localization.Get(currentQuest.GetQuestTitle());
			//Sets tasks depending on current quest	
			tasks = currentQuest.GetQuestTasks();
			
			TaskQuestController.Instance.TriggerIllnessQuest();
		}
		else {
			//get tasks and daytime from taskquest controller
			tasks = TaskQuestController.Instance.GetTasksForCurrentDayTime();
			TaskQuestController.Instance.TriggerIllnessTask();
			QuestNamelLabel.text = Localization.Get("Tasks");
		}
		
		// Tasks beyond the third are ignored; for example, five tasks fill panels 0 to 2 and the
		// other two are not shown.
		for (int i = 0; i < tasks.Count; i++) {
			if (i < 3) {
				TaskPanels[i].GetComponent<TaskGUI>().SetTaskGui(tasks[i]);
			}
		}
		
		//Enable Panels depending if there are Tasks at the nessesery index
		TaskPanels[0].SetActive(tasks.Count > 0);//task1
		TaskPanels[1].SetActive(tasks.Count > 1);//task2
		TaskPanels[2].SetActive(tasks.Count > 2);//task3
		
		StartCoroutine(ScaleTask(tasks));	
	}
	
	IEnumerator ScaleTask(List<Task> tasks) {
		yield return new WaitForSeconds(0.2f);
		// Only the first unfinished task among the first three is enlarged; if all of them are
		// done, no panel is scaled before the dialog appears.
		for (int i = 0; i < tasks.Count; i++) {
			if (i < 3) {
				if (!tasks[i].IsDone()) {
					ScaleTaskPanelsDependingOnState(i+1);
					break;
				}
			}
		}
		yield return new WaitForSeconds(0.2f);

 		GetComponent<TweenDialogWindow>().ShowDialogWindow();
		Camera.main.GetComponent<FreezeBackground>().enabled = true;
	}
	
	private void ScaleTaskPanelsDependingOnState(int indexForBigScale) {
		// The tween manager takes a 1-based panel index as a string, so task index 0 is passed as
		// "1".
		TweenTaskQuestPanelManager.Instance.OnPanelClicked(indexForBigScale.ToString(),false);
		
		if (TaskQuestController.Instance.GetCurrentQuestID() == 0 && indexForBigScale ==1) {
			FingerAnimationController.Instance.StartFingerAnimationAtGameObject(this.TaskPanels[0].GetComponent<TaskGUI>().PanelButtonToGo, false);
		}
	}
	#endregion
	
	#region Specific
	private void CloseView(bool showGui){
		Camera.main.GetComponent<FreezeBackground>().enabled = false;
		FingerAnimationController.Instance.RemoveFingerAnimation();
		GUIController.Instance.CloseFullScreenPanel(this.gameObject, showGui);
		GUIController.Instance.SetTaskQuestShineFx(false);
	}
	
	public void ActionClose() {
		CloseView(true);
	}
	
	public void UpdateTaskPanel(int panelIndex, Task task) {
		TaskPanels[panelIndex].GetComponent<TaskGUI>().SetTaskGui(task);
	}
	
	public void OpenRoadMap() {
		// Closes with showGui false, then opens the stage manager panel half a second later
		// through Invoke, which looks the method up by its string name.
		CloseView(false);
		Invoke("InvokenOpenRoadMap",0.5f);
	}
	
	private void InvokenOpenRoadMap(){
		GUIController.Instance.OpenStageManagerPanel();
	}
	#endregion
}
