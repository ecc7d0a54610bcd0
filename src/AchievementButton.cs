/*
 * Drives the HUD achievement button. It shows either solved/total across every achievement type
 * or, when rewards wait to be claimed, a "+N" badge with effects and possibly a tutorial finger.
 * Awake, OnEnable, PunshAchievementButton and UpdateAchievementButton all funnel through
 * StartInitAchievementButton, which runs the delayed refresh coroutine. The static Instance lets
 * AchievementTweenAnimation punch this button when its fly-in lands.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AchievementButton : MonoBehaviour {

	public static AchievementButton Instance;

	public GameObject PunshObject;

	public GameObject AchievementCounterPanel;
	public UILabel AchievmentCounterLabel;
	public GameObject NewAchievementPanel;
	public UILabel NewAchievementLabel;
	public GameObject NewAchievementFx;

	public String AudioClipNewAchievement;

	private Vector3 punshScale = new Vector3 (1.2f, 1.2f, 1.0f);
	private float timeForPunshTweening = 0.3f;

	void Awake () {
		Instance = this;

		StartInitAchievementButton ();
	}

	void OnEnable(){
		StartInitAchievementButton ();
	}

	/// <summary>
	/// Unity cannot start a coroutine on an inactive GameObject, so the refresh is skipped while
	/// hidden; OnEnable runs it again once shown.
	/// </summary>
	private void StartInitAchievementButton(){
		if (gameObject.activeInHierarchy) {
			StartCoroutine (InitAchievementButton ());
		}
	}

	public void PunshAchievementButton(){
        SoundController.Instance.PlayOneShot(AudioClipNewAchievement, SoundController.SoundLayer.GUI,0,1, 0, false);

		iTween.Stop (PunshObject);
		iTween.PunchScale (PunshObject, iTween.Hash ("amount", punshScale, "looptype", iTween.LoopType.none, "easetype", iTween.EaseType.linear, "time", timeForPunshTweening)); 

		StartInitAchievementButton ();
	}

	public void UpdateAchievementButton(){
		StartInitAchievementButton ();
	}

	private IEnumerator InitAchievementButton(){
		// The delay equals the punch duration, so the panels swap only after the scale punch has
		// played out.
		yield return new WaitForSeconds (timeForPunshTweening);

		int openAchievements = AchievementController.Instance.CountOpenAchievementRewards ();
		if (openAchievements == 0) {
			int currentValue = 0;
			int targetValue = 0;
			Array achievementTypes = Enum.GetValues (typeof(AchievementType));
			foreach (AchievementType type in achievementTypes) {
				// Totals are summed over all types: 3 of 10 in one type and 2 of 5 in another give
				// "5/15".
				currentValue += AchievementController.Instance.GetAmountOfSolvedAchievements (type);
				targetValue += AchievementController.Instance.GetAchievementsByAchievementType (type).Count;
			}
			AchievementCounterPanel.SetActive (true);
			NewAchievementFx.SetActive (false);
			NewAchievementPanel.SetActive (false);
			
			AchievmentCounterLabel.text = currentValue + "/" + targetValue;
		} else {
			NewAchievementPanel.SetActive(true);
			AchievementCounterPanel.SetActive (false);

			NewAchievementLabel.text = "+" + AchievementController.Instance.CountOpenAchievementRewards ();
            NewAchievementFx.SetActive(true);

            FingerAnimationController.Instance.RemoveFingerAnimation();
            if (AchievementController.Instance.ShowFingerTutorialForFirstAchievement())
            {
                FingerAnimationController.Instance.StartFingerAnimationAtGameObject(gameObject, false, false, false, false);
            }

        }
	}
}
