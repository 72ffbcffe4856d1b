/*
 * Shows banner and full-screen ads through Appodeal, and switches to AdMob for a format once
 * Appodeal reports that format failed to load. Nothing runs until Initialize succeeds, and it
 * succeeds only after enough game starts. Appodeal callbacks on this object set per-format failure
 * flags, and ShowBanner and ShowFullScreen read those flags to pick a network. Banner display is
 * retried by a delayed coroutine, and each load or shown callback cancels any pending retry.
 */
using System;
using System.Collections;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using GoogleMobileAds.Api;
using UnityEngine;

public class AdManager : MonoSingleton<AdManager>, IBannerAdListener, IInterstitialAdListener
{
    private const int InterstitialType = 1;
    private const int VideoType = 2;
    private const int BannerType = 4;
    private const int AllAdTypes = 127;

    private bool _initialized = false;
    private int _fullScreenIndex;
    private GameManager _gameManager;
    private DateTime _lastTime;

    private BannerView _bannerView;
    private InterstitialAd _interstitial;

    private DateTime _nowTime;
    private AdRequest _request;
    /// <summary>
    /// Once set, the banner goes through _bannerView instead of Appodeal, and no shown code clears
    /// this flag.
    /// </summary>
    private bool _appodealBannerFailedToLoad;
    private bool _appodealFullscreenFailedToLoad;
    /// <summary>
    /// True while a banner is on screen, so ShowBanner does nothing until HideBanner resets it.
    /// </summary>
    public bool Received { get; private set; }

    public void Initialize()
    {
        if (_initialized)
            return;
        Debug.Log("ADMANAGER");
        _gameManager = MonoSingleton<GameManager>.Instance;
        Debug.Log("GAME START COUNT" + _gameManager.GamesStartCount);
        // Returning here leaves _initialized false, so a later call checks the count again.
        if (_gameManager.GamesStartCount < 20)
        {
            Debug.Log("RETURNING");
            return;
        }

        _nowTime = DateTime.Now;
        // Because _lastTime starts at init time, the first full-screen ad can show only three
        // minutes after initialization.
        _lastTime = _nowTime;
        _initialized = true;

        _request = new AdRequest.Builder().Build();
        Appodeal.disableNetwork("applovin");
        Appodeal.disableNetwork("smaato");
       
        Appodeal.setAutoCache(AllAdTypes, true);
        Appodeal.setBannerCallbacks(this);
        Appodeal.setInterstitialCallbacks(this);

        Appodeal.initialize("YOUR_APPODEAL_APP_KEY");
        Received = false;
    }

    public IEnumerator ShowAdsAfterTime(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        ShowBanner();
    }

    public void ShowFullScreen()
    {
        if (!_initialized)
            return;
        _nowTime = DateTime.Now;
        // Calls within three minutes of the last accepted call are dropped and do not advance
        // _fullScreenIndex.
        if ((_nowTime - _lastTime).TotalMinutes < 3)
            return;
        _lastTime = _nowTime;
        _fullScreenIndex++;
        if (!_appodealFullscreenFailedToLoad)
        {
            // Every third accepted call shows video: indexes 1 and 2 show an interstitial, index 3
            // shows a video.
            var showVideo = _fullScreenIndex % 3 == 0;
            if (showVideo)
            {
                Appodeal.show(VideoType);
            }
            else
            {
                Appodeal.show(InterstitialType);
            }
        }
        else
        {
            if(_interstitial!=null)
                _interstitial.Show();
            // An AdMob interstitial shows once. Appodeal is asked again: a load clears the failure
            // flag, and another failure builds a fresh AdMob interstitial.
            _interstitial = null;
            Appodeal.cache(InterstitialType);
        }
    }

    private void ShowBanner()
    {
        if (!_initialized)
            return;
        // Initialize already requires at least 20 starts, so this check only matters with a lower
        // count.
        if (_gameManager.GamesStartCount < 4)
            return;
        if (Received)
            return;
        
        // If the AdMob banner is not built yet, nothing shows; its AdLoaded handler calls back in
        // here.
        if (_appodealBannerFailedToLoad)
        {
            if (_bannerView != null)
            {
                Debug.Log("SHOWING ADMOB BANNER");
                _bannerView.Show();
                Received = true;
            }
        }
        else if(Appodeal.isLoaded(BannerType))
        {
            Debug.Log("SHOWING APPODEAL BANNER");
            Appodeal.show(BannerType);
        }
    }

    public void HideBanner()
    {
        if (!_initialized)
            return;
        if (_appodealBannerFailedToLoad)
        {
            if (_bannerView != null)
            {
                _bannerView.Hide();
            }
        }
        else
        {
            Appodeal.hide(BannerType);
        }
        // Cleared for both networks, so the next ShowBanner can display again.
        Received = false;
    }

    public void onBannerFailedToLoad()
    {
        Debug.Log("BANNER FAILED TO LOAD");
        _appodealBannerFailedToLoad = true;
        
        if (_bannerView == null)
        {
            _bannerView = new BannerView("YOUR_ADMOB_BANNER_UNIT_ID", AdSize.SmartBanner,
                AdPosition.Bottom);
            _bannerView.LoadAd(_request);
            _bannerView.AdLoaded += OnBannerLoaded;
        }
        // Keeps only one pending retry: each failure restarts the 8-second wait.
        StopAllCoroutines();
        StartCoroutine(ShowAdsAfterTime(8f));
    }

    public void onInterstitialFailedToLoad()
    {
        // The AdMob interstitial is built once and then reused until ShowFullScreen clears it.
        _appodealFullscreenFailedToLoad = true;
        if (_interstitial == null)
        {
            _interstitial = new InterstitialAd("YOUR_ADMOB_INTERSTITIAL_UNIT_ID");
            _interstitial.LoadAd(_request);
        }
    }

    public void onBannerLoaded()
    {
        // A loaded Appodeal banner makes the pending delayed retry unnecessary.
        StopAllCoroutines();
        Debug.Log("APPODEAL BANNER LOADED");
        ShowBanner();
    }
    
    public void OnBannerLoaded(object sender, EventArgs args)
    {
        // Called when the AdMob banner loads, which lets ShowBanner show it right away.
        StopAllCoroutines();
        ShowBanner();
    }

    public void onBannerShown()
    {
        // Marks the banner as shown, so later ShowBanner calls return early.
        StopAllCoroutines();
        Debug.Log("APPODEAL BANNER SHOWN");
        Received = true;
    }

    public void onInterstitialClosed()
    {
        // Caches the next interstitial right after one closes, so it is ready for the next
        // accepted call.
        Appodeal.cache(InterstitialType);
    }

    public void OnApplicationQuit()
    {
        if (!_initialized)
            return;
        // Hides Appodeal ads only if it reports something loaded; AdMob objects are destroyed
        // separately below.
        if (Appodeal.isLoaded(AllAdTypes))
        {
            Debug.Log("ADS HIDE ALL");
            Appodeal.hide(AllAdTypes);
        }

        if (_bannerView != null)
            _bannerView.Destroy();
        if(_interstitial!=null)
            _interstitial.Destroy();
    }

    public void onInterstitialLoaded()
    {
        // A fresh Appodeal load sends full-screen ads back to Appodeal.
        _appodealFullscreenFailedToLoad = false;
    }

    public void onBannerClicked()
    {
    }

    public void onInterstitialShown()
    {
    }

    public void onInterstitialClicked()
    {
    }
}
