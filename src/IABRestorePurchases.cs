/*
 * Starts restoring completed purchases through IABController, then closes the enclosing shop panel
 * if this object sits under an IABShopGui.
 */
using UnityEngine;


public class IABRestorePurchases : MonoBehaviour {

	// restores completed transactions on Apple/IOS Devices
    public void ActionRestorePurchases() {
        IABController.Instance.RestoreCompletedTransactions();

        IABShopGui shopGUI = NGUITools.FindInParents<IABShopGui>(gameObject);
        if (shopGUI) {
            GUIController.Instance.CloseFullScreenPanel(shopGUI.gameObject, true, false, false, true);
        }
    }
}
