/*
 * Rebuilds the product list each time it is enabled. It destroys existing rows, instantiates one
 * InAppProduct per default item, names each with a zero-padded index and fills it, then asks the
 * UIGrid to reposition.
 */
using UnityEngine;

public class IABProductListGUI : MonoBehaviour {

	#region Public
	
    public GameObject InAppProduct;
	public GameObject InAppProductList;
	
    #endregion

    #region Private

    private IABController iabController;

    #endregion

    #region Unity Methods

    private void Awake() {
        GameObject iabControllerGameObject = GameObject.FindGameObjectWithTag(Enums.Gameobjects.IABController.ToString());
        // If no object has the tag, iabController stays null.
        if (iabControllerGameObject != null) {
            iabController = iabControllerGameObject.GetComponent<IABController>();
        }
    }

    private void OnEnable() {
        SetInAppProducts();
    }

    #endregion

    #region Public Methods

    public void SetInAppProducts() {
        int i = 0;

        foreach (Transform child in InAppProductList.transform) {
            Destroy(child.gameObject);
        }
        foreach (IABItem IabItem in iabController.DefaultIABItems) {
            
            GameObject inAppProductGameObject = NGUITools.AddChild(InAppProductList, InAppProduct) as GameObject;

            // Indexes below 10 get a leading zero, for example 3 becomes "03_InAppProduct" and 12
            // becomes "12_InAppProduct", so names sort in order up to index 99.
            if (i < 10) {
                inAppProductGameObject.name = ("0" + i + "_InAppProduct");
            } else {
                inAppProductGameObject.name = (i + "_InAppProduct");
            }
            inAppProductGameObject.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);
            IABProductGUI product = inAppProductGameObject.GetComponent<IABProductGUI>();
            product.SetIABProduct(IabItem);
            i++;
        }

		// Repositions the grid once after all rows are added.
		InAppProductList.GetComponent<UIGrid>().repositionNow = true;
    }

    #endregion
}
