/*
 * Drives the minigame's short-lived UI feedback through one shared Instance: two-half overlay
 * panels that slide together, a message bar, a fullscreen tinted fade, warning signs, edge dots
 * and pooled floating point or item labels. Each panel call fills a UiEffectSettings, stops any
 * run still driving the same panels and starts a coroutine in a TaskManagerTask. That coroutine
 * slides the halves in from ±800 local x, holds them, slides them out and deactivates them.
 * Colours come from six style presets picked by enum. World positions are projected through
 * UIHelper and scaled by its offset factors before effects are placed under ItemEffectLayer.
 */
using UnityEngine;
using System.Collections;

public class MinigameUiEffects : MonoBehaviour 
{
	#region inner class
	
	/// <summary>
	/// Carries one request's parameters into the animation coroutines, so a stopped run and its
	/// replacement each keep their own values. Fields that a given request does not set keep their
	/// defaults: boost-mode requests set only the animation type and VisibilityTime, so Text, Title
	/// and SpriteName stay null.
	/// </summary>
	private class UiEffectSettings
	{
		public UiEffectAnimationType UiEffectAnimationType;
		
		public string Text;
		public string Title;
		public string SpriteName;
		public float VisibilityTime;
		public MinigameUiEffectColorStyle UiStyle;
		public int ItemAmount;
	}

	#endregion
	
	#region enums
	
	/// <summary>
	/// Selects the branch inside ExecuteShowOverlayMessage and SetOverlayMessageVisibility.
	/// OverlayBoostModeMessage uses the TutorialOverlay halves, and the other overlay types use the
	/// CenterOverlay halves.
	/// </summary>
	private enum UiEffectAnimationType
	{
		OverlayMessage,
		MessageBar,
		ScreenEffect,
		OverlayBoostModeMessage	
	}
	
	/// <summary>
	/// Each value is the local x coordinate that a panel half is placed or tweened to. The halves
	/// start at ±800, outside the view, and meet at 0.
	/// </summary>
	public enum PanelPosition
	{
		Left = -800,
		Right = 800,
		Center = 0
	}
	
	/// <summary>
	/// Maps one to one onto the public style fields through GetMinigameUiEffectColorStyle.
	/// </summary>
	public enum MinigameUiEffectColorStyle
	{
		GameMessage,
		GameOver,
		White,
		HitLabel,
		Green,
		BoostMode
	}
	
	/// <summary>
	/// Decides what TweenSecondChance triggers after the hide animation has finished. HiddenForShop
	/// and None both only hide the bars.
	/// </summary>
	public enum GameOverUiHideAction
	{
		None,
		GameOver,
		SecondChance,
		HiddenForShop
	}
	
	#endregion
	#region member

	/// <summary>
	/// Set in Awake, so the most recently awakened component is the one that callers reach.
	/// </summary>
	public static MinigameUiEffects Instance;
	/// <summary>
	/// Same magnitude as PanelPosition.Left and PanelPosition.Right.
	/// </summary>
	private const int OutsidePosition = 800;
	
	public bool _debug = false;
	
	// game over overlay game object references	
	public GameObject CenterOverlayLeft;
	public GameObject CenterOverlayRight;
	public GameObject CenterOverlayContentContainer;
	public GameObject CenterOverlayContentSprite;
	public GameObject CenterOverlayLabel;
	public GameObject CenterOverlayBackground;
	
	// caja para el overlay de tutorial
	public GameObject TutorialOverlayLeft;
	public GameObject TutorialOverlayRight;
	
	// 2 using title objects
	public GameObject Center2LineOverlayContentContainer;
	public GameObject Center2LineOverlayContentSprite;
	public GameObject Center2LineOverlayLabelTitle;
	public GameObject Center2LineOverlayLabelText;
	
	public UISprite FullscreenOverlayBackground;
	
	// message bar game object references	
	public GameObject MessageBarLeft;
	public GameObject MessageBarRight;
	public GameObject MessageBarContentContainer;
	public GameObject MessageBarContentSprite;
	public GameObject MessageBarContentLabel;
	public GameObject MessageBarLabel;
	public GameObject MessageBarBackground;
	public GameObject MessageBarLabelBig;	
	
	// item effect layer object reference
	public GameObject ItemEffectLayer;
	public GameObject MinigameUiEffectItemRise;

	public GameObject MinigameUiEffectRedWarning;
	public GameObject MinigameUiEffectYellowWarning;
	public GameObject MinigameUiEffectScreenPoint;
	public GameObject MinigameUiEffectPointChain;
	
	public MinigameUiEffectSecondChance MinigameSecondChance;
	
	public GameObject SecondChanceBarLeft;
	public GameObject SecondChanceBarRight;

	
	public GameObject MinigameUiEffectPointSprite;

	/// <summary>
	/// Scale the single-line content container had at Awake. The pop-in animation scales back to
	/// this value after the container has been shrunk to 0.01, and it is also used for the two-line
	/// container.
	/// </summary>
	private Vector3 preScaleOverlayContentContainer;
	/// <summary>
	/// Handles to the running coroutines. Each new request of the same kind checks Running and
	/// stops the old task, so only one run drives a given set of panels at a time.
	/// </summary>
	private TaskManagerTask overlayMessageTask;
	private TaskManagerTask messageBarTask;
	private TaskManagerTask fsOverlayBackgroundOverlayTask;

	public MinigameUiEffectStyle MinigameUiEffectStyleGameMessages = new MinigameUiEffectStyle
	{
		BackgroundColor = new Color32(0, 197, 255, 255),
		TextColor = new Color32(0, 148, 192, 255),
		TextEffectColor = new Color32(255, 222, 0, 255),
		ShowTextEffect = true
	};
		
	public MinigameUiEffectStyle MinigameUiEffectStyleGameOver = new MinigameUiEffectStyle
	{
		BackgroundColor = new Color32(255, 0, 0, 255),
		TextColor = new Color32(255, 0, 0, 255),
		TextEffectColor = new Color32(255, 222, 0, 255),
		ShowTextEffect = true
	};
			
	public MinigameUiEffectStyle MinigameUiEffectStyleWhite = new MinigameUiEffectStyle
	{
		BackgroundColor = new Color32(128, 128, 128, 255),
		TextColor = new Color32(255, 255, 255, 255),
		TextEffectColor = new Color32(255, 255, 255, 255)
	};	
	
	public MinigameUiEffectStyle MinigameUiEffectStyleHitLabel = new MinigameUiEffectStyle
	{
		BackgroundColor = new Color32(255, 255, 0, 255),
		TextColor = new Color32(255, 255, 0, 255),
		TextEffectColor = new Color32(255, 222, 0, 255),
		ShowTextEffect = true
	};				

	public MinigameUiEffectStyle MinigameUiEffectStyleGreen = new MinigameUiEffectStyle
	{
		BackgroundColor = new Color32(0, 255, 0, 255),
		TextColor = new Color32(0, 255, 0, 255),
		TextEffectColor = new Color32(255, 255, 255, 255),
		ShowTextEffect = true
	};
	
	public MinigameUiEffectStyle MinigameUiEffectStyleBoostMode = new MinigameUiEffectStyle
	{
		BackgroundColor = new Color32(240, 240, 240, 50),
		TextColor = new Color32(255, 221, 69, 255),
		TextEffectColor = new Color32(220, 100, 25, 255),
		ShowTextEffect = true
		
	};

	/// <summary>
	/// Replaces the alpha of every style's BackgroundColor wherever the overlay and message-bar
	/// backgrounds are tinted, so a style's own alpha (for example 50 in BoostMode) has no effect
	/// on those panels.
	/// </summary>
	[Range(0f, 255f)]
	public byte BackgroundAlpha = 128;

	/// <summary>
	/// Seconds for one slide in or out. The show coroutines split their timing around this value,
	/// so VisibilityTime should be at least twice this value for the hold phase to last any time.
	/// </summary>
	public float TweenTime = 1f;
	
	/// <summary>
	/// Pool shared by the three floating-effect types. It only grows, and entries are reused once
	/// their IsRunning is false. CleanCachedItemEffects is the only place that destroys them.
	/// </summary>
	private System.Collections.Generic.List<MinigameUiEffect> cachedMinigameUiEffectPoints = new System.Collections.Generic.List<MinigameUiEffect>();
	
	/// <summary>
	/// Reflects whether this component's own GameObject is active, not whether any panel is
	/// currently showing.
	/// </summary>
	public bool IsVisible
	{
		get{ return gameObject.activeSelf; }
	}
	
	#endregion
	#region unity callbacks


	void Awake()
	{
		Instance = this;
		
		// Guarded so a scene without the overlay container still awakes. In that case
		// preScaleOverlayContentContainer stays at zero scale.
		if( CenterOverlayContentContainer)
		{
			preScaleOverlayContentContainer = CenterOverlayContentContainer.transform.localScale;
		}
	}
	
	#endregion
	
	#region public interface

	/// <summary>
	/// Stops any running tween first, because a tween left running would otherwise keep moving the
	/// object away from the snapped position. Only x changes; y is reset to 0, and z is taken from
	/// the object's world position.
	/// </summary>
	public void SetPanelPosition(GameObject theObject, PanelPosition panelPos)
	{
		iTween.Stop(theObject);
		theObject.transform.localPosition = new Vector3((int)panelPos, 0, theObject.transform.position.z);
	}
		
	/// <summary>
	/// The cast to int, then to float, turns the enum into its x coordinate (for example Right
	/// gives 800f). Because ignoretimescale is set, the slide still plays while Time.timeScale is
	/// 0, whereas the coroutines' WaitForSeconds delays follow scaled time.
	/// </summary>
	public void TweenObjectToPosition(GameObject theObject, PanelPosition xPos, iTween.EaseType easyType, float tweenTime)
	{
		iTween.Stop(theObject);
		iTween.MoveTo(theObject, iTween.Hash("x", (float)(int)xPos,
		                                       "time", tweenTime,
		                                       "islocal", true,
		                                       "easeType", easyType,
		                                       "looptype", iTween.LoopType.none,
		                                    	"ignoretimescale", true));
	}


	/// <summary>
	/// Returns the shared style instance rather than a copy, so changes made to the result change
	/// the inspector preset. An int cast outside the six values throws ArgumentOutOfRangeException.
	/// </summary>
	public MinigameUiEffectStyle GetMinigameUiEffectColorStyle(MinigameUiEffectColorStyle style)
	{
		switch (style)
		{
		case MinigameUiEffectColorStyle.GameMessage:
			return MinigameUiEffectStyleGameMessages;
		case MinigameUiEffectColorStyle.GameOver:
			return MinigameUiEffectStyleGameOver;
		case MinigameUiEffectColorStyle.White:
			return MinigameUiEffectStyleWhite;
		case MinigameUiEffectColorStyle.HitLabel:
			return MinigameUiEffectStyleHitLabel;
		case MinigameUiEffectColorStyle.Green:
			return MinigameUiEffectStyleGreen;
		case MinigameUiEffectColorStyle.BoostMode:
			return MinigameUiEffectStyleBoostMode;
		}
		
		throw new System.ArgumentOutOfRangeException("style");
	}
	
	public void HideAllMinigameEffectsNow()
	{
		DebugController.LogWarning("HideAllMinigameEffectsNow does nothing!");
	}
	
	/// <summary>
	/// Stops only the overlay coroutine. Tweens that are already in flight keep running until the
	/// next SetPanelPosition or iTween.Stop on those objects.
	/// </summary>
	private void StopGameOverOverlayCoroutine()
	{
		if(overlayMessageTask != null)
		{
			overlayMessageTask.Stop();
		}
	}

	/// <summary>
	/// Single-line overlay without a sprite: the title and sprite are passed on as empty strings.
	/// </summary>
	public void ShowOverlayMessage(string messageText, float time, MinigameUiEffectColorStyle style = MinigameUiEffectColorStyle.GameMessage)
	{
		ShowOverlayMessage(messageText, string.Empty, string.Empty, time, style);
	}

	/// <summary>
	/// Single-line overlay with an optional sprite: the title is passed on as empty, so the
	/// two-line layout is never chosen.
	/// </summary>
	public void ShowOverlayMessage(string messageText, string sprite, float time, MinigameUiEffectColorStyle style = MinigameUiEffectColorStyle.GameMessage)
	{
		ShowOverlayMessage(messageText, string.Empty, sprite, time, style);
	}

	/// <summary>
	/// Full entry point. A non-empty title switches to the two-line layout, and an empty spriteName
	/// hides the icon and skips the pop-in.
	/// </summary>
	public void ShowOverlayMessage(string messageText, string title, string spriteName, float time, MinigameUiEffectColorStyle style = MinigameUiEffectColorStyle.GameMessage)
	{
		// Interrupting a running message stops its coroutine before it can hide the panels partway
		// through the new message. Its tweens are also stopped so the new run starts from snapped
		// positions.
		if(overlayMessageTask != null && overlayMessageTask.Running)
		{
			overlayMessageTask.Stop();
			iTween.Stop(CenterOverlayLeft);
			iTween.Stop(CenterOverlayRight);
			iTween.Stop(CenterOverlayContentContainer);
		}
		UiEffectSettings uiEffectSettings = new UiEffectSettings ();
		uiEffectSettings.UiEffectAnimationType = UiEffectAnimationType.OverlayMessage;
		uiEffectSettings.Text = messageText;
		uiEffectSettings.Title = title;
		uiEffectSettings.SpriteName = spriteName;
		uiEffectSettings.VisibilityTime = time;
		uiEffectSettings.UiStyle = style;
		
		// The new run replaces the old handle, so only the latest message can later be stopped
		// through StopGameOverOverlayCoroutine.
		overlayMessageTask = new TaskManagerTask(ExecuteShowOverlayMessage(uiEffectSettings));
	}

	/// <summary>
	/// Uses the TutorialOverlay halves without text, sprite or style. The same stop-and-replace
	/// rule applies because it shares overlayMessageTask with the normal overlay.
	/// </summary>
	public void ShowOverlayMessageForBoostMode(float time)
	{
		if(overlayMessageTask != null && overlayMessageTask.Running)
		{
			overlayMessageTask.Stop();
			iTween.Stop(CenterOverlayLeft);
			iTween.Stop(CenterOverlayRight);
			iTween.Stop(CenterOverlayContentContainer);
		}
		
		UiEffectSettings uiEffectSettings = new UiEffectSettings ();
		uiEffectSettings.UiEffectAnimationType = UiEffectAnimationType.OverlayBoostModeMessage;
		uiEffectSettings.VisibilityTime = time;
		
		overlayMessageTask = new TaskManagerTask(ExecuteShowOverlayMessage(uiEffectSettings));
	}
	
	/// <summary>
	/// These helpers pick the two-line or single-line object for a flag, so the coroutine can treat
	/// both layouts with one code path.
	/// </summary>
	private UILabel GetCenterOverlayTextLabel(bool isTwoLine)
	{
		return isTwoLine ? this.Center2LineOverlayLabelText.GetComponent<UILabel>() : this.CenterOverlayLabel.GetComponent<UILabel>();
	}
	
	private UISprite GetCenterOverlayContentSprite(bool isTwoLine)
	{
		return isTwoLine ? this.Center2LineOverlayContentSprite.GetComponent<UISprite>() : this.CenterOverlayContentSprite.GetComponent<UISprite>();
	}
	
	private GameObject GetCenterOverlayContentContainer(bool isTwoLine)
	{
		return isTwoLine ? this.Center2LineOverlayContentContainer : this.CenterOverlayContentContainer;
	}
	
	/// <summary>
	/// Exactly one of the two content containers is active after this call.
	/// </summary>
	private void SetupOverlayContentContainer(bool isTwoLine)
	{
		Center2LineOverlayContentContainer.SetActive(isTwoLine);
		CenterOverlayContentContainer.SetActive(!isTwoLine);
	}
	
	/// <summary>
	/// The title label is shown only in the two-line layout. Each layout's text label is enabled
	/// only when that layout is active.
	/// </summary>
	private void SetupOverlayTextLables (bool isTwoLine)
	{
		GetCenterOverlayTextLabel(true).gameObject.SetActive(isTwoLine);
		GetCenterOverlayTextLabel(false).gameObject.SetActive(!isTwoLine);
		Center2LineOverlayLabelTitle.SetActive(isTwoLine);
	}
		
	#endregion helper functions
	#region animation coroutines

	/// <summary>
	/// Timeline for the normal branch, with TweenTime 1 and VisibilityTime 3: the halves slide in
	/// from 0 to 1 s, the icon pops in from 0.5 s, the hold runs until 2 s, the halves slide out
	/// and the icon shrinks from 2.5 s, and everything is deactivated at 3 s. The total comes to
	/// exactly VisibilityTime. The boost branch lasts VisibilityTime minus TweenTime (2 s here).
	/// </summary>
	private IEnumerator ExecuteShowOverlayMessage(UiEffectSettings uiEffectSettings)
	{
		if(uiEffectSettings.UiEffectAnimationType != UiEffectAnimationType.OverlayBoostModeMessage)
		{
			// place outside view
			SetPanelPosition(CenterOverlayRight, PanelPosition.Right);
			SetPanelPosition(CenterOverlayLeft, PanelPosition.Left);
			// Both containers are stopped and hidden before layout setup, so an icon left over
			// from an interrupted message cannot stay visible.
			iTween.Stop(CenterOverlayContentContainer);
			CenterOverlayContentContainer.SetActive(false);
			iTween.Stop(Center2LineOverlayContentContainer);
			Center2LineOverlayContentContainer.SetActive(false);
			
			// Two-line mode is chosen only by a non-empty title. Text and sprite do not affect the
			// choice.
			bool isTwoLine = !string.IsNullOrEmpty(uiEffectSettings.Title);
			SetOverlayMessageVisibility(true, uiEffectSettings);
			GetCenterOverlayTextLabel(isTwoLine).text = uiEffectSettings.Text;
			if(isTwoLine)
			{
				Center2LineOverlayLabelTitle.GetComponent<UILabel>().text = uiEffectSettings.Title;
			}
			// The container starts almost invisible at scale 0.01 rather than 0. It grows back to
			// preScaleOverlayContentContainer later.
			GetCenterOverlayContentContainer(isTwoLine).transform.localScale = Vector3.one * 0.01f;

			if(!string.IsNullOrEmpty(uiEffectSettings.SpriteName))
			{
				GetCenterOverlayContentSprite(isTwoLine).gameObject.SetActive(true);
				GetCenterOverlayContentSprite(isTwoLine).spriteName = uiEffectSettings.SpriteName;
			}
			else
			{
				GetCenterOverlayContentSprite(isTwoLine).gameObject.SetActive(false);
			}			

			// Style colours are applied to the label and title, but the background keeps only the
			// RGB of the style, because its alpha is replaced by BackgroundAlpha.
			MinigameUiEffectStyle theStyle = GetMinigameUiEffectColorStyle(uiEffectSettings.UiStyle);

			GetCenterOverlayTextLabel(isTwoLine).color = theStyle.TextColor;
			GetCenterOverlayTextLabel(isTwoLine).effectColor = theStyle.TextEffectColor;
			if(isTwoLine)
			{
				Center2LineOverlayLabelTitle.GetComponent<UILabel>().color = theStyle.TextColor;
				Center2LineOverlayLabelTitle.GetComponent<UILabel>().effectColor = theStyle.TextEffectColor;
			}
			Color32 backgroundColor = theStyle.BackgroundColor;
			backgroundColor.a = BackgroundAlpha;
			
			CenterOverlayBackground.GetComponent<UISprite>().color = backgroundColor;

			// Re-enables the chosen container after the earlier hide. With an empty sprite it is
			// turned off again at the halfway point.
			SetupOverlayContentContainer(isTwoLine);
			
			SetupOverlayTextLables(isTwoLine);
			
			// animate caja
			TweenObjectToPosition(CenterOverlayRight, PanelPosition.Center, iTween.EaseType.easeOutBack, TweenTime);
			TweenObjectToPosition(CenterOverlayLeft, PanelPosition.Center, iTween.EaseType.easeOutBack, TweenTime);
			
			// Halfway through the slide-in, the icon starts popping in so that it finishes
			// together with the panels.
			yield return new WaitForSeconds(TweenTime / 2);
			
			// si nos llega un sprite,
			// activamonos y aniamos
			if(!string.IsNullOrEmpty(uiEffectSettings.SpriteName))
			{
				// The reset to 0.01 is repeated, because a tween from an earlier run could have
				// changed the scale during the first wait.
				iTween.Stop(GetCenterOverlayContentContainer(isTwoLine));
				GetCenterOverlayContentContainer(isTwoLine).transform.localScale = Vector3.one * 0.01f;
				GetCenterOverlayContentContainer(isTwoLine).SetActive(true);
				iTween.ScaleTo(GetCenterOverlayContentContainer(isTwoLine), iTween.Hash("time", TweenTime / 2,
				                                                    					"scale", preScaleOverlayContentContainer,
				                                                    					"islocal", true,
				                                                    					"easeType", iTween.EaseType.easeOutBack,
				                                                    					"looptype", iTween.LoopType.none,
				                                                   						"ignoretimescale", true));			
			}
			else
			{
				iTween.Stop(GetCenterOverlayContentContainer(isTwoLine));
				GetCenterOverlayContentContainer(isTwoLine).SetActive(false);
			}

			yield return new WaitForSeconds(TweenTime / 2);
			
			// The hold time is whatever is left of VisibilityTime after the two full slides. If
			// VisibilityTime is below 2 × TweenTime, this wait is non-positive and the exit begins
			// on the next frame.
			yield return new WaitForSeconds(uiEffectSettings.VisibilityTime - 2 * TweenTime);

			// animarlos fuera
			TweenObjectToPosition(CenterOverlayRight, PanelPosition.Right, iTween.EaseType.easeInBack, TweenTime);
			TweenObjectToPosition(CenterOverlayLeft, PanelPosition.Left, iTween.EaseType.easeInBack, TweenTime);
			
			yield return new WaitForSeconds(TweenTime / 2);
			
			// animar el sprite fuera
			if(!string.IsNullOrEmpty(uiEffectSettings.SpriteName))
			{
				iTween.Stop(GetCenterOverlayContentContainer(isTwoLine));
				// When the shrink completes, iTween calls HideOverlayItemContent on this
				// GameObject by name. That method deactivates the single-line container.
				iTween.ScaleTo(GetCenterOverlayContentContainer(isTwoLine), iTween.Hash("time", TweenTime / 2,
				                                                    					"scale", Vector3.one * 0.01f,
				                                                    					"islocal", true,
				                                                    					"easeType", iTween.EaseType.easeInBack,
				                                                    					"looptype", iTween.LoopType.none,
																	   					"ignoretimescale", true,
				                                                   						"oncomplete", "HideOverlayItemContent",
				                                                 						"oncompletetarget", gameObject));
			}
			
			yield return new WaitForSeconds(TweenTime / 2);
			
			// desactivar las cajitas
			SetOverlayMessageVisibility(false, uiEffectSettings);
			iTween.Stop(CenterOverlayLeft);
			iTween.Stop(CenterOverlayRight);
			
		}
		else
		{
			// place outside view
			SetPanelPosition(TutorialOverlayRight, PanelPosition.Right);
			SetPanelPosition(TutorialOverlayLeft, PanelPosition.Left);
			
			SetOverlayMessageVisibility(true, uiEffectSettings);
			
			// animate caja
			TweenObjectToPosition(TutorialOverlayRight, PanelPosition.Center, iTween.EaseType.easeOutBack, TweenTime);
			TweenObjectToPosition(TutorialOverlayLeft, PanelPosition.Center, iTween.EaseType.easeOutBack, TweenTime);

			// No half-step waits happen here, so the hold starts while the halves are still
			// sliding in. With TweenTime 1 and VisibilityTime 3, the exit starts at 1 s.
			yield return new WaitForSeconds(uiEffectSettings.VisibilityTime - 2 * TweenTime);

			// animarlos fuera
			TweenObjectToPosition(TutorialOverlayRight, PanelPosition.Right, iTween.EaseType.easeInBack, TweenTime);
			TweenObjectToPosition(TutorialOverlayLeft, PanelPosition.Left, iTween.EaseType.easeInBack, TweenTime);
						
			yield return new WaitForSeconds(TweenTime);
			SetOverlayMessageVisibility(false, uiEffectSettings);
			
			iTween.Stop(TutorialOverlayRight);
			iTween.Stop(TutorialOverlayLeft);
		}
	}
	
	/// <summary>
	/// Called through iTween's oncomplete. It only touches the single-line container, whichever
	/// layout was animated.
	/// </summary>
	private void HideOverlayItemContent()
	{
		CenterOverlayContentContainer.SetActive(false);
	}
	
	/// <summary>
	/// Toggles the halves that belong to the request's animation type, so boost and normal overlays
	/// never switch each other's panels.
	/// </summary>
	private void SetOverlayMessageVisibility(bool isVisible, UiEffectSettings uiEffectSettings)
	{
		if(uiEffectSettings.UiEffectAnimationType != UiEffectAnimationType.OverlayBoostModeMessage)
		{
			CenterOverlayLeft.SetActive(isVisible);
			CenterOverlayRight.SetActive(isVisible);
		}
		else
		{
			TutorialOverlayLeft.SetActive(isVisible);
			TutorialOverlayRight.SetActive(isVisible);
		}
	}
	
	
	/// <summary>
	/// Plain text bar: the empty sprite name and amount 0 switch the coroutine to the big-label
	/// layout.
	/// </summary>
	public void ShowMessageBar(string messageText, float time, MinigameUiEffectColorStyle style = MinigameUiEffectColorStyle.GameMessage, bool setMessageBarToDown =false)
	{
		ShowMessageBar(messageText, string.Empty, 0, time, style, setMessageBarToDown);
	}
	
	/// <summary>
	/// When a new bar interrupts the current one, the running bar coroutine is stopped first so
	/// that its hide step cannot cut off the new bar.
	/// </summary>
	public void ShowMessageBar(string messageText, string spriteName, int itemAmount, float time, MinigameUiEffectColorStyle style = MinigameUiEffectColorStyle.GameMessage, bool setMessageBarToDown = false)
	{
		if(messageBarTask != null && messageBarTask.Running)
		{
			messageBarTask.Stop();
			iTween.Stop(MessageBarLeft);
			iTween.Stop(MessageBarRight);
		}
		UiEffectSettings uiEffectSettings = new UiEffectSettings ();
		uiEffectSettings.UiEffectAnimationType = UiEffectAnimationType.MessageBar;
		uiEffectSettings.Text = messageText;
		uiEffectSettings.ItemAmount = itemAmount;
		uiEffectSettings.SpriteName = spriteName;
		uiEffectSettings.VisibilityTime = time;
		uiEffectSettings.UiStyle = style;

		messageBarTask = new TaskManagerTask(ExecuteShowMessageBar(uiEffectSettings, setMessageBarToDown));
	}


	
	/// <summary>
	/// Timing with TweenTime 1 and VisibilityTime 2: the bar slides in over 1 s, the hold is 2 − 2
	/// = 0 s, and the slide-out takes 1 s. The bar is therefore visible for VisibilityTime in
	/// total.
	/// </summary>
	private IEnumerator ExecuteShowMessageBar(UiEffectSettings uiEffectSettings, bool setMessageBarToDown = false)
	{
		SetPanelPosition(MessageBarRight, PanelPosition.Right);
		SetPanelPosition(MessageBarLeft, PanelPosition.Left);
		
		SetMessageBarVisibility(true);
		
		// Only y is overwritten here. The x values of ±800 come from the SetPanelPosition calls
		// just above.
		Vector3 pos1 = MessageBarLeft.transform.localPosition;
		Vector3 pos2 = MessageBarRight.transform.localPosition;
		
		if (!setMessageBarToDown)
		{
			pos1.y = 0;
			pos2.y = 0;
		}
		else
		{
			// Places the bar 300 units above the bottom edge. For example, a UIHelper height of
			// 1536 gives a y of −1236.
			pos1.y = -UIHelper.Instance.GetHeight() + 300;
			pos2.y = -UIHelper.Instance.GetHeight() + 300;
		}
		
		MessageBarLeft.transform.localPosition = pos1;
		MessageBarRight.transform.localPosition = pos2;
		
		UILabel messageBarLabel = MessageBarLabel.GetComponent<UILabel>();
		UILabel bigLabel = MessageBarLabelBig.GetComponent<UILabel>();

		messageBarLabel.text = uiEffectSettings.Text;
		bigLabel.text = uiEffectSettings.Text;
				
		int offset = 0;
		// With a sprite, the small label and the icon container are shown, plus a "+N" count when
		// ItemAmount is non-zero (30 becomes "+30"). Without a sprite, only the big label shows
		// and the container is faded to alpha 0.
		if(!string.IsNullOrEmpty(uiEffectSettings.SpriteName))
		{
			MessageBarLabelBig.SetActive(false);
			MessageBarLabel.SetActive(true);
			MessageBarContentContainer.GetComponent<UIWidget>().alpha = 1f;
			MessageBarContentSprite.GetComponent<UISprite>().spriteName = uiEffectSettings.SpriteName;
			
			UILabel messageBarContentLabel = MessageBarContentLabel.GetComponent<UILabel>();
			
			if(uiEffectSettings.ItemAmount != 0)
			{
				messageBarContentLabel.gameObject.SetActive(true);
				messageBarContentLabel.text = "+" + uiEffectSettings.ItemAmount;
			}
			else
			{
				messageBarContentLabel.text = string.Empty;
				messageBarContentLabel.gameObject.SetActive(false);
			}
		}
		else
		{
			MessageBarContentLabel.SetActive(false);
			MessageBarLabel.SetActive(false);
			MessageBarContentContainer.GetComponent<UIWidget>().alpha = 0f;
			MessageBarLabelBig.SetActive(true);
			
			offset = 100;
		}
		
		// Recenter receives 0 when a sprite is shown and 100 for the big-label layout.
		MessageBarRight.GetComponent<MinigameUiRecenterMessageBar>().Recenter(offset);
		
		if(!string.IsNullOrEmpty(uiEffectSettings.SpriteName))
		{
			// Sent to every component under MessageBarRight that has a StartAnimation method. This
			// happens only when an icon is shown.
			MessageBarRight.BroadcastMessage("StartAnimation");

		}
		
		MinigameUiEffectStyle theStyle = GetMinigameUiEffectColorStyle(uiEffectSettings.UiStyle);
		Color32 labelColorFill = theStyle.TextColor;
		Color32 labelColorBorder = theStyle.TextEffectColor;
		
		messageBarLabel.color = labelColorFill;
		bigLabel.color = labelColorFill;
		
		// Outline colour is applied only for styles with ShowTextEffect. White leaves it false, so
		// its labels get no effect.
		if(theStyle.ShowTextEffect)
		{
			messageBarLabel.effectColor = labelColorBorder;
			messageBarLabel.effectStyle = UILabel.Effect.Outline;
			
			bigLabel.effectColor = labelColorBorder;
			bigLabel.effectStyle = UILabel.Effect.Outline;
		}
		else
		{
			messageBarLabel.effectStyle = UILabel.Effect.None;
			bigLabel.effectStyle = UILabel.Effect.None;
		}
		
		// The count label always takes the style colours, even when it is hidden.
		MessageBarContentLabel.GetComponent<UILabel>().color = labelColorFill;
		MessageBarContentLabel.GetComponent<UILabel>().effectColor = labelColorBorder;
		
		Color32 backgroundColor = theStyle.BackgroundColor;
		backgroundColor.a = BackgroundAlpha;
		
		MessageBarBackground.GetComponent<UISprite>().color = backgroundColor;
		
		// animate caja
		TweenObjectToPosition(MessageBarLeft, PanelPosition.Center, iTween.EaseType.easeOutBack, TweenTime);
		TweenObjectToPosition(MessageBarRight, PanelPosition.Center, iTween.EaseType.easeOutBack, TweenTime);

		yield return new WaitForSeconds(TweenTime);
		
		yield return new WaitForSeconds(uiEffectSettings.VisibilityTime - 2 * TweenTime);

		// animarlos fuera
		TweenObjectToPosition(MessageBarLeft, PanelPosition.Right, iTween.EaseType.easeInBack, TweenTime);
		TweenObjectToPosition(MessageBarRight, PanelPosition.Left, iTween.EaseType.easeInBack, TweenTime);
					
		yield return new WaitForSeconds(TweenTime);
		
		// Deactivated only after the full slide-out time, so the bar is off-screen when it
		// disappears.
		SetMessageBarVisibility(false);
		
		iTween.Stop(MessageBarLeft);
		iTween.Stop(MessageBarRight);
	}
	
	private void SetMessageBarVisibility(bool isVisible)
	{
		MessageBarLeft.SetActive(isVisible);
		MessageBarRight.SetActive(isVisible);
	}
	
	/// <summary>
	/// Creates a new dot on every call. It is not pooled, so the caller owns the returned object
	/// and must destroy it. The sprite size is scaled and truncated: a width of 40 with scale 0.5
	/// becomes 20.
	/// </summary>
	public GameObject ShowObjectOutOfViewDotAtWorldPoint(Vector3 worldPosition, float scale, Color color, bool animate)
	{
		GameObject dot = NGUITools.AddChild(ItemEffectLayer, MinigameUiEffectPointSprite);		
		UISprite dotSprite = dot.GetComponent<UISprite>();
		dotSprite.width = (int)((float)dotSprite.width * scale);
		dotSprite.height = (int)((float)dotSprite.height * scale);
		dotSprite.color = color;
		
		Vector2 screenPoint = UIHelper.Instance.WorldPointToScreenPoint(worldPosition);
		screenPoint.y *= UIHelper.Instance.GetHeightOffsetFactor();
		
		// Only the side matters for x. The dot is pinned to x 0 when the point is left of the main
		// camera and to x GetWidth otherwise, while y follows the projected point.
		if(worldPosition.x < Camera.main.transform.position.x)
		{
			screenPoint.x = 0;
		}
		else
		{
			screenPoint.x = UIHelper.Instance.GetWidth();
		}
		
		dot.transform.localPosition = screenPoint;
		if(animate)
		{
			// Optional pulse: scale only, with the frequency and factor fixed here.
			TweenRotateAndScale tweenRotateAndScale = dot.AddComponent<TweenRotateAndScale>();
		
			tweenRotateAndScale.DoRotate = false;
			tweenRotateAndScale.DoScale = true;
			
			tweenRotateAndScale.ScaleFrequency = 0.3f;
			tweenRotateAndScale.ScaleFactor = 1.4f;
			
			tweenRotateAndScale.StartAnimation();
		}
		return dot;
	}
	
	/// <summary>
	/// The position is scaled by UIHelper's width and height offset factors inside
	/// ExecuteShowAlertSign, so it is given in unscaled screen units.
	/// </summary>
	public GameObject ShowWarningSignAtScreenPoint(Vector2 screenPosition, float liveTime, int color, float scale = 1)
	{
		return ExecuteShowAlertSign(screenPosition, liveTime, color, scale);
	}
	
	/// <summary>
	/// Defaults to scale 0.1, against 1 for the screen-point variant, because the same particle
	/// start size is multiplied by it.
	/// </summary>
	public GameObject ShowWarningSignAtWorldPoint(Vector3 worldPosition, float liveTime, int color, float scale = 0.1f)
	{
		Vector2 screenPosition = UIHelper.Instance.WorldPointToScreenPoint(worldPosition);
		return ExecuteShowAlertSign(screenPosition, liveTime, color, scale);
	}
	
	/// <summary>
	/// color 0 selects the yellow prefab and any other value the red one. The sign's particle
	/// startSize is multiplied by scale; for example, a start size of 2 with scale 0.1 gives 0.2.
	/// </summary>
	private GameObject ExecuteShowAlertSign (Vector2 screenPosition, float liveTime, int color, float scale)
	{
		GameObject warningSign = color == 0 ? MinigameUiEffectYellowWarning : MinigameUiEffectRedWarning;
		
		GameObject alertSign = NGUITools.AddChild(ItemEffectLayer, warningSign);
		
		screenPosition.x *= UIHelper.Instance.GetWidthOffsetFactor();
		screenPosition.y *= UIHelper.Instance.GetHeightOffsetFactor();

		alertSign.transform.localPosition = screenPosition;
		
		float scaleParticles = alertSign.GetComponent<ParticleSystem>().startSize;
		scaleParticles *= scale;
		alertSign.GetComponent<ParticleSystem>().startSize = scaleParticles;
		
		// Passing float.PositiveInfinity skips the timed destroy, so the caller must destroy the
		// returned sign itself.
		if(liveTime < float.PositiveInfinity)
			StartCoroutine(DestroyWarningSign(alertSign, liveTime));

		return alertSign;
	}
	
	private IEnumerator DestroyWarningSign(GameObject warningSign, float liveTime)
	{
		yield return new WaitForSeconds(liveTime);
		// The check covers a sign that the caller destroyed before liveTime ran out.
		if(warningSign)
			Destroy(warningSign);
	}
	
	/// <summary>
	/// Scales the projected point by the offset factors and then hands it on. The screen-point
	/// variant places the position exactly as given.
	/// </summary>
	public void ShowScreenEffectAtWorldPoint(Vector3 worldPosition, string spriteName, string text, float gravity, float time, float startAlpha = 1,  MinigameUiEffectColorStyle style = MinigameUiEffectColorStyle.White)
	{
		Vector2 screenPosition = UIHelper.Instance.WorldPointToScreenPoint(worldPosition);
		screenPosition.x *= UIHelper.Instance.GetWidthOffsetFactor();
		screenPosition.y *= UIHelper.Instance.GetHeightOffsetFactor();
		
		ShowScreenEffectAtScreenPoint(screenPosition, spriteName, text, gravity, time, startAlpha, style);
	}
	
	/// <summary>
	/// Takes a pooled item-rise effect, which is either a reused idle one or a new child of
	/// ItemEffectLayer, and positions it before Init starts it.
	/// </summary>
	public void ShowScreenEffectAtScreenPoint(Vector2 screenPosition, string spriteName, string text, float gravity, float time, float startAlpha = 1,  MinigameUiEffectColorStyle style = MinigameUiEffectColorStyle.White)
	{
		MinigameUiEffect itemEffectpoint = GetCachedItemEffectPoint<MinigameUiItemRise>();

		// The generic lookup returns a base MinigameUiEffect, so it is cast back to the concrete
		// type for Init.
		GameObject itemGameObject = itemEffectpoint.gameObject;
		itemGameObject.transform.localPosition = screenPosition;
		
		((MinigameUiItemRise)itemEffectpoint).Init(spriteName, text, gravity, time, startAlpha, style);
	}

	public void ShowPointsAtWorldPoint(Vector3 worldPosition, int amount, float gravity, float liveTime, float scale, MinigameUiEffectColorStyle style = MinigameUiEffectColorStyle.HitLabel)
	{
		ShowPointsAtWorldPoint(worldPosition, amount.ToString(), gravity, liveTime, scale, style);
	}
	
	/// <summary>
	/// The offset is added after the offset-factor scaling, so it is expressed in UI units.
	/// </summary>
	public void ShowPointsAtWorldPoint(Vector3 worldPosition, string amount, float gravity, float liveTime, float scale, MinigameUiEffectColorStyle style = MinigameUiEffectColorStyle.HitLabel, Vector2 offset = default(Vector2))
	{
		Vector2 screenPosition = UIHelper.Instance.WorldPointToScreenPoint(worldPosition);
		screenPosition.x *= UIHelper.Instance.GetWidthOffsetFactor();
		screenPosition.y *= UIHelper.Instance.GetHeightOffsetFactor();
		ShowPointsAtScreenPoint(screenPosition + offset, amount, gravity, liveTime, scale, style);
	}
	
	public void ShowPointsAtScreenPoint(Vector2 screenPosition, int amount, float gravity, float liveTime, float scale, MinigameUiEffectColorStyle style = MinigameUiEffectColorStyle.HitLabel)
	{
		ShowPointsAtScreenPoint(screenPosition, amount.ToString(), gravity, liveTime, scale, style);
	}
	
	/// <summary>
	/// Scale is applied both to the transform and through Init. The multiplier argument is 0 for
	/// plain points.
	/// </summary>
	public void ShowPointsAtScreenPoint(Vector2 screenPosition, string amount, float gravity, float liveTime, float scale, MinigameUiEffectColorStyle style = MinigameUiEffectColorStyle.HitLabel)
	{
		// The pool lookup leaves a busy label alone and creates another one, so several labels can
		// be on screen together.
		MinigameUiEffect itemEffectpoint = GetCachedItemEffectPoint<MinigameUiEffectPoints>();
		
		GameObject itemGameObject = itemEffectpoint.gameObject;
		itemGameObject.transform.localPosition = screenPosition;
		itemGameObject.transform.localScale = Vector3.one * scale;
		
		((MinigameUiEffectPoints)itemEffectpoint).Init( amount, 0, gravity, liveTime, scale, style);
	}
	
	

	/// <summary>
	/// Same projection and scaling as the points path, and then the chain label takes over.
	/// </summary>
	public void ShowPointChainAtWorldPoint(Vector3 worldPosition, int amount, int multiplier, float gravity, float liveTime, float scale, MinigameUiEffectColorStyle style = MinigameUiEffectColorStyle.HitLabel)
	{
		Vector2 screenPosition = UIHelper.Instance.WorldPointToScreenPoint(worldPosition);
		screenPosition.x *= UIHelper.Instance.GetWidthOffsetFactor();
		screenPosition.y *= UIHelper.Instance.GetHeightOffsetFactor();
		ShowPointChainAtScreenPoint(screenPosition, amount, multiplier, gravity, liveTime, scale, style);	
	}
	
	public void ShowPointChainAtScreenPoint(Vector2 screenPosition, int amount, int multiplier, float gravity, float liveTime, float scale, MinigameUiEffectColorStyle style = MinigameUiEffectColorStyle.HitLabel)
	{
		ShowPointChainAtScreenPoint(screenPosition, amount.ToString (), multiplier, gravity, liveTime, scale, style);
	}
	
	/// <summary>
	/// Reuses an idle chain label or creates one, and then positions and scales it before Init runs
	/// it with the multiplier.
	/// </summary>
	public void ShowPointChainAtScreenPoint(Vector2 screenPosition, string amount, int multiplier, float gravity, float liveTime, float scale, MinigameUiEffectColorStyle style = MinigameUiEffectColorStyle.HitLabel)
	{
		MinigameUiEffect itemEffectpoint = GetCachedItemEffectPoint<MinigameUiEffectPointChain>();

		GameObject itemGameObject = itemEffectpoint.gameObject;
		itemGameObject.transform.localPosition = screenPosition;
		itemGameObject.transform.localScale = Vector3.one * scale;
		
		((MinigameUiEffectPointChain)itemEffectpoint).Init(amount, multiplier, gravity, liveTime, scale, style);
	}

	/// <summary>
	/// Only one fade runs at a time. A new call stops the current one, whose partial alpha stays
	/// until the new run sets its first value.
	/// </summary>
	public void FadeInOutFullscreenOverlayBackgroundColor(Color color, float targetAlpha, float duration)
	{
		if(fsOverlayBackgroundOverlayTask != null && fsOverlayBackgroundOverlayTask.Running)
		{
			fsOverlayBackgroundOverlayTask.Stop();
		}
		fsOverlayBackgroundOverlayTask = new TaskManagerTask(ExecuteFadeInOutFullscreenOverlayBackgroundColor(color, targetAlpha, duration));
	}
	
	/// <summary>
	/// Fades in, holds, then fades out. With duration 2, fadeTime stays 0.25 and the hold is 1.5 s.
	/// With duration 0.12, fadeTime becomes 0.02 and the hold is 0.08 s.
	/// </summary>
	private IEnumerator ExecuteFadeInOutFullscreenOverlayBackgroundColor(Color color, float targetAlpha, float duration)
	{
		FullscreenOverlayBackground.gameObject.SetActive(true);
		float fadeTime = 0.25f;
		if(duration <= fadeTime)
		{
			fadeTime = duration/6;
		}
		
		float fadeStart = Time.time;
		float currentAlpha;
		do
		{	
			// Each frame recomputes the alpha from the time elapsed since fadeStart. The loop
			// yields once per frame and ends when the result reaches targetAlpha.
			currentAlpha = Helpers.FXLinear(Time.time, fadeStart, fadeStart + fadeTime, 0, targetAlpha, true);
			SetFullscreenOverlayBackgroundColor(color, currentAlpha);
			
			yield return null;
			
		} while (currentAlpha < targetAlpha);
		
		// The hold subtracts both fade times, so fade-in, hold and fade-out add up to duration.
		yield return new WaitForSeconds(duration - 2 * fadeTime);
		fadeStart = Time.time;
		
		do
		{
			currentAlpha = Helpers.FXLinear(Time.time, fadeStart, fadeStart + fadeTime, targetAlpha, 0, true);
			SetFullscreenOverlayBackgroundColor(color, currentAlpha);
			
			yield return null;
		} while (currentAlpha > 0);
		// The background is deactivated only after the fade-out result has reached 0.
		FullscreenOverlayBackground.gameObject.SetActive(false); 
	}
	
	/// <summary>
	/// Alpha is expected in 0..1. Negative values are clamped to 0, and the product is truncated,
	/// so 0.5 becomes 127.
	/// </summary>
	private void SetFullscreenOverlayBackgroundColor(Color32 color, float alpha)
	{
		color.a = (byte)((alpha < 0 ? 0 : alpha) * 255);
		FullscreenOverlayBackground.color = color;
	}
	
	/// <summary>
	/// Hard stop: cancels any fade and hides the background immediately, whatever its current
	/// alpha.
	/// </summary>
	public void SetFullScreenOverlayBackgroundOff()
	{
		if(fsOverlayBackgroundOverlayTask != null && fsOverlayBackgroundOverlayTask.Running)
		{
			fsOverlayBackgroundOverlayTask.Stop();
		}
		FullscreenOverlayBackground.gameObject.SetActive(false);
	}
	#endregion
	#region debug helper functions

	/// <summary>
	/// Editor context-menu helpers that preview the overlay and message bar with fixed text, sprite
	/// and style.
	/// </summary>
	[ContextMenu("Show GameOver")]
	private void ShowGameOverPanel()
	{
		ShowOverlayMessage("GAME OVER!", "iconGamesLife02", 3, MinigameUiEffectColorStyle.GameMessage);
	}

	[ContextMenu("Show You Suck!")]
	private void ShowYouSuckPanel()
	{
		ShowOverlayMessage("YOU SUCK!", "iconFace05", 3, MinigameUiEffectColorStyle.GameOver);
	}

	[ContextMenu ("Show Message Bar Goal!")]
	private void ShowGoalMessageBar()
	{
		ShowMessageBar("Great Shot!", 2, MinigameUiEffectColorStyle.GameMessage);
	}

	[ContextMenu ("Show Message Bar 30 Coin Bonus")]
	private void ShowBonusMessageBar()
	{
		ShowMessageBar("BoNuS!", "iconCoin", 30, 2, MinigameUiEffectColorStyle.GameMessage);
	}

	/// <summary>
	/// The overlay is shown for displayTime + 1 seconds. The second-chance bar is used only when it
	/// is active and the tutorial is not running. Otherwise the game-over screen is opened after
	/// displayTime.
	/// </summary>
	public void ShowGameOverOverlay(float displayTime, HighScoreController.HighScoreLevel gainedLevel)
	{
		string text = Localization.Get("MiniGameUiEffects.GameOver");
		string gameOver = string.Empty;
		int space = 0;
		// Only the first space becomes a line break: "A B C" becomes "A\nB C".
		for (int i = 0; i < text.Length; i++)
		{
			if(text[i].ToString() == " " && space == 0)
			{
				gameOver += "\n";
				space++;
			}
			else
			{
				gameOver += text[i];
			}
		}
		text = gameOver;
		
		// The fallback icon is kept for any level that none of the four cases matches.
		string star = "iconGamesLife02";
		switch (gainedLevel) {
		
		case HighScoreController.HighScoreLevel.Wood:
			star = "iconGameStarWood_Filled";
			break;
			
		case HighScoreController.HighScoreLevel.Bronze:
			star = "iconGameStarBronze_Filled";
			break;
			
		case HighScoreController.HighScoreLevel.Silver:
			star = "iconGameStarSilver_Filled";
			break;
			
		case HighScoreController.HighScoreLevel.Gold:
			star = "iconGameStarGold_Filled";
			break;
		}
		
		ShowOverlayMessage(text, star, displayTime + 1, MinigameUiEffectColorStyle.BoostMode);

		if(LaunchController.Instance.SecondChanceActive && !FirstThreeMinutesController.Instance.IsInTutorial())
		{
			ShowSecondChance(Mathf.RoundToInt(displayTime));
		}
		else
		{
			MiniGameController.Instance.InvokeOpenMinigameGameOver(displayTime);
		}
	}

	/// <summary>
	/// StartCoroutine runs TweenSecondChance up to its first yield immediately, so the bars are
	/// already placed off-screen when Init is called.
	/// </summary>
	private void ShowSecondChance(int displayTime)
	{
		StartCoroutine(TweenSecondChance(true, GameOverUiHideAction.GameOver));
		MinigameSecondChance.Init(displayTime);
	}
	
	public void HideSecondChanceTimer(GameOverUiHideAction gameOver)
	{
		StartCoroutine(TweenSecondChance(false, gameOver));
	}
	
	/// <summary>
	/// Show places the bars outside the view, waits one end of frame, then activates them and
	/// slides them in. Hide cancels the overlay coroutine and snaps the overlay and bars to the
	/// centre. It then slides everything out and shrinks the single-line icon. Once all of it is
	/// deactivated, it runs the requested follow-up action.
	/// </summary>
	private IEnumerator TweenSecondChance(bool show, GameOverUiHideAction gameOver)
	{
		if(show)
		{
			SetPanelPosition(SecondChanceBarRight, PanelPosition.Right);
			SetPanelPosition(SecondChanceBarLeft, PanelPosition.Left);
			
			yield return new WaitForEndOfFrame();
			
			SecondChanceBarRight.SetActive(true);
			SecondChanceBarLeft.SetActive(true);
			
			TweenObjectToPosition(SecondChanceBarRight, PanelPosition.Center, iTween.EaseType.easeOutBack, TweenTime);
			TweenObjectToPosition(SecondChanceBarLeft, PanelPosition.Center, iTween.EaseType.easeOutBack, TweenTime);
		}
		else
		{
			// The overlay coroutine must stop first, or its later steps would move or hide the
			// halves during this hide.
			StopGameOverOverlayCoroutine();
			
			SetPanelPosition(SecondChanceBarRight, PanelPosition.Center);
			SetPanelPosition(SecondChanceBarLeft, PanelPosition.Center);
			SetPanelPosition(CenterOverlayRight, PanelPosition.Center);
			SetPanelPosition(CenterOverlayLeft, PanelPosition.Center);
			
			yield return new WaitForEndOfFrame();
			TweenObjectToPosition(CenterOverlayRight, PanelPosition.Right, iTween.EaseType.easeOutBack, TweenTime);
			TweenObjectToPosition(CenterOverlayLeft, PanelPosition.Left, iTween.EaseType.easeOutBack, TweenTime);
			
			
			TweenObjectToPosition(SecondChanceBarRight, PanelPosition.Right, iTween.EaseType.easeOutBack, TweenTime);
			TweenObjectToPosition(SecondChanceBarLeft, PanelPosition.Left, iTween.EaseType.easeOutBack, TweenTime);
			
			yield return new WaitForSeconds(TweenTime/2);
			
			GameObject contentContainer = GetCenterOverlayContentContainer(false);
			
			iTween.Stop(contentContainer);
			iTween.ScaleTo(contentContainer, iTween.Hash("time", TweenTime / 2,
			                                                    "scale", Vector3.one * 0.01f,
			                                                    "islocal", true,
			                                                    "easeType", iTween.EaseType.easeInBack,
			                                                    "looptype", iTween.LoopType.none,
			                                                     "ignoretimescale", true,
			                                                     "oncomplete", "HideOverlayItemContent",
			                                                     "oncompletetarget", gameObject));
			// The wait covers the rest of the slide-out and the shrink, which ends TweenTime/2
			// after it starts, before everything is deactivated.
			yield return new WaitForSeconds(TweenTime);
			
			CenterOverlayRight.SetActive(false);
			CenterOverlayLeft.SetActive(false);
			contentContainer.SetActive(false);
			SecondChanceBarRight.SetActive(false);
			SecondChanceBarLeft.SetActive(false);
			// The next game step is dispatched only after the panels are hidden. HiddenForShop and
			// None leave that step to other code.
			switch (gameOver)
			{
				case GameOverUiHideAction.GameOver:
					MiniGameController.Instance.InvokeOpenMinigameGameOver(0.2f);
					break;

				case GameOverUiHideAction.SecondChance:
					MiniGameController.Instance.StartSecondChance();
					break;
				
				case GameOverUiHideAction.HiddenForShop:
				case GameOverUiHideAction.None:
					break;
			}
		}
	}
	
	public void ShowTutorialStartMessage(float displayTime)
	{
		ShowOverlayMessage(Localization.Get("MiniGameUiEffects.Tutorial.Start"), "Icon_Hedgehog_Minigame", displayTime, MinigameUiEffectColorStyle.GameMessage);
	}
	
	public void ShowTutorialEndMessage(float displayTime)
	{
		ShowOverlayMessage(Localization.Get("MiniGameUiEffects.Tutorial.End"), "Icon_Hedgehog_Minigame", displayTime, MinigameUiEffectColorStyle.GameMessage);
	}
	
	public void ShowLevelUpMessageOverlay(float displayTime)
	{
		// The key is built as "Minigame.", then the current minigame value, then ".LevelUp". When
		// that key is missing, the generic text is used with every space turned into a line break.
		string levelUp = "Minigame." + MiniGameController.Instance.ActualMiniGame + ".LevelUp";
		
		string text;
		if(!Localization.Exists(levelUp))
		{
			text = Localization.Get("MiniGameUiEffects.LevelUp");
			text = text.Replace(" ", "\n");
		}
		else
		{
			text = Localization.Get(levelUp);
		}
		ShowOverlayMessage(text, displayTime, MinigameUiEffectColorStyle.HitLabel);
	}
	
	/// <summary>
	/// Uses the generic level-up text as it is, with no line breaks inserted, because the bar is a
	/// single line.
	/// </summary>
	public void ShowLevelUpMessageBar(float displayTime,  bool setMessageBarToDown = false)
	{
		string text = Localization.Get("MiniGameUiEffects.LevelUp");
		ShowMessageBar(text, displayTime, MinigameUiEffectColorStyle.HitLabel, setMessageBarToDown);
	}
	#endregion
	#region object pool for itemEffectPoints
	/// <summary>
	/// The first loop returns the first pooled entry that matches TClass through `is` and is not
	/// running. Only when none is idle does it create a child from the matching prefab, add it to
	/// the pool and return it. Any other type argument returns null.
	/// </summary>
	private MinigameUiEffect GetCachedItemEffectPoint<TClass>()
	{
		for (int i = 0; i < cachedMinigameUiEffectPoints.Count; i++) 
		{
			if(cachedMinigameUiEffectPoints[i] is TClass)
			{
				var cachedItemEffectPoint = cachedMinigameUiEffectPoints[i];
			
				if(!cachedItemEffectPoint.IsRunning)
				{
					return cachedMinigameUiEffectPoints[i];
				}
			}
		}
		
		GameObject itemEffect;
		
		if(typeof(TClass) == typeof(MinigameUiEffectPoints))
        {
			itemEffect = NGUITools.AddChild(ItemEffectLayer, MinigameUiEffectScreenPoint);
			MinigameUiEffectPoints newEffect = itemEffect.GetComponent< MinigameUiEffectPoints >();
			cachedMinigameUiEffectPoints.Add(newEffect);
			return newEffect;
        }
		
		if(typeof(TClass) == typeof(MinigameUiEffectPointChain))
        {
			itemEffect = NGUITools.AddChild(ItemEffectLayer, this.MinigameUiEffectPointChain);
			MinigameUiEffectPointChain newEffect = itemEffect.GetComponent< MinigameUiEffectPointChain >();
			cachedMinigameUiEffectPoints.Add(newEffect);
			return newEffect;
        }
		
		if(typeof(TClass) == typeof(MinigameUiItemRise))
        {
			itemEffect = NGUITools.AddChild(ItemEffectLayer, MinigameUiEffectItemRise);
			MinigameUiItemRise newEffect = itemEffect.GetComponent< MinigameUiItemRise >();
			cachedMinigameUiEffectPoints.Add(newEffect);
			return newEffect;
        }
		
		return null;
	}	
	
	/// <summary>
	/// Destroys every pooled effect GameObject and empties the list, so later requests create new
	/// effects.
	/// </summary>
	public void CleanCachedItemEffects()
	{
		for (int i = 0; i < cachedMinigameUiEffectPoints.Count; i++) 
		{
			Destroy(cachedMinigameUiEffectPoints[i].gameObject);
		}
		
		cachedMinigameUiEffectPoints.Clear ();
	}

	#endregion
}
