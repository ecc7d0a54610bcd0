/*
 * Drives a two-mode invite panel. In Main mode the left button switches to code entry and the
 * right button shares the player's own code. In EnterCode mode the left button aborts back to Main
 * and the right button submits the typed code to the invite controller. ChangeUiMode updates the
 * texts, both buttons and the input field for a mode, and the click handlers branch on the stored
 * mode. While the panel is enabled, it closes the enclosing dashboard when the controller raises
 * its close event.
 */
using UnityEngine;

public class InviteCodeGui : MonoBehaviour
{
	public GameObject LeftButtonGo;
	public UISprite LeftButtonSprite;
	public UILabel LeftButtonLabel;
	
	public GameObject RightButtonGo;
	public UISprite RightButtonSprite;
	public UILabel RightButtonLabel;
	
	public UILabel HeadlineLabel;
	public UILabel TextLabel;
	
	public GameObject InviteCodeInputGo;
	public UILabel InviteCodeLabel;
	
	public GameObject BadgeRedeemed;
	
	public Color EffectColorGreen;
	public Color EffectColorRed;
	public Color EffectColorBlue;
	
	/// <summary>
	/// Written only by ChangeUiMode and read by both click handlers to choose their branch.
	/// </summary>
	private InviteUiMode currentUiMode;
	
	private enum InviteUiMode{
		Main,
		EnterCode
	}
	
	/// <summary>
	/// Per-call bundle of one button's widgets and what to show on them; SetLeftButton or
	/// SetRightButton fills it and SetButton applies it.
	/// </summary>
	private class ButtonContent{
		public GameObject ButtonGo;
		public UISprite Background;
		public UILabel Label;
		
		public bool IsAvailable;
		public string SpriteName;
		public string Text;
	}
	
	// Use this for initialization
	private void Awake ()
	{
		SetInputFieldText(InviteController.Instance.InviteCode);
		ChangeUiMode(InviteUiMode.Main);
	}
	
	public void OnEnable()
	{
		// The subscription is paired with the removal in OnDisable, so a disabled panel is not
		// called by the static event.
		InviteController.OnCloseDashboard += OnCloseDashboard;
	}
	
	public void OnDisable()
	{
		InviteController.OnCloseDashboard -= OnCloseDashboard;
	}
	
	private void OnCloseDashboard()
	{
		// Searches up the hierarchy; if the panel is not under a dashboard, nothing happens.
		DashBoard dashboard = NGUITools.FindInParents<DashBoard>(gameObject);
		if(dashboard != null)
			dashboard.ActionClose(true);
	}
	
	private void ChangeUiMode(InviteUiMode mode)
	{
		currentUiMode = mode;
		
		if(HeadlineLabel != null)
			HeadlineLabel.text = Localization.Get("InviteCode." + mode + ".Title");
		
		if(TextLabel != null)
			TextLabel.text = Localization.Get("InviteCode." + mode + ".Text");
		
		SetLeftButton(mode);
		SetRightButton(mode);
		
		// Entering a code starts from an empty, editable field, while Main shows the player's own
		// code with input switched off.
		if(mode == InviteUiMode.EnterCode){
			SetInputFieldOfInviteCode(true);
			SetInputFieldText(string.Empty);
		}
		else{
			SetInputFieldOfInviteCode(false);
			SetInputFieldText(InviteController.Instance.InviteCode);
		}
	}
	
	private void SetLeftButton(InviteUiMode mode)
	{
		ButtonContent buttonContent = new ButtonContent();
		buttonContent.ButtonGo = LeftButtonGo;
		buttonContent.Background = LeftButtonSprite;
		buttonContent.Label = LeftButtonLabel;
		
		switch(mode)
		{
		case InviteUiMode.Main:
			// Code entry is offered only to a player who has not been invited yet, and the
			// redeemed badge shows the opposite state.
			buttonContent.IsAvailable = false == InviteController.Instance.HasBeenInvited;
			buttonContent.Text = Localization.Get("InviteCode.Main.EnterCode");
			buttonContent.SpriteName = "buttonGreen";
			buttonContent.Label.effectColor = EffectColorGreen;
			
			if(BadgeRedeemed != null){
				BadgeRedeemed.gameObject.SetActive(InviteController.Instance.HasBeenInvited);
			}
			break;
			
		case InviteUiMode.EnterCode:
			buttonContent.IsAvailable = true;
			buttonContent.Text = Localization.Get("Button.Abort");
			buttonContent.SpriteName = "buttonRed";
			buttonContent.Label.effectColor = EffectColorRed;
			break;
		}
		
		SetButton(buttonContent);
	}
	
	private void SetRightButton(InviteUiMode mode)
	{
		ButtonContent buttonContent = new ButtonContent();
		buttonContent.ButtonGo = RightButtonGo;
		buttonContent.Background = RightButtonSprite;
		buttonContent.Label = RightButtonLabel;
		
		switch(mode)
		{
		case InviteUiMode.Main:
			// Sharing is enabled only once the controller holds an invite code.
			buttonContent.IsAvailable = InviteController.Instance.HasInviteCode();
			buttonContent.Text = Localization.Get("InviteCode.Main.ShareCode");
			buttonContent.SpriteName = "buttonBlue";
			buttonContent.Label.effectColor = EffectColorBlue;
			break;
			
		case InviteUiMode.EnterCode:
			buttonContent.IsAvailable = true;
			buttonContent.Text = Localization.Get("Button.Confirm");
			buttonContent.SpriteName = "buttonGreen";
			buttonContent.Label.effectColor = EffectColorGreen;
			break;
		}
		
		SetButton(buttonContent);
	}
	
	/// <summary>
	/// An unavailable button is dimmed to half alpha and its collider is disabled so that taps do
	/// nothing. Each widget is skipped when it is not assigned.
	/// </summary>
	private void SetButton(ButtonContent buttonContent)
	{
		if(buttonContent.Background)
		{
			Color bgColor = buttonContent.Background.color;
			bgColor.a = buttonContent.IsAvailable ? 1f : .5f;
			buttonContent.Background.color = bgColor;
		}
		
		if(buttonContent.ButtonGo)
			buttonContent.ButtonGo.GetComponent<BoxCollider>().enabled = buttonContent.IsAvailable;
		
		if(buttonContent.Label)
			buttonContent.Label.text = buttonContent.Text;
		
		if(buttonContent.Background)
			buttonContent.Background.spriteName = buttonContent.SpriteName;
	}
	
	/// <summary>
	/// Turning off both the UIInput and its collider stops the field from taking focus. Nothing
	/// happens when the object or its UIInput is missing.
	/// </summary>
	private void SetInputFieldOfInviteCode(bool on)
	{
		if(!InviteCodeInputGo)
			return;
		
		UIInput input = InviteCodeInputGo.GetComponent<UIInput>();
		if(input != null)
		{
			input.enabled = on;
			InviteCodeInputGo.collider.enabled = on;
		}
	}
	
	public void ActionLeftButtonClicked()
	{
		switch(currentUiMode)
		{
		case InviteUiMode.Main:
			ChangeUiMode(InviteUiMode.EnterCode);
			FormatEnteredInviteCode();
			break;
		
		case InviteUiMode.EnterCode:
			ChangeUiMode(InviteUiMode.Main);
			break;
		}
	}
	
	public void ActionRightButtonClicked()
	{
		switch(currentUiMode)
		{
		case InviteUiMode.Main:
			if(InviteController.Instance)
				InviteController.Instance.ShareInviteCodeViaShareDialog();
			break;
		
		case InviteUiMode.EnterCode:
			if(InviteController.Instance)
			{
				// If no label is assigned, the code stays null and that null is passed on to the
				// controller.
				string inviteCode = null;
				if(InviteCodeLabel != null)
					inviteCode = GetInputFieldText();
				InviteController.Instance.CheckEnteredInviteCode(inviteCode);
			}
			break;
		}
	}
	
	/// <summary>
	/// Both input events upper-case the field, so the shown and submitted code is in capitals.
	/// </summary>
	public void ActionInputFieldSubmitted()
	{
		FormatEnteredInviteCode();
	}
	
	public void ActionInputFieldChanged()
	{
		FormatEnteredInviteCode();
	}
	
	private string GetInputFieldText()
	{
		UIInput input = InviteCodeInputGo.GetComponent<UIInput>();
		
		if(input)
			return input.value;
		
		return null;
	}
	
	private void SetInputFieldText(string text)
	{
		if(InviteCodeInputGo)
		{
			UIInput input = InviteCodeInputGo.GetComponent<UIInput>();
			if(input){
				input.value = text;
				input.UpdateLabel();
			}
		}
	}
	
	private void FormatEnteredInviteCode()
	{
		string enteredText = GetInputFieldText();
		// The text is written back through SetInputFieldText, so the typed text is replaced by its
		// upper-case form: abc12 becomes ABC12.
		SetInputFieldText(enteredText.ToUpper());
	}
}
