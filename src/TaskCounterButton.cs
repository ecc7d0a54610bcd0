using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Control the counter above the quest button. Refresh when quest/task/day state change.
/// </summary>
public class TaskCounterButton : MonoBehaviour {
	public static TaskCounterButton Instance;
	public UILabel LabelCounter;
	
	#region Init from unity
	void Awake(){
		// The counter refreshes on creation and again on every daytime change.
		Instance = this;
		DaytimeController.OnTimeChanged += OnTimeChanged;
		InitTaskCounter();
	}
	
	void OnTimeChanged(System.DateTime dateTime) {
		InitTaskCounter();
	}
	
	void OnDestroy() {
		DaytimeController.OnTimeChanged -= OnTimeChanged;
	}
	
	/// <summary>
	/// Inits the TaskCounter based on daytime.
	/// </summary>
	public void InitTaskCounter(){
		// With a quest, the count comes from the quest's tasks. Otherwise it counts the day's
		// tasks that are done, for example "2/3".
		Quest q = TaskQuestController.Instance.GetCurrentQuest();
		int size = 0;
		int counter = 0;
		
		if (q != null) {
			//There is an quest so we use the values from the quest
			size = q.GetTaskCount();
			counter = q.GetSolvedTasksCount();
			LabelCounter.text = counter + "/"+ size;
			GUIController.Instance.SetTaskQuestToolTipp();
		}
		else {
			//There is no quest so we use the values from the task
			List<Task> taskList = TaskQuestController.Instance.GetTasksForCurrentDayTime();
			size = taskList.Count;
			foreach(Task task in taskList){
				if (task.IsDone()){
					counter++;
				}
			}
			LabelCounter.text = counter + "/"+ size;
		}
	}
	#endregion
}
