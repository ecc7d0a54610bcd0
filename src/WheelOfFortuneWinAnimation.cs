/*
 * Plays the wheel-of-fortune reward presentation in response to the static WheelOfFortune events
 * subscribed in Awake. Starting a spin caches the WheelOfFortune found by tag and pops a pulsing
 * label, and stopping hides it. A win index picks a sprite and, for coin fields, the coin amount.
 * The item scales in, labels and particles follow on timers, and after 3.3 s HideItem either flies
 * the coins along the curve points and credits the player or sends the item to the mood position.
 * HideWheel and ResetWheelParams use the cached wheel, so a spin-start event must come before a
 * win.
 */
using UnityEngine;
using System.Collections.Generic;

public class WheelOfFortuneWinAnimation : MonoBehaviour
{
	public List<int> FieldCoins;
	public Vector3 MoodPositionOffset = new Vector3(55, 55, 0);
	public Vector3 CoinCounterPositionOffset = new Vector3(30, 85, 0);
	
	private bool scaleToSmall;
	private float itemScaleTime;
	public GameObject Item;
	public GameObject FxStaticItem;
	
	private float itemScaleTimer = 0.5f;
	private int width;
	private int height;
	private Vector3 startPosition;
	private Vector3 middlePosition;
	private Vector3 endPosition;
	private Vector3 itemScaleMinimal = new Vector3(0.0000001f, 0.0000001f, 0.0000001f);
	private Vector3 itemScaleNormal = new Vector3(100, 100, 1);
	
	public GameObject LabelWinTitle;
	public GameObject LabelWinDescription;
	
	public GameObject LabelStartRotation;
	
	private Vector3 labelStartScale = new Vector3(0.0000001f, 0.0000001f, 0.0000001f);
	private Vector3 labelEndScale = new Vector3(48, 48, 1);
	private Vector3 labelEndScale2 = new Vector3(36, 36, 1);
	
	
	private bool coinWin;
	private int winnerCoins;
	
	private Vector3[] movePositions = new Vector3[3];
	public Transform MiddleCurvePosition1;
	public Transform MiddleCurvePosition2;
	public Transform EndPosition;
	
	private Player player;
	private WheelOfFortune wheelOfFortune;
	
	public string AudioWin;
	private SoundController soundController;
	
	private void Awake()
	{
		player = GameObject.FindGameObjectWithTag("PlayerController").GetComponent<Player>();
		soundController = GameObject.FindGameObjectWithTag("GameController").GetComponent<SoundController>();
		
		// Virtual screen size at 800 units high, in integer math. Example: 1920x1080 gives width
		// 1422 and height 1080*1422/1920 = 799, so height stays near 800.
		width = Screen.width * 800 / Screen.height;
		height = Screen.height * width / Screen.width;
		
		// Center of that area, taken at negative y. The item starts here and is reset here for
		// each win.
		middlePosition = new Vector3(width/2f, -height/2f, 0);
		
		Item.transform.localPosition = middlePosition;
		Item.transform.localScale = itemScaleMinimal;
		
		LabelWinTitle.SetActive(false);
		LabelWinTitle.transform.localScale = labelStartScale;
		LabelWinTitle.transform.localPosition = new Vector3(width/2f, -height/2f+100, 0);
		
		LabelWinDescription.SetActive(false);
		LabelWinDescription.transform.localScale = new Vector3(72, 72, 0);
		LabelWinDescription.transform.localPosition = new Vector3(width/2f+100, -height/2f-10, -3);
		
		LabelStartRotation.SetActive(false);
		LabelStartRotation.transform.localScale = labelStartScale;
		LabelStartRotation.transform.localPosition = new Vector3(width/2f, -70, 0);
		
		WheelOfFortune.OnStartWheelRotation += OnStartWheelRotation;
		WheelOfFortune.OnStopWheelRotation += OnStopWheelRotation;
		WheelOfFortune.OnStartWinAnimation += OnStartWinAnimation;
	}
	 
	
	/// <summary>
	/// After ScaleItemToSmall, shrinks the item toward the minimal scale for 0.4 s by lerping a
	/// deltaTime*4 fraction each frame, then stops. The scale approaches the minimum but need not
	/// reach it.
	/// </summary>
	private void Update()
	{
		if(scaleToSmall)
		{
			if(Time.time - itemScaleTime < 0.4f)
				Item.transform.localScale = Vector3.Lerp(Item.transform.localScale, itemScaleMinimal, Time.deltaTime * 4);
			else {
				scaleToSmall = false;
			}	
		}
	}
	
	public void OnStartWheelRotation()
	{
		wheelOfFortune = GameObject.FindGameObjectWithTag("WheelOfFortune").GetComponent<WheelOfFortune>();
		LabelStartRotation.SetActive(true);
		iTween.Stop(LabelStartRotation);
		// Pops the label to 48 in 0.2 s. The onComplete callback then starts a 0.5 s ping-pong
		// toward 36, which runs until the stop event hides the label.
		iTween.ScaleTo(LabelStartRotation, iTween.Hash( "scale", labelEndScale, "islocal", true, "easetype", iTween.EaseType.easeOutBack, "looptype", iTween.LoopType.none, "time", 0.2f, "onComplete", "StartLabelRotationScaleAnimation", "onCompleteTarget", this.gameObject));
	}
	
	private void StartLabelRotationScaleAnimation()
	{
		iTween.ScaleTo(LabelStartRotation, iTween.Hash( "scale", labelEndScale2, "islocal", true, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.pingPong, "time", 0.5f));
	}
	
	private void OnStopWheelRotation()
	{
		LabelStartRotation.SetActive(false);
	}
	
	public void OnStartWinAnimation(int index)
	{
  		ShowItem(index);
	}
	
	/// <summary>
	/// Index 5 is a random field: GetSpriteName draws another index and re-enters ShowItem with it.
	/// Otherwise the item is reset to the center at minimal scale. The sprite name is fetched
	/// before AnimateItem because that call sets coinWin and winnerCoins, which AnimateItem reads.
	/// </summary>
	private void ShowItem(int index)
	{
		if(index == 5)
		{
			GetSpriteName(index);
			return;
		}
		
		Item.SetActive(true);
		iTween.Stop(Item);
		Item.transform.localPosition = middlePosition;
		Item.transform.localScale = itemScaleMinimal;

		Item.GetComponent<UISprite>().spriteName = GetSpriteName(index);
		AnimateItem();
	}
	
	private void ActivateParticleEffect()
	{
		FxStaticItem.transform.localPosition = new Vector3(Item.transform.localPosition.x, Item.transform.localPosition.y, 3);
		FxStaticItem.SetActive(true);
	}
	
	/// <summary>
	/// Indices 0 to 2 are coin fields and need FieldCoins to have at least three entries. Indices 3
	/// and 4 are food wins. Any other index returns an empty name and leaves coinWin as the
	/// previous win set it.
	/// </summary>
	private string GetSpriteName(int index)
	{
		switch(index)
		{
			case 0:
				coinWin = true;
				winnerCoins = FieldCoins[0];
				return "coinpack.150c";
			case 1:
				coinWin = true;
				winnerCoins = FieldCoins[1];
				return "coinpack.1000c";
			case 2:
				coinWin = true;
				winnerCoins = FieldCoins[2];
				return "coinpack.1000c";
			case 3:
 				coinWin = false;
				return "food_01";
			case 4:
				coinWin = false;
				return "food_08";
			case 5:
				// Reseeds from the current millisecond (0 to 999). The integer Range excludes its
				// upper bound 4, so only fields 0 to 3 can result.
				Random.seed = System.DateTime.Now.Millisecond;
				int newIndex = Random.Range(0, 4);
				ShowItem(newIndex);
			
				return string.Empty;
			default:
		        return string.Empty;
		}
	}
	
	/// <summary>
	/// Timeline from the win: sound and a 0.5 s scale-in start at once, along with a 0.2 s title
	/// pop that then pulses. Particles appear at 0.5 s, the wheel hides at 1.5 s, and the item
	/// leaves at 3.3 s. The +amount label shows only for coin wins.
	/// </summary>
	private void AnimateItem()
	{
		soundController.PlayOneShot(AudioWin, SoundController.SoundLayer.Fx, 0, 1, 0, false);
		
		iTween.ScaleTo(Item, iTween.Hash( "scale", itemScaleNormal, "islocal", true, "easetype", iTween.EaseType.easeOutBack, "looptype", iTween.LoopType.none, "time", itemScaleTimer));
		
		LabelWinTitle.SetActive(true);
		iTween.ScaleTo(LabelWinTitle, iTween.Hash( "scale", labelEndScale, "islocal", true, "easetype", iTween.EaseType.easeOutBack, "looptype", iTween.LoopType.none, "time", 0.2f, "onComplete", "StartLabelScaleAnimation", "onCompleteTarget", this.gameObject));
		
		if(coinWin)
		{
			LabelWinDescription.SetActive(true);
			LabelWinDescription.GetComponent<UILabel>().text = "+" + winnerCoins;
		}
		
		
		Invoke("ActivateParticleEffect", 0.5f);
		Invoke("HideWheel", 1.5f);
		Invoke("HideItem", 3.3f);
	}
	
	private void StartLabelScaleAnimation()
	{
		iTween.ScaleTo(LabelWinTitle, iTween.Hash( "scale", labelEndScale2, "islocal", true, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.pingPong, "time", 0.5f));
	}
	
	/// <summary>
	/// Coin wins: CoinsToCoinCounterMovement moves the item through both curve points to
	/// EndPosition, and it starts shrinking at once. Coins are credited and the item hidden at 0.5
	/// s, and the wheel is reset at 1 s. Other wins move over 1 s to MoodPositionOffset measured up
	/// from -height, shrink from 0.6 s, and deactivate on arrival. Labels and particles hide in
	/// both cases.
	/// </summary>
	private void HideItem()
	{
		iTween.Stop(Item);
		
 		if(coinWin) // flies to coin counter
		{
			endPosition = new Vector3(CoinCounterPositionOffset.x, CoinCounterPositionOffset.y ,0);
			
			movePositions[0] = MiddleCurvePosition1.localPosition;
			movePositions[1] = MiddleCurvePosition2.localPosition;
			movePositions[2] = EndPosition.localPosition;
			
			CoinsToCoinCounterMovement item = new CoinsToCoinCounterMovement(winnerCoins);
			item.StartCoinToCoinCounterMovement(Item, Item.transform.localPosition, MiddleCurvePosition1.localPosition, MiddleCurvePosition2.localPosition, EndPosition.localPosition);
			
			ScaleItemToSmall();
			Invoke("IncreaseGlobalCoinCounter", 0.5f);
			Invoke("DeactivateItem", 0.5f);
			Invoke("ResetWheelParams", 1f);
		}
		else
		{
			Invoke("ScaleItemToSmall", 0.6f);
			Invoke("PunchMoodButton", 0.9f);
			
			endPosition = new Vector3(MoodPositionOffset.x, -height + MoodPositionOffset.y ,0);
			iTween.MoveTo(Item, iTween.Hash( "position", endPosition, "islocal", true, "easetype", iTween.EaseType.easeInBack, "looptype", iTween.LoopType.none, "time", 1f, "onComplete", "DeactivateItem", "onCompleteTarget", this.gameObject));
		}
		
		LabelWinTitle.SetActive(false);
		LabelWinDescription.SetActive(false);
		FxStaticItem.SetActive(false);
	}
	
	private void ScaleItemToSmall()
	{
		scaleToSmall = true;
		itemScaleTime = Time.time;
	}
	
	/// <summary>
	/// Credits winnerCoins with the WheelOfFortune autosave cause. The amount comes from the last
	/// coin field that was shown.
	/// </summary>
	private void IncreaseGlobalCoinCounter()
	{
		player.CoinsAdd(winnerCoins, Enums.AutoSaveCause.WheelOfFortune);
	}
	
	private void DeactivateItem()
	{
		Item.SetActive(false);
	}
	
	private void ResetWheelParams()
	{
		wheelOfFortune.ResetFrogAndCamera();
	}
	
	private void PunchMoodButton()
	{
	}
	
	private void HideWheel()
	{
		wheelOfFortune.HideWheel();
	}
}
