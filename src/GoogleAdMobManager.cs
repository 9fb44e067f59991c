/*
 * Wraps the AndroidAdMobController singleton for one banner and interstitial ads. Start sets the
 * ad unit IDs, subscribes to the interstitial events and creates a top-centred banner in banner1.
 * Callers go through GetInstance, which returns null until Awake has run. An interstitial is shown
 * as soon as it finishes loading, and the open flag tracks it until it closes.
 */
using UnityEngine;

public class GoogleAdMobManager : MonoBehaviour
{

    private static GoogleAdMobManager instance; 


    private const string MY_INTERSTISIALS_AD_UNIT_ID = "YOUR_INTERSTITIAL_AD_UNIT_ID";
    private const string MY_BANNERS_AD_UNIT_ID = "YOUR_BANNER_AD_UNIT_ID";


    public GoogleMobileAdBanner banner1;


    /// <summary>
    /// Set true once the first interstitial loads and never cleared here.
    /// </summary>
    private bool IsInterstisialsAdReady = false;
    private bool IsInterstisialsAdOpen = false;

    /// <summary>
    /// Returns the last instance that ran Awake.
    /// </summary>
    public static GoogleAdMobManager GetInstance()
    {
        return instance;
    }

    void Awake()
    {
        instance = this;
    }


    void Start()
    {
        SA_Singleton<AndroidAdMobController>.instance.Init(MY_BANNERS_AD_UNIT_ID);
        SA_Singleton<AndroidAdMobController>.instance.SetInterstisialsUnitID(MY_INTERSTISIALS_AD_UNIT_ID);
        SA_Singleton<AndroidAdMobController>.instance.OnInterstitialLoaded += OnInterstisialsLoaded;
        SA_Singleton<AndroidAdMobController>.instance.OnInterstitialOpened += OnInterstisialsOpen;
        SA_Singleton<AndroidAdMobController>.instance.OnInterstitialClosed += OnInterstisialsClosed;
        banner1 = SA_Singleton<AndroidAdMobController>.instance.CreateAdBanner(TextAnchor.UpperCenter, GADBannerSize.BANNER);
        banner1.OnLoadedAction += OnBannerLoaded;
    }


    /// <summary>
    /// True while the banner is on screen or an interstitial is open.
    /// </summary>
    public bool IsAdsOpened()
    {
        if (banner1 != null && banner1.IsOnScreen)
        {
            return true;
        }
        if (IsInterstisialsAdOpen)
        {
            return true;
        }
        return false;
    }

    public bool IsAdsReady()
    {
        if (IsInterstisialsAdReady)
        {
            return true;
        }
        return false;
    }

    public void LoadInterstitialAd()
    {
         SA_Singleton<AndroidAdMobController>.instance.LoadInterstitialAd();
    }

    public void ShowInterstitialAd()
    {
         SA_Singleton<AndroidAdMobController>.instance.ShowInterstitialAd();
    }

    /// <summary>
    /// An existing banner is only moved and shown; a new one is created as a medium rectangle at
    /// the given coordinates.
    /// </summary>
    public void CreateBannerCustomPos(int _x, int _y)
    {
        if (banner1 != null)
        {
            BannerShow(_x, _y);
            return;
        }
        this.banner1 = SA_Singleton<AndroidAdMobController>.instance.CreateAdBanner(_x, _y, GADBannerSize.MEDIUM_RECTANGLE);
    }

    public void BannerHide()
    {
        if (banner1 == null)
        {
            return;
        }
        banner1.Hide();

    }

    public void BannerShow()
    {
        if (banner1 == null)
        {
            return;
        }
        banner1.Show();
    }

    private void BannerShow(int _x, int _y)
    {
        if (banner1 == null)
        {
            return;
        }
        banner1.SetBannerPosition(_x, _y);
        banner1.Show();
    }

    private void BannerRefresh()
    {
        banner1.Refresh();
    }

    /// <summary>
    /// Destroying by id and nulling banner1 makes BannerShow and BannerHide do nothing until a
    /// banner is created again.
    /// </summary>
    public void BannerDestrouy()
    {
        if (banner1 == null)
        {
            return;
        }
        SA_Singleton<AndroidAdMobController>.instance.DestroyBanner(banner1.id);
        banner1 = null;
    }


    private void OnBannerLoaded(GoogleMobileAdBanner eventBanner)
    {
    }

    /// <summary>
    /// Shows the interstitial immediately, so loading it is effectively a request to display it.
    /// </summary>
    private void OnInterstisialsLoaded()
    {
        ShowInterstitialAd();
        IsInterstisialsAdReady = true;
    }

    private void OnInterstisialsOpen()
    {
        IsInterstisialsAdOpen = true;
    }

    private void OnInterstisialsClosed()
    {
        // A nonzero "Ads" player pref skips ads throughout, so the banner is only restored when
        // ads are on.
        if (PlayerPrefs.GetInt("Ads", 0) == 0)
        {
            BannerShow();
        }

        IsInterstisialsAdOpen = false;
    }
}
