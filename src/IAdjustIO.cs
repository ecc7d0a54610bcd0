/*
 * Forwards sales to Adjust while the AdjustIO tool flag is on, but never from the editor. Priced
 * items are reported as revenue and other sales as a plain event. The handler is attached only
 * while the component is enabled.
 */
using System.Collections.Generic;
using com.adjust.sdk;
using UnityEngine;

public class IAdjustIO : MonoBehaviour
{
    void OnEnable()
    {
        Analytics.OnSaleRaised += onSaleRaised;
    }

    void OnDisable()
    {
        Analytics.OnSaleRaised -= onSaleRaised;
    }

    private string language;

    private void Start()
    {
        language = Application.systemLanguage.ToString();
        language = WWW.EscapeURL(language);
    }

    private void onSaleRaised(string transactionID, string saleCategory, string itemName, int itemPrice, string itemCurrency, bool wasPromotion, string iabCategory)
    {
        if (LaunchController.Instance.AnalyticTools.AdjustIO)
        {
            Dictionary<string, string> cbParams = new Dictionary<string, string>(3);
            cbParams.Add("Name", itemName);
            cbParams.Add("Price", itemPrice.ToString());
            cbParams.Add("Currency", itemCurrency);
            cbParams.Add("Promotion", wasPromotion.ToString());

            if (!Application.isEditor)
            {
                // A price of 0 or less goes to trackEvent, using the transaction ID as the event
                // token and no parameters.
                if (itemPrice > 0)
                {
                    Adjust.trackRevenue(itemPrice, transactionID , cbParams);
                }
                else
                {
                    Adjust.trackEvent(transactionID, null);
                }
            }
        }
    }

}
