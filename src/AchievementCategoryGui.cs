/*
 * Runs a full-screen achievement panel with two side-by-side pages on AchievementMovingPanel: a
 * grid of category tiles and a list of one category's achievements. CreateView runs on each enable
 * and rebuilds the overview. A tile click calls OpenAchievements, which fills the list and slides
 * the panel to x = -1000. ActionClose either rebuilds the overview and slides back, or closes the
 * whole panel. achievementPanelState records which page is showing and is flipped only inside
 * StartPanelExchange, while FreezeBackground on the main camera is switched on after the overview
 * layout and off on close.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AchievementCategoryGui : GUIPanelView {

	//Prefabs
	public AchievementCategoryPrefab AchievementCategoryPrefab;
	public AchievementPrefab AchievementPrefab;

	//Panel General
	public UILabel AchievementTitle;
	public UILabel AchievementGlobalCounter;
	public GameObject AchievementMovingPanel;

	//Achievement Overview
	public UIGrid AchievementOverviewGrid;
	public UIScrollView AchievementOverviewScrollView;

	//Achievements
	public UIGrid AchievementsGrid;
	public UIScrollView AchievementsScrollView;

	/// <summary>
	/// Running totals over all categories, reset and refilled by InitAchievementOverviewGrid before
	/// the header counter is written.
	/// </summary>
	private int amountOfSolvedAchievements;
	private int amountOfAllAchievements;

    /// <summary>
    /// Set true on each overview rebuild and cleared once the finger has been placed on a tile,
    /// which stops further finger checks until the next rebuild.
    /// </summary>
    private bool checkForFingerTutorial;

	public enum AchievementPanelState{
		OverviewOpen = 0,
		AchievementsOpen = 1,
	}

	private AchievementPanelState achievementPanelState;

	private float timeForPanelMovingTween = 0.4f;

	protected override void CreateView () {
		achievementPanelState = AchievementPanelState.OverviewOpen;
		InitAchievementOverview ();
	}

	private void InitAchievementOverview () {
		InitAchievementOverviewGrid ();
		AchievementTitle.text = Localization.Get ("Achievement.Title");

		// The totals are filled synchronously by InitAchievementOverviewGrid above, so that call
		// must come before this line.
		AchievementGlobalCounter.text = Localization.Get("Achievement.Count") + " " + amountOfSolvedAchievements + "/" + amountOfAllAchievements;
	}

	private void InitAchievementOverviewGrid () {
		Helpers.ClearSlot(AchievementOverviewGrid.gameObject);
		amountOfSolvedAchievements = 0;
		amountOfAllAchievements = 0;

        checkForFingerTutorial = true;

        Array achievementTypes = Enum.GetValues(typeof(AchievementType));
		foreach (AchievementType type in achievementTypes) {
			// Types with no achievements get no tile; the icon sprite name is "trophy" followed by
			// the enum name.
			if(AchievementController.Instance.GetAchievementsByAchievementType (type).Count > 0){
                InitAchievementCategoryPrefab (type, "trophy"+type);
			}
		}

		StartCoroutine (AdjustAchievementOverviewGrid ());
	}

	private void InitAchievementCategoryPrefab (AchievementType achievementType, String spriteName) {
		GameObject panel = NGUITools.AddChild (AchievementOverviewGrid.gameObject, AchievementCategoryPrefab.gameObject);
		AchievementCategoryPrefab achievementCategoryPrefab = panel.GetComponent<AchievementCategoryPrefab> ();
		int amountOfSolvedAchievements = AchievementController.Instance.GetAmountOfSolvedAchievements (achievementType);
		int amountOfAllAchievements = AchievementController.Instance.GetAchievementsByAchievementType (achievementType).Count;

		achievementCategoryPrefab.InitAchievementCategoryPrefab (gameObject, achievementType, spriteName, amountOfSolvedAchievements + "/" + amountOfAllAchievements);
		// The locals shadow the fields of the same name, so "this." is needed to add them to the
		// panel-wide totals.
		this.amountOfSolvedAchievements += amountOfSolvedAchievements;
		this.amountOfAllAchievements += amountOfAllAchievements;

        AchievementController.Instance.CountOpenAchievementRewards(achievementType);

        if (!checkForFingerTutorial) {
            return;
        }

        // Only the FrogLife tile is considered as the finger tutorial target.
        if (achievementType == AchievementType.FrogLife)
        {
            ShowFingerAnimationForFirstAchievement(panel);
        }
	}

	private IEnumerator AdjustAchievementOverviewGrid () {
		// Waiting to the end of the frame gives the newly added tiles a frame before the grid
		// repositions and the scroll view resets.
		yield return new WaitForEndOfFrame ();
		AchievementOverviewGrid.Reposition ();
		AchievementOverviewScrollView.UpdateScrollbars ();
		AchievementOverviewScrollView.ResetPosition ();

		yield return new WaitForSeconds (0.5f);

		Camera.main.GetComponent<FreezeBackground> ().enabled = true;
	}

	public void OpenAchievements(AchievementType achievementType){
		InitAchievements (achievementType);

		StartCoroutine (StartPanelExchange ());
	}

	private void InitAchievements (AchievementType achievementType) {
		List<MyAchievement> openAchievements = new List<MyAchievement>();

		AchievementTitle.text = Localization.Get ("Achievement."+achievementType);
		AchievementGlobalCounter.text = Localization.Get("Achievement.Count") + " " + AchievementController.Instance.GetAmountOfSolvedAchievements (achievementType) + "/" + AchievementController.Instance.GetAchievementsByAchievementType (achievementType).Count;

		Helpers.ClearSlot(AchievementsGrid.gameObject);
		Dictionary<int, MyAchievement> list = AchievementController.Instance.GetAchievementsByAchievementType (achievementType); 

		foreach (MyAchievement achievement in list.Values) {
			InitAchievementPrefab (achievement);
			openAchievements.Add (achievement);
		}

		StartCoroutine (AdjustAchievementsGrid ());
	}

	private void InitAchievementPrefab (MyAchievement myAchievement) {
		GameObject panel = NGUITools.AddChild (AchievementsGrid.gameObject, AchievementPrefab.gameObject);
		AchievementPrefab achievementPrefab = panel.GetComponent<AchievementPrefab> ();
		achievementPrefab.InitAchievement (myAchievement);
	}

	private IEnumerator AdjustAchievementsGrid () {
		yield return new WaitForEndOfFrame ();
		AchievementsGrid.Reposition ();
		AchievementsScrollView.UpdateScrollbars ();
		AchievementsScrollView.ResetPosition ();
	}
	
	public void ActionClose () {
		if (achievementPanelState == AchievementPanelState.OverviewOpen) {
			Camera.main.GetComponent<FreezeBackground> ().enabled = false;
			GUIController.Instance.CloseFullScreenPanel (gameObject, true, false, false, true);
		} else {
			// From the list page the overview is rebuilt first, so its counts reflect any rewards
			// claimed in the list, then the panel slides back.
			InitAchievementOverview ();
			StartCoroutine (StartPanelExchange ());
		}
	}

	private IEnumerator StartPanelExchange(){
		yield return new WaitForSeconds (0.1f);

		float targetPos = 0;

		// The state flips here: from OverviewOpen the target is -1000 and the state becomes
		// AchievementsOpen; from the list the target is 0.
		if (achievementPanelState == AchievementPanelState.OverviewOpen) {
			targetPos = -1000;
			achievementPanelState = AchievementPanelState.AchievementsOpen;
		} else {
			targetPos = 0;
			achievementPanelState = AchievementPanelState.OverviewOpen;
		}



		iTween.MoveTo (AchievementMovingPanel, iTween.Hash("x", targetPos, "islocal",true, "easetype", iTween.EaseType.easeOutBack, "time", timeForPanelMovingTween)); 

		yield return new WaitForSeconds (timeForPanelMovingTween);
		iTween.Stop (AchievementMovingPanel);

		yield return new WaitForEndOfFrame ();

		// After the tween is stopped, x is set exactly to targetPos, so the page ends aligned
		// wherever the stopped tween left it.
		Vector3 pos = AchievementMovingPanel.transform.localPosition;
		pos.x = targetPos;
		AchievementMovingPanel.transform.localPosition = pos;

		// Uses the already flipped state, so the page that just slid into view is the one reset.
		if (achievementPanelState == AchievementPanelState.AchievementsOpen) {
			AchievementsScrollView.ResetPosition ();
		} else {
			AchievementOverviewScrollView.ResetPosition ();
		}

	}

    private void ShowFingerAnimationForFirstAchievement(GameObject fingerTarget)
    {
        // Shows the finger on the tile when the controller asks for it, otherwise removes any
        // finger already showing.
        if (AchievementController.Instance.ShowFingerTutorialForFirstAchievement())
        {
            checkForFingerTutorial = false;
            FingerAnimationController.Instance.StartFingerAnimationAtGameObject(fingerTarget, false, false, false, false);
        } else
        {
            FingerAnimationController.Instance.RemoveFingerAnimation();
        }
    }
}
