/*
 * Registers a handler for attribution responses. When a response names the LovooMale tracker, the
 * handler sets the flag and shows an interstitial. ReceiveCallback must run first, or
 * ResponseDelegate never fires.
 */
using com.adjust.sdk;
using UnityEngine;

public class AdjustIoController : MonoBehaviour
{
    public static AdjustIoController Instance;
    public bool IsLovooMale;

    void Awake()
    {
        Instance = this;
    }
    public void ReceiveCallback()
    {
        Adjust.setResponseDelegate(ResponseDelegate, "Adjust");
    }

    public void ResponseDelegate(ResponseData responseData)
    {
        if (LaunchController.Instance.Ads.ShowInterstitialForLovooMale &&
            PlayerPrefs.GetInt("CheckPoint", -1) == -1 && responseData.trackerName != null && responseData.trackerName.Equals("LovooMale"))
        {
            IsLovooMale = true;
            GoogleMobileAdsController.Instance.ShowInterstitial();
        }
    }
}
