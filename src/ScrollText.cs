/*
 * Makes a label's text crawl like a marquee by moving its first character to the end every quarter
 * second.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class ScrollText : MonoBehaviour
{
	private UILabel textlabel;

	private string text;

	private float timer;

	private void Awake()
	{
		textlabel = GetComponent<UILabel>();
	}

	private void Update()
	{
		timer += Time.deltaTime;
		if (timer > 0.25f)
		{
			text = textlabel.text;
			if (!string.IsNullOrEmpty(text))
			{
				textlabel.text = text.Substring(1, text.Length - 1) + text[0];
			}
			// Resetting to zero drops any leftover time, so slow frames stretch the interval.
			timer = 0f;
		}
	}
}
