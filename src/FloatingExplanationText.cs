/*
 * Types the label's text out one character every 0.04 s each time the object is enabled. The
 * background height and label position are chosen first from the line count. A click on a
 * TutorialExplanationPanel cuts the typing short and shows the whole text.
 */
using System.Collections;
using UnityEngine;

public class FloatingExplanationText : MonoBehaviour
{
	public UILabel FingerLabel;
	public UISprite ExplanationBackgroundSprite;
	
	private UILabel explanationLabel;
	private string text;

	private void OnEnable()
	{
		StartCoroutine("AnimateText");
		TutorialExplanationPanel.OnExplanationPanelClick += ShowFullTextInstantly;
	}

	/// <summary>
	/// Hides everything and clears the cached text, then reads the text and height only after 0.2
	/// s.
	/// </summary>
	private IEnumerator AnimateText()
	{
		explanationLabel = this.GetComponent<UILabel>();
		this.text = null;
		explanationLabel.alpha = 0;
		ExplanationBackgroundSprite.alpha = 0;
		if(this.FingerLabel)
		{
			FingerLabel.alpha = 0;
		}
		
		yield return new WaitForSeconds(0.2f);
		
		this.text = this.explanationLabel.text;
		int height = explanationLabel.height;
		Vector3 pos = this.transform.localPosition;
		// Line count comes from height against fontSize + 5. With font 20, heights up to 25, 50
		// and 75 count as one, two and three lines; anything taller uses the four-line sizes.
		if(height <= explanationLabel.fontSize + 5)
		{
			pos.y = 53;
			ExplanationBackgroundSprite.height = 47;
		}
		else if(height <= (explanationLabel.fontSize + 5) * 2)
		{
			pos.y = 59;
			ExplanationBackgroundSprite.height = 68;
		}
		else if(height <= (explanationLabel.fontSize + 5) * 3)
		{
			pos.y = 71;
			ExplanationBackgroundSprite.height = 93;
		}
		else
		{
			ExplanationBackgroundSprite.height = 110;
			pos.y = 82;	
		}
		this.transform.localPosition = pos;
		
		explanationLabel.text = string.Empty;
		explanationLabel.alpha = 1;
		ExplanationBackgroundSprite.alpha = 1;

		// Each character waits 0.04 s, so a 40-character text takes 1.6 s.
		for(int i = 0; i < this.text.Length; i++)
		{
			explanationLabel.text += this.text[i];
			yield return new WaitForSeconds(0.04f);
		}
		
		ShowFingerLabel();
	}
	
	private void ShowFullTextInstantly()
	{
		// Returns early if a click comes before AnimateText has cached the label and its text.
		if(!explanationLabel || this.text == null)
		{
			return;
		}
		
		// Stopping by name works because the coroutine was started by the same name string.
		StopCoroutine("AnimateText");
		explanationLabel.text = this.text;
		ShowFingerLabel();
	}
	
	private void ShowFingerLabel()
	{
		// The finger hint label appears only at checkpoint 0.
		if(this.FingerLabel && FirstThreeMinutesController.Instance.CurrentCheckPoint == 0)
		{
			FingerLabel.alpha = 1;
		}
	}
}
