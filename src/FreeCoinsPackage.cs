using UnityEngine;

/// <summary>
/// Gotta put this script on the free coins package label.
/// </summary>
public class FreeCoinsPackage : MonoBehaviour {
    //We need the go to close it.
    private GameObject shopGo;
	
	private void Awake () {
        //Search for parent.
        SearchShopGo();
    }


    //Search for parent
    private void SearchShopGo() {
        IABShopGui shopGui = NGUITools.FindInParents<IABShopGui>(gameObject);
        if (shopGui != null) {
            // Leaves shopGo null when no IABShopGui is above this label; ActionGotoFreeCoins
            // searches again before using it.
            shopGo = shopGui.gameObject;
        }
    }


    //Method is called to close the ships and then open the panel.
    public void ActionGotoFreeCoins() {
        if (!shopGo) { //Sometimes, I do not know why.
            SearchShopGo();
        }

        // If the search fails again, null is passed on to CloseFullScreenPanel.
        GUIController.Instance.CloseFullScreenPanel(shopGo, true, false, false, true);

        //Small delay.
        Invoke("InvokeFreeCredits", 1f);
    }

    private void InvokeFreeCredits() {
        GUIController.Instance.OpenFreeCreditsPanel();
    }
}
