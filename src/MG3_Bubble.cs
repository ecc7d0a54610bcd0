/*
 * Keeps a bubble's state flags, direction, y step and yBegin/yEnd bounds as plain properties,
 * while Update and CheckBubble do nothing. Start clears the hit and active flags and gives the
 * child button the "mood_bad" sprite in every state.
 */
using UnityEngine;

public class MG3_Bubble : MonoBehaviour
{
    public float yBegin;
    public float yEnd;

	private bool bubbleActive;
	private bool bubbleMissed;
	private bool hitByPlayer;
	private int direction;
	private float yStep;
	
	UIImageButton uiSprite;
	
	// Use this for initialization
	void Start ()
	{
		HitByPlayer = false;
		BubbleActive = false;
		// Needs a UIImageButton on this object or a child, since the lines below use it without a
		// check.
		uiSprite = GetComponentInChildren<UIImageButton>();
		
        uiSprite.hoverSprite = "mood_bad";
        uiSprite.normalSprite = "mood_bad";
        uiSprite.pressedSprite = "mood_bad";
        uiSprite.target.spriteName = "mood_bad";
	}
	
	// Update is called once per frame
	void Update ()
	{			
	}
	
	
	public void CheckBubble(int dir)
	{
	}
	
	
	public bool HitByPlayer
	{
		get { return hitByPlayer; }
		set { hitByPlayer = value; }
	}
	
	public bool BubbleActive
	{
		get { return bubbleActive; }
		set { bubbleActive = value; }
	}
	
	public bool BubbleMissed
	{
		get { return bubbleMissed; }
		set { bubbleMissed = value; }
	}
	
	public int Direction
	{
		get { return direction; }
		set { direction = value; }
	}
	
	public float YStep
	{
		get { return yStep; }
		set { yStep = value; }
	}
	
	
}
