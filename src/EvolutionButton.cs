/*
 * Counts down the running evolution on a label once per second, hides its own object when the time
 * reaches zero, and opens the skip-evolution panel when clicked.
 */
using System;
using System.Collections;
using UnityEngine;

public class EvolutionButton : MonoBehaviour 
{
	public UILabel LabelTimer;
	
	private DateTime startTime;
	private int duration;

	private void OnEnable()
	{
		startTime = LevelController.Instance.GetEvolutionStartTime();
		duration = LevelController.Instance.GetEvolutionDuration();
		StartCoroutine(StartTimer());
	}
	
	private IEnumerator StartTimer()
	{
		while(true) {
			// The duration is in minutes, so it is converted to seconds: 5 minutes started 100 s
			// ago gives 300 - 100 = 200 s left.
			double timeLeft = duration*60 - DateTime.Now.Subtract(startTime).TotalSeconds;
			LabelTimer.text = Helpers.GetShortTimeSpanStringFromSeconds(timeLeft);
			
			if(timeLeft <= 0){
				gameObject.SetActive(false);
				yield break;
			}
			
			yield return new WaitForSeconds(1f);
		}
	}
	
	#region OnClick events
	void OnClick()
	{
		GUIController.Instance.OpenSkipEvolutionPanel();
	}
	#endregion
}
