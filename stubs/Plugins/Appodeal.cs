// Stand-in for the Appodeal ad plug-in (not its code): no network and no ads; initialize marks the
// asked types loaded, and show prints the ad and calls its listener as the service would.
using AppodealAds.Unity.Common;
using UnityEngine;

namespace AppodealAds.Unity.Common
{
    public interface IBannerAdListener
    {
        void onBannerLoaded(bool precache);
        void onBannerFailedToLoad();
        void onBannerShown();
        void onBannerClicked();
    }

    public interface IInterstitialAdListener
    {
        void onInterstitialLoaded(bool isPrecache);
        void onInterstitialFailedToLoad();
        void onInterstitialShown();
        void onInterstitialClosed();
        void onInterstitialClicked();
    }

    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoLoaded();
        void onRewardedVideoFailedToLoad();
        void onRewardedVideoShown();
        void onRewardedVideoFinished(int amount, string name);
        void onRewardedVideoClosed(bool finished);
    }
}

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int INTERSTITIAL = 1;
        public const int BANNER_BOTTOM = 2;
        public const int REWARDED_VIDEO = 4;

        /// <summary>
        /// Cleared by a test to have no rewarded video to load.
        /// </summary>
        public static bool RewardedVideoFill = true;

        private static int loadedTypes;
        private static IBannerAdListener bannerListener;
        private static IInterstitialAdListener interstitialListener;
        private static IRewardedVideoAdListener rewardedVideoListener;

        public static void disableWriteExternalStoragePermissionCheck()
        {
        }

        public static void setBannerAnimation(bool value)
        {
        }

        public static void setBannerCallbacks(IBannerAdListener listener)
        {
            bannerListener = listener;
        }

        public static void setInterstitialCallbacks(IInterstitialAdListener listener)
        {
            interstitialListener = listener;
        }

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener)
        {
            rewardedVideoListener = listener;
        }

        public static void initialize(string appKey, int adTypes)
        {
            loadedTypes |= adTypes;
        }

        public static void onResume()
        {
        }

        public static bool isLoaded(int adTypes)
        {
            if ((adTypes & REWARDED_VIDEO) != 0 && !RewardedVideoFill) return false;
            return (loadedTypes & adTypes) == adTypes;
        }

        public static bool canShow(int adTypes)
        {
            return isLoaded(adTypes);
        }

        public static void show(int adTypes)
        {
            if (!isLoaded(adTypes)) return;
            Debug.Log("Appodeal: show " + Name(adTypes));
            switch (adTypes)
            {
                case BANNER_BOTTOM:
                    bannerListener?.onBannerShown();
                    break;
                case INTERSTITIAL:
                    interstitialListener?.onInterstitialShown();
                    // Closed follows shown at once here; the real plug-in calls it only when the
                    // user dismisses the ad.
                    interstitialListener?.onInterstitialClosed();
                    break;
                case REWARDED_VIDEO:
                    rewardedVideoListener?.onRewardedVideoShown();
                    // The reward is fixed at 1 named reward here; the real service passes the
                    // amount and name set for the placement.
                    rewardedVideoListener?.onRewardedVideoFinished(1, "reward");
                    rewardedVideoListener?.onRewardedVideoClosed(true);
                    break;
            }
        }

        public static void hide(int adTypes)
        {
            // This stub only prints, unlike the real plug-in, which removes the shown banner.
            Debug.Log("Appodeal: hide " + Name(adTypes));
        }

        private static string Name(int adTypes)
        {
            switch (adTypes)
            {
                case INTERSTITIAL: return "INTERSTITIAL";
                case BANNER_BOTTOM: return "BANNER_BOTTOM";
                case REWARDED_VIDEO: return "REWARDED_VIDEO";
                default: return adTypes.ToString();
            }
        }
    }
}
