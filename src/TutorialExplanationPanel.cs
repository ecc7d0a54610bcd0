/*
 * Fills the label with the localized text for a step, such as key "TutorialExplanation.3",
 * replacing <Frogname> with the stored name (default "Froggy"). Clicks are raised as a static
 * event that FloatingExplanationText listens to.
 */
using System;
using UnityEngine;

public class TutorialExplanationPanel : MonoBehaviour 
{
	public static event OnExplanationPanelClickHandler OnExplanationPanelClick;
	
	public UISprite ExplanationBackgroundSprite;
	public UILabel ExplanationLabel;
	
	public void InitExplanationPanel(int explanationStep)
	{
		var explanationText = Localization.Get("TutorialExplanation."+ explanationStep);
		explanationText = explanationText.Replace("<Frogname>",PlayerPrefs.GetString("Frogname","Froggy"));
		
		this.ExplanationLabel.text = explanationText;
	}
	
	public void ActionShowCompleteText()
	{
		OnExplanationPanelClick();
	}
	
	public delegate void OnExplanationPanelClickHandler();
}
