// Stand-in for the Appodeal ad service, which is not rebuilt here. Loads finish on a later frame
// and call back; each show and hide is printed. FailLoads makes every load fail, as when the
// service has no ads.
using AppodealAds.Unity.Common;
using UnityEngine;

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        // The ad type flags, as AdManager passes them.
        private const int Interstitial = 1;
        private const int Video = 2;
        private const int Banner = 4;

        private static IBannerAdListener _bannerListener;
        private static IInterstitialAdListener _interstitialListener;
        private static int _autoCache;
        private static int _loaded;

        public static bool FailLoads { get; set; }

        /// <summary>
        /// Does nothing in this stub, while the real SDK stops using the named ad network.
        /// </summary>
        public static void disableNetwork(string network)
        {
        }

        public static void setAutoCache(int adTypes, bool autoCache)
        {
            _autoCache = autoCache ? adTypes : 0;
        }

        public static void setBannerCallbacks(IBannerAdListener listener)
        {
            _bannerListener = listener;
        }

        public static void setInterstitialCallbacks(IInterstitialAdListener listener)
        {
            _interstitialListener = listener;
        }

        /// <summary>
        /// The key is ignored here, and only a load of the auto-cached types is queued for the next
        /// frame, while the real SDK contacts its servers.
        /// </summary>
        public static void initialize(string appKey)
        {
            cache(_autoCache);
        }

        public static void cache(int adTypes)
        {
            Host.NextFrame(() => Load(adTypes & (Interstitial | Video | Banner)));
        }

        public static bool isLoaded(int adTypes)
        {
            return (_loaded & adTypes) != 0;
        }

        public static bool show(int adTypes)
        {
            var type = adTypes & _loaded;

            if ((type & Banner) != 0)
            {
                Debug.Log("APPODEAL shows a banner");
                _bannerListener?.onBannerShown();
            }
            else if ((type & (Interstitial | Video)) != 0)
            {
                Debug.Log("APPODEAL shows a full-screen " + ((type & Interstitial) != 0 ? "interstitial" : "video"));
                _loaded &= ~type;
                _interstitialListener?.onInterstitialShown();
                Host.NextFrame(() => _interstitialListener?.onInterstitialClosed());
            }

            return type != 0;
        }

        public static void hide(int adTypes)
        {
            // Only prints, whatever types are passed, while the real SDK hides the ads of those
            // types.
            Debug.Log("APPODEAL hides its ads");
        }

        private static void Load(int adTypes)
        {
            if (FailLoads)
            {
                if ((adTypes & Banner) != 0)
                {
                    _bannerListener?.onBannerFailedToLoad();
                }

                if ((adTypes & Interstitial) != 0)
                {
                    _interstitialListener?.onInterstitialFailedToLoad();
                }

                return;
            }

            _loaded |= adTypes;

            if ((adTypes & Banner) != 0)
            {
                _bannerListener?.onBannerLoaded();
            }

            if ((adTypes & Interstitial) != 0)
            {
                _interstitialListener?.onInterstitialLoaded();
            }
        }

        /// <summary>
        /// A new launch of the app starts with nothing loaded and no callbacks.
        /// </summary>
        internal static void Reset()
        {
            _bannerListener = null;
            _interstitialListener = null;
            _autoCache = 0;
            _loaded = 0;
        }
    }
}
