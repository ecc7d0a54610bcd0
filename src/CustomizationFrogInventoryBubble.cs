/*
 * Animates one frog customization bubble: a button joined by a line to a body point chosen by its
 * category. On enable the button starts tiny at that point, grows and moves out to its authored
 * position. After that, each FixedUpdate re-projects the point so the line follows the frog.
 * PlayScaleToInvisibleAnimation reverses the motion and then either deactivates the bubble or only
 * hides it. While enabled, the bubble swaps its background sprite on bubble clicks, applies
 * tutorial dimming, and briefly shows a weather indicator during an illness challenge.
 */
using System.Collections;
using UnityEngine;

public class CustomizationFrogInventoryBubble : MonoBehaviour 
{
	public GameObject Button;
	public GameObject Target;
	
	public UISprite Background;
	public ItemCategory Category;
	public ItemCategory EventCategory;
	public UISprite WeatherProtectionIndicator;
	
	private Vector3 buttonTargetPosition;
	
	private GameObject target;
	private Vector3 targetPosition;
	
	private LineRenderer lineRenderer;
	private TweenBubbles tween;

	private bool updatePosition;

	private string normalSprite = "bgBubble01";
	private string selectedSprite = "bgBubble02";
	
	private Color halfTransparency = new Color(1,1,1,0.5f);
	private Color fullTransparency = new Color(1,1,1,0);
	private Vector3 invisibleScale = Vector3.one * 0.0005f;
	private Vector3 normalScale = Vector3.one;
	
	private float timeForTweening = 0.4f;
	
	private bool firstStart = true;

	/// <summary>
	/// this is only done the first time this class is started
	/// </summary>
	private void Awake()
	{
		if (this.firstStart)
		{
			// The button's authored local position is cached once as the spot it grows out to;
			// OnEnable moves the button away, so reading the position there would lose it.
			this.buttonTargetPosition = this.Button.transform.localPosition;
			this.lineRenderer = this.GetComponent<LineRenderer>();
			// get the bubble tween
			this.tween = this.Button.GetComponent<TweenBubbles>();
			
			this.firstStart = false;
		}
	}
	
	private void OnEnable()
	{
		// scale the button down
		this.Button.transform.localScale = this.invisibleScale;
		
		// GetTarget must run before GetTargetPosition, which reads the target field; Category must
		// be one of the ten categories GetTarget handles, or the target is null.
		this.target = this.GetTarget();
		
		this.targetPosition = this.GetTargetPosition();
		
		// set the bubble with the line at the target
		this.Button.transform.localPosition = new Vector3(this.targetPosition.x, this.targetPosition.y, -2);
		this.Target.transform.localPosition = new Vector3(this.targetPosition.x, this.targetPosition.y, -1);
		
		this.lineRenderer.enabled = true;
		this.lineRenderer.SetPosition(0, this.targetPosition);
		this.lineRenderer.SetPosition(1, new Vector3(targetPosition.x, targetPosition.y, 2));
		
		// Full alpha and an enabled collider are restored first, and SetParamsForTutorial may then
		// dim the bubble again, so a bubble dimmed earlier comes back fully visible outside the
		// tutorial.
		MenuAnimationHandler.Instance.SetAlphaForBottomButton(this.gameObject, 1.0f);
		this.GetComponentInChildren<BoxCollider>().enabled = true;
		
		this.lineRenderer.SetColors(Color.white, Color.white);
		
		this.SetParamsForTutorial();
		
		this.updatePosition = true;

		this.StartCoroutine(this.PlayScaleToNormalAnimation());
		
		// bubbles interaction
		CustomizationGuiController.ClickOnCustomizationBubble += this.SetBubblesValuesForNewCategory;
		
		// in the special case of this category show the weather protection sprite
		// only during challenges
		if (this.WeatherProtectionIndicator != null)
		{
			if (IllnessController.Instance.ActualIllnessChallenge == IllnessController.IllnessChallenge.IsNotActive)
			{
				this.WeatherProtectionIndicator.gameObject.SetActive(false);
			}
			else
			{
				this.WeatherProtectionIndicator.gameObject.SetActive(true);
				// Stopping the tween and the named coroutine before restarting makes a re-enable
				// replay the indicator from its shrunken scale; StopCoroutine with a string only
				// stops coroutines started with that string.
				iTween.Stop(this.WeatherProtectionIndicator.gameObject);
				this.WeatherProtectionIndicator.transform.localScale = Vector3.one * 0.0001f;
				this.StopCoroutine("ShowWeatherProtection");
				this.StartCoroutine("ShowWeatherProtection");
			}
		}
	}

	private IEnumerator ShowWeatherProtection()
	{
		// Timeline from the start: at 1 s the indicator pops to full scale and punches for 1 s, at
		// 3 s it shrinks over 0.75 s to end at 3.75 s, and at 4 s it is deactivated.
		yield return new WaitForSeconds(1.0f);
		
		this.WeatherProtectionIndicator.transform.localScale = Vector3.one;
		iTween.PunchScale(this.WeatherProtectionIndicator.gameObject, iTween.Hash("amount", new Vector3(1.0f, 0.5f, 0.0f), "time", 1.0f));
		
		iTween.ScaleTo(this.WeatherProtectionIndicator.gameObject, iTween.Hash("delay", 2f, "scale", Vector3.one * 0.0001f, "easetype", iTween.EaseType.easeOutQuint, "time", 0.75f));
		
		yield return new WaitForSeconds(3.0f);
		
		// deactivate indicator
		this.WeatherProtectionIndicator.gameObject.SetActive(false);
	}
	
	private void OnDisable()
	{
		this.updatePosition = false;
		CustomizationGuiController.ClickOnCustomizationBubble -= this.SetBubblesValuesForNewCategory;
	}
	
	private void FixedUpdate()
	{
		if (this.updatePosition)
		{
			this.SetTargetPositionAndLineRenderer();
		}
	}
	
	/// <summary>
	/// Shows the frog customization bubbles after feedback panel.
	/// </summary>
	public void ShowFrogCustomizationBubblesAfterFeedbackPanel()
	{
		this.StartCoroutine(this.PlayScaleToNormalAnimation(0.3f));
	}
	
	/// <summary>
	/// After the delay (0.1 by default, 0.3 after the feedback panel), the button scales and moves
	/// over 0.4. Once that time passes, tweens are stopped and the final scale and position are set
	/// exactly, before the idle bubble tween starts.
	/// </summary>
	private IEnumerator PlayScaleToNormalAnimation(float delay = 0.1f)
	{
		yield return new WaitForSeconds(delay);
		
		this.Target.transform.localScale = this.normalScale;
		this.lineRenderer.SetColors(Color.white, Color.white);

		iTween.ScaleTo(this.Button, iTween.Hash("scale", this.normalScale, "isLocal", true, "easetype", iTween.EaseType.easeOutBack, "looptype", iTween.LoopType.none, "time", this.timeForTweening));
		iTween.MoveTo(this.Button, iTween.Hash("position", this.buttonTargetPosition, "isLocal", true, "easetype", iTween.EaseType.easeOutBack, "looptype", iTween.LoopType.none, "time", this.timeForTweening));
		
		yield return new WaitForSeconds(this.timeForTweening);
		
		// prevent overlapping
		iTween.Stop(this.gameObject);
		this.Button.transform.localScale = this.normalScale;
		this.Button.transform.localPosition = this.buttonTargetPosition;
		
		// start bubble tweening
		this.tween.StartBubbleTween();
	}

	/// <summary>
	/// Plays the scale to invisible animation.
	/// </summary>
	/// <returns>
	/// The scale to invisible animation.
	/// </returns>
	/// <param name='deactivateGameObject'>
	/// Normally the gameobject is deactivated if the bubbles are scaled down.
	/// </param>
	public IEnumerator PlayScaleToInvisibleAnimation(bool deactivateGameObject = true)
	{
		// stop bubble tween
		this.tween.StopBubbleTween();
		
		// With true, the shrink and the move back to the body point take 0.4; with false they take
		// 0.2, but both paths wait the full 0.4 before finishing.
		if (deactivateGameObject)
		{
			iTween.ScaleTo(this.Button, iTween.Hash("scale", this.invisibleScale, "isLocal", true, "easetype", iTween.EaseType.easeInBack, "looptype", iTween.LoopType.none, "time", this.timeForTweening));
			iTween.MoveTo(this.Button, iTween.Hash("position", this.targetPosition, "isLocal", true, "easetype", iTween.EaseType.easeInBack, "looptype", iTween.LoopType.none, "time", this.timeForTweening));
		}
		else
		{
			iTween.ScaleTo(this.Button, iTween.Hash("scale", this.invisibleScale, "isLocal", true, "easetype", iTween.EaseType.easeInBack, "looptype", iTween.LoopType.none, "time", this.timeForTweening / 2));
			iTween.MoveTo(this.Button, iTween.Hash("position", this.targetPosition, "isLocal", true, "easetype", iTween.EaseType.easeInBack, "looptype", iTween.LoopType.none, "time", this.timeForTweening / 2));	
		}
		
		yield return new WaitForSeconds(this.timeForTweening);
		
		iTween.Stop(this.gameObject);
		
		// True deactivates the bubble. False keeps it active but snaps the button invisible at the
		// body point, fades the line to alpha 0 and shrinks Target, so FixedUpdate keeps tracking
		// a hidden bubble.
		if (deactivateGameObject)
		{
			this.ScaleBubbleToInvisibleAndDeactivateGameObject();
		}
		else
		{
			iTween.Stop(this.Button);
			
			this.Button.transform.localScale = this.invisibleScale;
			this.Button.transform.localPosition = this.targetPosition;
			
			this.lineRenderer.SetColors(this.fullTransparency, this.fullTransparency);
			
			this.Target.transform.localScale = this.invisibleScale;
		}
	}
	
	public void ScaleBubbleToInvisibleAndDeactivateGameObject()
	{
		this.Button.transform.localScale = this.invisibleScale;
		this.Button.transform.localPosition = this.targetPosition;
		
		// Deactivation runs OnDisable, which stops tracking and unsubscribes from bubble clicks,
		// before the frog is shown again through MainMenuController.
		this.gameObject.SetActive(false);
		
		MainMenuController.Instance.ShowFrogAfterInventory(false, 10.0f);
	}
	
	private void SetTargetPositionAndLineRenderer()
	{
		this.targetPosition = this.GetTargetPosition();
		
		// also set transform position for the right positioning of the button
		// background
		this.targetPosition.z = 1;
		this.Target.transform.localPosition = this.targetPosition;
		this.targetPosition.z = 15;
		
		// line renderer
		this.lineRenderer.SetPosition(0, this.targetPosition);
		this.lineRenderer.SetPosition(1, new Vector3(this.Button.transform.localPosition.x, this.Button.transform.localPosition.y, 15));
	}
	
	private GameObject GetTarget()
	{
		switch (this.Category)
		{
			case ItemCategory.CustomizeSuits:
			case ItemCategory.EventSuit:
				return GameObject.FindGameObjectWithTag("SlotHip");
			case ItemCategory.CustomizeColor:
			case ItemCategory.EventBodyColor:
				return GameObject.Find("lower_mouth_right_bone");
			case ItemCategory.CustomizeEyeColor:
			case ItemCategory.EventEyeColor:
				return GameObject.Find("eyebrow_down_right_04");
			case ItemCategory.Hat:
			case ItemCategory.EventHat:
				return GameObject.Find("eyebrow_up_left_02");
			case ItemCategory.Glasses:
			case ItemCategory.EventGlasses:
				return GameObject.Find("eyebrow_down_left_01");
		}
		return null;
	}
	
	/// <summary>
	/// This also overwrites the targetPosition field. Viewport x 0.6 with factor 1 and width 1000
	/// gives 600.
	/// </summary>
	private Vector3 GetTargetPosition()
	{
		// calculate the position of the inventory to the position of the frog
		this.targetPosition = Camera.main.WorldToViewportPoint(target.transform.position);
		// convert to pixel
		this.targetPosition.x *= UIHelper.Instance.GetWidthOffsetFactor() * Screen.width;
		this.targetPosition.y *= UIHelper.Instance.GetHeightOffsetFactor() * Screen.height;
	
		// switch to different positions (e.g. if the target is hidden by the frog)
		switch (this.Category)
		{
			case ItemCategory.CustomizeSuits:
			case ItemCategory.CustomizeColor:
			case ItemCategory.CustomizeEyeColor:
			case ItemCategory.EventSuit:
			case ItemCategory.EventBodyColor:
			case ItemCategory.EventEyeColor:
				break;
			case ItemCategory.Hat:
			case ItemCategory.Glasses:
			case ItemCategory.EventHat:
			case ItemCategory.EventGlasses:
				// Hat and glasses bubbles shift left by one full scaled width, so the 600 from the
				// example above becomes -400.
				this.targetPosition.x -= UIHelper.Instance.GetWidthOffsetFactor() * Screen.width;
				break;
		}
		
		return this.targetPosition;
	}
	
	private void SetParamsForTutorial()
	{
		if (FirstThreeMinutesController.Instance.IsInTutorial())
		{
			// Checkpoint 1 leaves only hat bubbles usable and checkpoint 8 only suit bubbles; all
			// others get half alpha, no collider and a half transparent line. Other checkpoints
			// change nothing.
			switch (FirstThreeMinutesController.Instance.CurrentCheckPoint)
			{
				// set bubbles transparent and disable them except of the hat bubbles
				case 1:
					if (this.Category != ItemCategory.Hat && this.Category != ItemCategory.EventHat)
					{
						MenuAnimationHandler.Instance.SetAlphaForBottomButton(this.gameObject, 0.5f);
						this.GetComponentInChildren<BoxCollider>().enabled = false;
						
						this.lineRenderer.SetColors(this.halfTransparency, this.halfTransparency);
					}
					break;
				// set all bubbles transparent and disable them except of the cloths bubbles
				case 8:
					if (this.Category != ItemCategory.CustomizeSuits && this.Category != ItemCategory.EventSuit)
					{
						MenuAnimationHandler.Instance.SetAlphaForBottomButton(this.gameObject, 0.5f);
						this.GetComponentInChildren<BoxCollider>().enabled = false;
						
						this.lineRenderer.SetColors(this.halfTransparency, this.halfTransparency);
					}
					break;
			}
		}
	}
	
	/// <summary>
	/// Sets the bubbles values for new category.
	/// </summary>
	/// <param name='itemCategory'>
	/// Item category new.
	/// </param>
	private void SetBubblesValuesForNewCategory(ItemCategory itemCategory)
	{
		// A click on either this bubble's normal or event category selects it, and every other
		// enabled bubble reverts to the normal sprite, so the highlight moves with each click.
		if (itemCategory == this.Category || itemCategory == this.EventCategory)
		{
			// mark the actual item category
			this.Background.spriteName = this.selectedSprite;
		}
		else
		{
			this.Background.spriteName = this.normalSprite;
		}
	}
}
