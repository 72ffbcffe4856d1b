// Stand-in for the Appodeal ad service's callback interfaces, with the members AdManager
// implements.
namespace AppodealAds.Unity.Common
{
    public interface IBannerAdListener
    {
        void onBannerLoaded();

        void onBannerFailedToLoad();

        void onBannerShown();

        void onBannerClicked();
    }

    public interface IInterstitialAdListener
    {
        void onInterstitialLoaded();

        void onInterstitialFailedToLoad();

        void onInterstitialShown();

        void onInterstitialClosed();

        void onInterstitialClicked();
    }
}
