/*
 * Runs the naming step of the first-run tutorial. Awake sets a default label, shows explanation
 * panel 11, builds the screenshot composing panel and subscribes to PhotoPoseGui.OnPanelClosed, so
 * closing that panel also closes this one.
 */
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;

public class FirstThreeMinutesNamePanel : MonoBehaviour
{
	public static FirstThreeMinutesNamePanel Instance;

	public UIInput FrognameInput;

	public UILabel NameLabel;

	private void Awake()
	{
		FrognameInput.label.text = "Froggy";
		NameLabel.text = string.Empty;
		FirstThreeMinutesGuiController.Instance.ShowTutorialExplanationPanel(11);
		FirstThreeMinutesController.Instance.CreateScreenshotComposingPanelForTutorial();
		PhotoPoseGui.OnPanelClosed += OnPanelClosed;
	}

	private void OnDestroy()
	{
		// Pairs with the subscription in Awake, so a destroyed panel is not called.
		PhotoPoseGui.OnPanelClosed -= OnPanelClosed;
	}

	private void OnPanelClosed()
	{
		ActionClose();
	}

	public void SetFrogName(string text)
	{
		FirstThreeMinutesGuiController.Instance.HideTutorialExplanationPanel();
		text = text.Trim();
		// Collapses runs of spaces, e.g. "  Mr   Frog " becomes "Mr Frog".
		text = Regex.Replace(text, " {2,}", " ");
		FrognameInput.value = text;
		// An empty name is not stored, so any earlier saved name stays.
		if (!string.IsNullOrEmpty(text))
		{
			PlayerPrefs.SetString("Frogname", text);
		}
		PhotoPoseGui.Instance.RefreshName(text);
	}

	public void SetFrogNameAndHideNamePanel(string text)
	{
		SetFrogName(text);
		NameLabel.text = text;
		PhotoPoseGui.Instance.ShowUIElements();
		StartCoroutine(PlayNameAndScreenshotAnimation());
	}

	private IEnumerator PlayNameAndScreenshotAnimation()
	{
		FirstThreeMinutesGuiController.Instance.HideTutorialExplanationPanel();
		GetComponent<TweenShopWindow>().MoveCenterOutOfScreenInTutorial();
		yield return new WaitForSeconds(0.5f);
	}

	public void ActionClose()
	{
		GUIController.Instance.CloseFirstThreeMinutesNamePanel(base.gameObject);
	}
}
