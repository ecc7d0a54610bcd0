/*
 * Shows a screen-space energy bubble that follows the frog's head and displays vitality as a
 * percentage label and a fill sprite. Awake registers the singleton and subscribes to
 * NeedController's energy-recover event and the timebreaker event. ShowEnergyBubble and
 * InitEnergyBubble enable the panel, pick a head offset and call SetEnergyInPercent, which tweens
 * the fill through iTween into SetFillAmount(float). While energyBubbleIsActive is set,
 * FixedUpdate moves the bubble to the frog every physics step. clampedValue carries the last
 * tweened value into the next tween, and HideEnergyBubble clears the active and pre-timebreaker
 * flags together.
 */
using System.Collections;

using UnityEngine;

public class EnergyBubble : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so the instance that woke last is the one other code reaches.
	/// </summary>
	public static EnergyBubble Instance;

	public GameObject EnergyPanel;
	public Collider EnergyPanelCollider;
	public GameObject EnergySkipButton;
	public UISprite EnergyBackground;
	public UILabel EnergyLabel;
	public UISprite EnergyFillSprite;

	private UIPanel panel;
	private float animateToFullTimer = 2f;
	public string AudioClipPathAppearBubble;
	public string AudioClipPathHideBubble;
	public string AudioClipPathFillEnergy;
	private bool bubbleAnimationBeforeTimeBreakerStart;
	private bool energyBubbleIsActive;
	private bool animateToFull;
	private float animateToFullTime;
	/// <summary>
	/// Last value reported by the fill tween, used as the start of the next tween so the fill
	/// continues from what is shown; reset to 1 when a timebreaker ends.
	/// </summary>
	private float clampedValue = 1f;
	/// <summary>
	/// Vitality capped at 1; it drives the label, the tween target and the skip button state.
	/// </summary>
	private float updateEnergyPercent;
	
	private Vector3 bubblePosition;
	/// <summary>
	/// World-space offset added to the head position before projection: 1.1 or 1.3 up depending on
	/// the hat, and always 1.1 in the recover animation.
	/// </summary>
	private Vector3 bubblePositionOffset;

	#region unity methods

	private void Awake()
	{
		Instance = this;
		panel = GetComponent<UIPanel>();
		NeedController.OnRecoverEnergy += InitRecoverAnimation;
		TimebreakerController.OnTimebreakerTriggered += OnTimebreakerTriggered;
	}

	private void FixedUpdate()
	{
		// HideEnergyBubble clears this flag, so a hidden bubble stops following the frog.
		if (energyBubbleIsActive)
		{
			SetEnergyBubblePosition();
		}
	}

	#endregion

	#region public methods
	
	public void ActionGoToTimebreakerPanel()
	{
		// The click is ignored during the tutorial, while another panel is open, or while the fill
		// animation runs; otherwise the bubble hides before the skip panel opens.
		if (FirstThreeMinutesController.Instance.IsInTutorial())
		{
			return;	
		}
		if (GUIController.Instance.IsAnyPanelOpen())
		{
			return;	
		}
		if (animateToFull)
		{
			return;	
		}
		HideEnergyBubble();
		GUIController.Instance.OpenTimebreakerVideoSkipPanel();
	}
	
	private void InitEnergyBubble()
	{
		panel.enabled = true;
		EnergyPanel.SetActive(true);
		// With hat ID 12000 the bubble sits 0.2 units lower than with any other hat.
		if (ItemController.Instance.GetCurrentCustomizedHat().ID == 12000)
		{
			bubblePositionOffset = new Vector3(0.3f, 1.1f, 0);
		} else {
			bubblePositionOffset = new Vector3(0.3f, 1.3f, 0);
		}
		
		SetEnergyInPercent();

		energyBubbleIsActive = true;
	}

	public void SetEnergyInPercent()
	{
		float vitalityPercentage = NeedController.Instance.GetVitalityPercentage ();
		// Example: vitality 0.456 gives the label "46%", and 1.3 is capped to "100%".
		if (vitalityPercentage > 1f) {
			vitalityPercentage = 1f;
		}
		updateEnergyPercent = vitalityPercentage;
		EnergyLabel.text = Mathf.RoundToInt(updateEnergyPercent * 100f) + "%";
		SetColliderAndAlphaDependingOnPercent();
		float time = Helpers.FXLinear(updateEnergyPercent, 0f, 1f, 1.5f, 0.5f, false);
		// Stopping first keeps an older tween on the same object from writing over the new one;
		// the new tween starts from clampedValue and reports each step to SetFillAmount on this
		// object.
		iTween.Stop(EnergyFillSprite.gameObject);
		iTween.ValueTo(EnergyFillSprite.gameObject, iTween.Hash("from", clampedValue, "to", updateEnergyPercent, "time", time, "onupdate", "SetFillAmount","onupdatetarget", gameObject));
	}

	/// <summary>
	/// Locks the skip button as disabled and half transparent; the flag makes
	/// SetColliderAndAlphaDependingOnPercent keep it that way until HideEnergyBubble clears it.
	/// </summary>
	public void SetBubbleBeforeTimebreakerStart()
	{
		bubbleAnimationBeforeTimeBreakerStart = true;
		EnergyPanelCollider.enabled = false;
		EnergySkipButton.GetComponent<UIWidget>().alpha = 0.5f;
	}

	/// <summary>
	/// The button is clickable only at 50% or less: 0.5 exactly enables it because the check is
	/// strictly greater, while 0.51 or a running fill animation disables it.
	/// </summary>
	private void SetColliderAndAlphaDependingOnPercent()
	{
		if (bubbleAnimationBeforeTimeBreakerStart)
		{
			return;	
		}
		if (animateToFull)
		{
			EnergyPanelCollider.enabled = false;
			EnergySkipButton.GetComponent<UIWidget>().alpha = 0.5f;
		} else if (updateEnergyPercent > 0.5f)
		{
			EnergyPanelCollider.enabled = false;
			EnergySkipButton.GetComponent<UIWidget>().alpha = 0.5f;
		} else {
			EnergyPanelCollider.enabled = true;
			EnergySkipButton.GetComponent<UIWidget>().alpha = 1f;
		}
	}
	
	#region recover Vitality Animation

	private void InitRecoverAnimation(float currentFillAmount, float targetFillAmount)
	{
		// Handler for NeedController.OnRecoverEnergy; the coroutine keeps the event caller from
		// waiting on the animation.
		StartCoroutine(PlayRecoverAnimation(currentFillAmount, targetFillAmount));
	}

	/// <summary>
	/// Timeline of about 2.5 s: wait 0.5 s, show the bubble at the current fill, tween toward the
	/// target for 1.5 s, snap to the target, wait 0.5 s, hide.
	/// </summary>
	private IEnumerator PlayRecoverAnimation(float currentFillAmount, float targetFillAmount)
	{
		yield return new WaitForSeconds(0.5f);
		panel.enabled = true;
		EnergyPanel.SetActive(true);
		bubblePositionOffset = new Vector3(0.3f, 1.1f, 0);
		//set start fill amount
		EnergyFillSprite.fillAmount = currentFillAmount;
		//set text to current percentage
		EnergyLabel.text = Mathf.RoundToInt(currentFillAmount * 100f) + "%";
		energyBubbleIsActive = true;
		// Below 0.5 the target is added to the current fill, which was just set above: current 0.3
		// and target 0.2 end at 0.5.
		if (targetFillAmount < 0.5f)
		{
			targetFillAmount += EnergyFillSprite.fillAmount;
		}
		SoundController.Instance.PlayOneShot(AudioClipPathFillEnergy, SoundController.SoundLayer.Fx, 0f, 1f, 0f, false);
		iTween.ValueTo(EnergyFillSprite.gameObject, iTween.Hash("from", currentFillAmount, "to", targetFillAmount, "time", 1.5f, "onupdate", "SetFillAmount","onupdatetarget", gameObject));
		yield return new WaitForSeconds(1.5f);

		//stop adding vitality when the bubble is filled
		iTween.Stop(EnergyFillSprite.gameObject);
		// Snaps to the exact target because the tween is stopped at the 1.5 s mark.
		EnergyFillSprite.fillAmount = targetFillAmount;
		// During the tween the label shows the rounded value, so a target of 0.96 would read
		// "96%"; anything above 0.95 is forced to "100%".
		if (targetFillAmount > 0.95f)
		{
			EnergyLabel.text = "100%";
		}
		
		//wait for some time before hiding the bubble
		yield return new WaitForSeconds(0.5f);
		HideEnergyBubble();
	}
	
	/// <summary>
	/// iTween calls this by name as the onupdate callback with the tweened float, so the method
	/// name must match that string. The label shows the raw value, while the sprite fill is passed
	/// through FXLinear with the 0.07 to 0.93 range.
	/// </summary>
	private void SetFillAmount(float value)
	{
		clampedValue = value;
		EnergyFillSprite.fillAmount = Helpers.FXLinear(value, 0f, 1f, 0.07f, 0.93f, false);
		EnergyLabel.text = Mathf.RoundToInt(value * 100f) + "%";
	}
	
	private void SetFillAmount()
	{		
		float amount;
		if (updateEnergyPercent <= 0f )
		{
			amount = 0f;
		} else if (updateEnergyPercent >= 1f) {
			amount = 1f;
		} else {
			amount = Helpers.FXLinear(updateEnergyPercent, 0f, 1f, 0.07f, 0.93f, false);
		}
		EnergyFillSprite.fillAmount = Mathf.Lerp(EnergyFillSprite.fillAmount, amount, Time.deltaTime);
	}
	
	/// <summary>
	/// The feedback bubble is hidden first, so the two bubbles don't overlap, and the bubble is
	/// placed at once rather than on the next FixedUpdate. A bubble opened from start with vitality
	/// under 0.74 hides itself after 4 s through Invoke by method name.
	/// </summary>
	public void ShowEnergyBubble(bool fromStart)
	{
		BubbleFeedbackAnimationController.Instance.HideBubble();
		panel.enabled = true;
		InitEnergyBubble();
		SetEnergyBubblePosition();
		SoundController.Instance.PlayOneShot(AudioClipPathAppearBubble, SoundController.SoundLayer.Fx, 0f, 1f, 0f, false);

		float value = NeedController.Instance.GetVitalityPercentage();
		if (fromStart && value < 0.74f)
		{
			Invoke("HideEnergyBubble", 4f);
		}
	}

	/// <summary>
	/// animateToFull blocks ActionGoToTimebreakerPanel and makes the next button state update
	/// disable the skip button.
	/// </summary>
	public void StartEnergyBubbleFillAnimation()
	{
		animateToFullTime = Time.time;
		animateToFull = true;
		SoundController.Instance.PlayOneShot(AudioClipPathFillEnergy, SoundController.SoundLayer.GUI, 0f, 1f, 0f, false);
	}
	
	/// <summary>
	/// After 1 s it clears the dark background and the feedback bubble, then rebuilds the bubble;
	/// InitEnergyBubble sets the active flag back to true.
	/// </summary>
	public IEnumerator AnimateBubbleForFillAnimation()
	{
		yield return new WaitForSeconds(1f);
		BubbleFeedbackAnimationController.Instance.HideBubble();
		GUIController.Instance.DarkBackground.SetActive(false);
		energyBubbleIsActive = false;
		
		// Unity's overloaded null check, false once EnergyPanel has been destroyed.
		if (EnergyPanel)
		{
			panel.enabled = true;
			EnergyPanel.SetActive(true);
			InitEnergyBubble();
			EnergyFillSprite.fillAmount = updateEnergyPercent * 360f / 280f;
			SetEnergyBubblePosition();
			SoundController.Instance.PlayOneShot(AudioClipPathAppearBubble, SoundController.SoundLayer.Fx, 0f, 1f, 0f, false);
		}
	}

	#endregion
	
	/// <summary>
	/// The bubble appears at the frog's x with an unflipped background while the frog is left of
	/// 0.1; otherwise it moves 0.6 units left and the background is mirrored. The height comes from
	/// the head end bone, and the world point is projected to viewport coordinates from 0 to 1.
	/// </summary>
	private void SetEnergyBubblePosition()
	{
		var frogPosition = FrogIk.Instance.transform.position;

		// moving bubble to right side, depending on frog position
		if (frogPosition.x < 0.1f)
		{
			bubblePosition = Camera.main.WorldToViewportPoint(new Vector3(frogPosition.x, FrogIk.Instance.IkBodyparts.Head.EndBone.transform.position.y, -5.9f) + bubblePositionOffset);
			// The flip is written only when it changes.
			if (EnergyBackground.flip == UIBasicSprite.Flip.Horizontally)
			{
				EnergyBackground.flip = UIBasicSprite.Flip.Nothing;
			}
		} else {
			bubblePosition = Camera.main.WorldToViewportPoint(new Vector3(frogPosition.x - 0.6f, FrogIk.Instance.IkBodyparts.Head.EndBone.transform.position.y, -5.9f) + bubblePositionOffset);
			if (EnergyBackground.flip == UIBasicSprite.Flip.Nothing)
			{
				EnergyBackground.flip = UIBasicSprite.Flip.Horizontally;
			}
		}

        // Converts viewport coordinates to panel-local pixels: viewport x 0.5 on a 1280-wide
        // screen with a factor of 1 gives 640.
        bubblePosition.x *= UIHelper.Instance.GetWidthOffsetFactor() * Screen.width;
		bubblePosition.y *= UIHelper.Instance.GetHeightOffsetFactor() * Screen.height;
		bubblePosition.z = 0;
		
		transform.localPosition = bubblePosition;
	}

	public void HideEnergyBubble()
	{
		// The pre-timebreaker lock is cleared even when EnergyPanel is gone.
		bubbleAnimationBeforeTimeBreakerStart = false;
		if (EnergyPanel)
		{
			panel.enabled = false;
			energyBubbleIsActive = false;
			EnergyPanel.SetActive(false);
			EnergyPanelCollider.enabled = false;
			// The hide sound plays on every call, including when the bubble is already hidden.
			SoundController.Instance.PlayOneShot(AudioClipPathHideBubble, SoundController.SoundLayer.Fx, 0f, 1f, 0f, false);
		}
	}

	/// <summary>
	/// Reports whether the energy bubble is shown and tracking the frog.
	/// </summary>
	public bool FeedbackBubbleIsActive
	{
		get
		{
			return energyBubbleIsActive;
		}
	}
	#endregion
	
	private void OnTimebreakerTriggered(bool isInTimebreaker)
	{
		// When a timebreaker ends, the fill and clampedValue return to full, so the next
		// SetEnergyInPercent tween starts from 1.
		if (!isInTimebreaker && EnergyFillSprite)
		{
			EnergyFillSprite.fillAmount = 1f;
			clampedValue = 1f;
		}
	}
}
