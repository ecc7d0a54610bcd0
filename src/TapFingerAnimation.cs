/*
 * Plays a looping tapping-finger hint on an NGUI sprite. Sprite names starting with mPrefix are
 * taken from the atlas and sorted, and frames 0 and 1 alternate as finger up and down. Update
 * steps a countdown once per TimeBetweenTaps, hides the sprite at the end, then waits LoopCycle
 * before starting over. Timing uses wall-clock DateTime, so time scale does not affect it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class TapFingerAnimation : MonoBehaviour
{
	private enum TapState
	{
		Wait = 0,
		Tap = 1
	}

	public string mPrefix = "iconPointer0";

	private UISprite mSprite;

	public string AudioClipPath;

	public GameObject FingerTapFx;

	private List<string> mSpriteNames = new List<string>();

	public float LoopCycle = 2f;

	public float TimeBetweenTaps = 0.25f;

	private TapState nextTapState = TapState.Tap;

	private DateTime startTime;

	private int tapCounter = 7;

	private void OnEnable()
	{
		startTime = System.DateTime.Now;
	}

	private void Start()
	{
		RebuildSpriteList();
		startTime = System.DateTime.Now;
		mSprite.spriteName = mSpriteNames[0];
		mSprite.MakePixelPerfect();
	}

	/// <summary>
	/// An empty prefix takes every atlas sprite. The animation indexes entries 0 and 1, so at least
	/// two matches are needed.
	/// </summary>
	private void RebuildSpriteList()
	{
		if (mSprite == null)
		{
			mSprite = GetComponent<UISprite>();
		}
		mSpriteNames.Clear();
		if (mSprite != null && mSprite.atlas != null)
		{
			List<UISpriteData> sprites = mSprite.atlas.spriteList;
			int i = 0;
			for (int imax = sprites.Count; i < imax; i++)
			{
				UISpriteData sprite = sprites[i];
				if (string.IsNullOrEmpty(mPrefix) || sprite.name.StartsWith(mPrefix))
				{
					mSpriteNames.Add(sprite.name);
				}
			}
			mSpriteNames.Sort();
		}
	}

	/// <summary>
	/// With the defaults, the eight Tap steps each take over 0.25 s, about 2 s visible, then over 2
	/// s hidden.
	/// </summary>
	private void Update()
	{
		switch (nextTapState)
		{
		case TapState.Wait:
			if (System.DateTime.Now.Subtract(startTime).TotalSeconds > (double)LoopCycle)
			{
				mSprite.spriteName = mSpriteNames[0];
				tapCounter = 7;
				nextTapState = TapState.Tap;
				startTime = System.DateTime.Now;
			}
			break;
		case TapState.Tap:
			if (System.DateTime.Now.Subtract(startTime).TotalSeconds > (double)TimeBetweenTaps)
			{
				// Counts 7 down to 0. Step 7 shows the sprite and schedules the effect, steps 6, 4
				// and 2 show frame 1, and step 0 hides it. The decrement leaves -1 until Wait
				// restores 7.
				switch (tapCounter)
				{
				case 0:
					mSprite.spriteName = mSpriteNames[0];
					mSprite.enabled = false;
					nextTapState = TapState.Wait;
					break;
				case 1:
					mSprite.spriteName = mSpriteNames[0];
					nextTapState = TapState.Tap;
					break;
				case 2:
					mSprite.spriteName = mSpriteNames[1];
					nextTapState = TapState.Tap;
					break;
				case 3:
					mSprite.spriteName = mSpriteNames[0];
					nextTapState = TapState.Tap;
					break;
				case 4:
					mSprite.spriteName = mSpriteNames[1];
					nextTapState = TapState.Tap;
					break;
				case 5:
					mSprite.spriteName = mSpriteNames[0];
					nextTapState = TapState.Tap;
					break;
				case 6:
					mSprite.spriteName = mSpriteNames[1];
					nextTapState = TapState.Tap;
					break;
				case 7:
					mSprite.enabled = true;
					mSprite.spriteName = mSpriteNames[0];
					nextTapState = TapState.Tap;
					Invoke("ShowFingerFx", 0.3f);
					break;
				}
				startTime = System.DateTime.Now;
				tapCounter--;
			}
			break;
		}
	}

	private void ShowFingerFx()
	{
		// Spawns the effect as a child, offset up and left toward the fingertip.
		GameObject fingerFX = NGUITools.AddChild(base.gameObject, FingerTapFx);
		fingerFX.transform.localPosition = new Vector3(-30f, 30f, 0f);
	}
}
