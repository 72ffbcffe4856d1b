// Stand-in for Google's AdMob service, which is not rebuilt here: loads finish on a later frame,
// an interstitial shows once a load, and each show, hide and destroy is printed.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition
    {
        Bottom
    }

    public class BannerView
    {
        private readonly string _adUnitId;

        private readonly AdPosition _position;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            _adUnitId = adUnitId;
            _position = position;
        }

        public event EventHandler<EventArgs> AdLoaded;

        public void LoadAd(AdRequest request)
        {
            Host.NextFrame(() => AdLoaded?.Invoke(this, EventArgs.Empty));
        }

        public void Show()
        {
            Debug.Log("ADMOB shows banner " + _adUnitId + " at the " + _position);
        }

        public void Hide()
        {
            Debug.Log("ADMOB hides banner " + _adUnitId);
        }

        public void Destroy()
        {
            Debug.Log("ADMOB destroys banner " + _adUnitId);
        }
    }

    public class InterstitialAd
    {
        private readonly string _adUnitId;

        private bool _loaded;

        public InterstitialAd(string adUnitId)
        {
            _adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            Host.NextFrame(() => _loaded = true);
        }

        public void Show()
        {
            // A loaded interstitial shows once; another show needs another load.
            if (_loaded)
            {
                Debug.Log("ADMOB shows interstitial " + _adUnitId);
                _loaded = false;
            }
        }

        public void Destroy()
        {
            Debug.Log("ADMOB destroys interstitial " + _adUnitId);
        }
    }
}
