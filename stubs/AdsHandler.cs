// Stand-in for the ad service, which is not rebuilt here: it keeps whether the banner shows and logs
// each call.
using UnityEngine;

public class AdsHandler
{
    private static AdsHandler _Instance;
    public static AdsHandler Instance
    {
        get
        {
            if (_Instance == null)
                _Instance = new AdsHandler();
            return _Instance;
        }
    }

    public bool bannerShown;

    public void ShowBanner()
    {
        bannerShown = true;
        Debug.Log("Ads: banner shown");
    }

    public void HideBanner()
    {
        bannerShown = false;
        Debug.Log("Ads: banner hidden");
    }

    public void ShowInterstitial()
    {
        Debug.Log("Ads: interstitial shown");
    }
}
