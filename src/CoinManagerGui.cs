/*
 * Runs the coin-pack shop panel. CreateView fills four CoinProductGui slots from the coin-pack
 * products that the IAB controller lists, matching each by product ID, and starts a flag sway
 * animation 0.6 s later. The close, free-credits and purchase actions first close the panel
 * through GUIController, then use a 0.5 s Invoke to open the next screen: the purchase flow, the
 * IAB feedback panel or the free-credits panel. The product picked for purchase waits in
 * currentProduct until the delayed purchase call reads it.
 */
using UnityEngine;
using System.Collections.Generic;

public class CoinManagerGui : GUIPanelView
{
	public CoinProductGui CoinProductGuiSmall;
	public CoinProductGui CoinProductGuiMedium;
	public CoinProductGui CoinProductGuiBig;
	public CoinProductGui CoinProductGuiHuge;
		
	public Transform Flag1, Flag2;

	/// <summary>
	/// Gates the sway in Update. StartFlagAnimation sets it and OnDisable clears it, so a reopened
	/// panel stays still until the next delayed start.
	/// </summary>
	private bool animateFlag = false;
	
	private float animationTime = 0.0f;
	
	private IABItem currentProduct;
	
	private void OnDisable()
	{
		animateFlag = false;
	}
	
	private void Update()
	{
		if (animateFlag)
		{
			// Elapsed time drives the per-frame steps. Cos and Sin of animationTime*3 repeat about
			// every 2.09 s, giving a rotation step of at most 0.08 degrees and a vertical step of
			// at most 0.0003 units.
			animationTime += Time.deltaTime;
			
			Flag1.Rotate(Vector3.back, Mathf.Cos(animationTime * 3) * 0.08f);
			Flag1.Translate(new Vector3(0, Mathf.Sin(animationTime * 3) * 0.0003f, 0));
			// x is pinned to -110 after each step so the flag only drifts vertically; Flag2 is
			// pinned to 110 in the same way.
			Flag1.transform.localPosition = new Vector3(-110, Flag1.transform.localPosition.y, Flag1.transform.localPosition.z);

			Flag2.Rotate(Vector3.back, Mathf.Cos(animationTime * 3) * 0.08f);
			Flag2.transform.localPosition = new Vector3(110, Flag2.transform.localPosition.y, Flag2.transform.localPosition.z);
			Flag2.Translate(new Vector3(0, Mathf.Sin(animationTime * 3) * 0.0003f, 0));
		}
	}
	
	protected override void CreateView()
	{
		// The sway starts by name after 0.6 s, once the panel is set up.
		Invoke("StartFlagAnimation",0.6f);
		
		List<IABItem> coinpacks = IABController.Instance.GetInAppProductListOfIabCategory(Enums.IABCategory.Coinpack);
		
		foreach(IABItem product in coinpacks)
		{
			switch (product.ProductID) {
			case "hifrog.coinpack.small":
				CoinProductGuiSmall.SetupCoinpack(product);
				break;
			case "hifrog.coinpack.medium":
				CoinProductGuiMedium.SetupCoinpack(product);
				break;
			case "hifrog.coinpack.big":
				CoinProductGuiBig.SetupCoinpack(product);
				break;
			case "hifrog.coinpack.huge":
				CoinProductGuiHuge.SetupCoinpack(product);
				break;
			// The special pack gets no slot and is skipped without the log message that unknown
			// IDs produce.
			case "hifrog.coinpack.special":
				break;
			default:
				DebugController.Log(product.ProductID + " gui can't be created!");
				break;
			}
		}
	}
	
	void StartFlagAnimation()
	{
		// Rotation and position go back to a fixed pose at y -200 and time restarts at 0, so every
		// opening sways from the same start.
		Flag1.transform.localEulerAngles = Vector3.zero;
		Flag1.transform.localPosition = new Vector3(-110, -200, Flag1.transform.localPosition.z);
		
		Flag2.transform.localEulerAngles = Vector3.zero;
		Flag2.transform.localPosition = new Vector3(110, -200, Flag2.transform.localPosition.z);
		
		animationTime = 0;
		animateFlag = true;
	}
	
	private void CloseView(bool showGUI)
	{
		GUIController.Instance.CloseFullScreenPanel(gameObject, showGUI);
	}
	
	public void ActionClose()
	{
		CloseView(true);
	}
	
	public void ActionFreeCredits()
	{
		CloseView(false);
		
		// The free-credits panel opens 0.5 s after the close request.
		Invoke("OpenFreeCreditis", 0.5f);
	}
	
	/// <summary>
	/// Unsupported IAB or no network leads to the feedback panel; otherwise the purchase is
	/// started. Every path closes this panel with showGUI true, and the delayed Invoke runs after
	/// that close.
	/// </summary>
	public void ActionPurchaseProduct(IABItem product)
	{	
		currentProduct = product;
		
		if (IABController.Instance.IsIabSupported())
		{
			if(Application.internetReachability == NetworkReachability.NotReachable)
			{
				Invoke("OpenIabFeedback", 0.5f);      
			}
			else
			{
				Invoke("OpenPurchaseAfterClosingCoinPanel", 0.5f);      
			}
		}
		else
		{
			Invoke("OpenIabFeedback", 0.5f);                      
		}
		
		CloseView(true);
	}
	
	private void OpenPurchaseAfterClosingCoinPanel()
	{
		// Reads the product stored by ActionPurchaseProduct before the delay.
		IABController.Instance.Purchase(currentProduct.ProductID);
	}
	
	private void OpenIabFeedback()
	{
		GUIController.Instance.OpenIabFeedbackGui();
	}
	
	private void OpenFreeCreditis()
	{
		GUIController.Instance.OpenFreeCreditsPanel();
	}
}
