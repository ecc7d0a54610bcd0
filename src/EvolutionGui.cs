/*
 * Full-screen panel for a pending evolution that shows the next evolution state, the karma cost of
 * skipping and a countdown that closes the panel at zero. Skipping closes the panel first. If the
 * player can afford the cost, the karma is spent and the level controller skips the timer half a
 * second later. Otherwise the karma manager panel opens after one second.
 */
using UnityEngine;
using System;
using System.Collections;

public class EvolutionGui : GUIPanelView
{
	public UILabel LabelTitle;
	public UILabel LabelTimer;
	public UILabel LabelSkipValue;
	
	private DateTime startTime;
	private int duration;
	
	private int skipValue = 80;
	
	protected override void CreateView()
	{
		Evolution nextEvolution = LevelController.Instance.GetNextEvolutionState();
		skipValue = LevelController.Instance.GetSkipValueForEvolution();
		startTime = LevelController.Instance.GetEvolutionStartTime();
		duration = LevelController.Instance.GetEvolutionDuration();
		
		LabelTitle.text  = "" + nextEvolution;
		LabelSkipValue.text  = "" + skipValue;
		// The coroutine is started by name so that CloseView can stop it with StopCoroutine by the
		// same name.
		StartCoroutine("StartTimer");
	}
	
	private IEnumerator StartTimer()
	{
		while(true) {
			double timeLeft = duration*60 - DateTime.Now.Subtract(startTime).TotalSeconds;
			LabelTimer.text = Helpers.GetTimespanStringFromSeconds(timeLeft);
			
			if(timeLeft <= 0){
				CloseView();
				yield break;
			}
			
			yield return new WaitForSeconds(1f);
		}
	}
	
	#region Close GUI
	void CloseView(bool showGui = true)
	{
		StopCoroutine("StartTimer");
		GUIController.Instance.CloseFullScreenPanel(gameObject, showGui, false, false, true);
	}
	#endregion
	#region Actions
	public void ActionClose()
	{
		CloseView();
	}

	public void ActionSkip()
	{
		CloseView(false);
		// Exactly enough karma is accepted: 80 karma against a cost of 80 leaves 0, which passes.
		if(Player.Instance.GetKarma() - skipValue >= 0)
		{			
			Player.Instance.KarmaRemove(skipValue, Enums.AutoSaveCause.LevelUp);
			Invoke("PlayEvolutionSequence", 0.5f);
		}
		else
		{
			Invoke ("OpenDiamondsShop", 1f);
		}
	}
	
	private void PlayEvolutionSequence()
	{
		LevelController.Instance.SkipEvolutionTimer();
	}
	
	private void OpenDiamondsShop()
	{
		GUIController.Instance.OpenKarmaManagerPanel();
	}
	#endregion
}
