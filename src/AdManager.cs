/*
 * Wraps the Appodeal SDK as a singleton kept across scene loads. Start registers this object for
 * banner, rewarded and interstitial callbacks and initializes all three ad types. Each load of the
 * scene with build index 1 starts a coroutine that re-shows the bottom banner every 7.5 seconds,
 * unless ads are off. The ads-off state lives in PlayerPrefs, so it survives restarts; it blocks
 * banners and interstitials but not rewarded video. Interstitials between sessions are rationed by
 * a call counter and a time cooldown, and a finished rewarded video makes the next due
 * interstitial be skipped.
 */
using System.Collections;
using System.Collections.Generic;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

/// <summary>
/// Carries whether the rewarded video was watched to the end; raised from onRewardedVideoClosed.
/// </summary>
public class RewardedAdWatchedUnityEvent : UnityEvent<bool>
{
}

public class AdManager : MonoBehaviour, IBannerAdListener, IRewardedVideoAdListener, IInterstitialAdListener
{
    /// <summary>
    /// Set by every Awake without a duplicate check, so the most recently awakened AdManager is the
    /// one reached through it.
    /// </summary>
    public static AdManager Instance;
    public RewardedAdWatchedUnityEvent RewardedAdWatched = new RewardedAdWatchedUnityEvent();

    private const string PlayerAdsOffKey = "PlayerAdsOffStatus";

    public bool IsAdsTurnedOff
    {
        // Read from PlayerPrefs on each access; an unset key reads as an empty string, so ads
        // count as on until TurnOffAds runs.
        get { return PlayerPrefs.GetString(PlayerAdsOffKey) == "off"; }
    }

    private int sessionsAmountWithoutAds;

    /// <summary>
    /// Persists permanently and stops and hides a banner that is already showing.
    /// </summary>
    public void TurnOffAds()
    {
        // Must run before the key is written: PauseBanner does nothing once IsAdsTurnedOff is
        // true, so swapping the two lines would leave the banner showing.
        PauseBanner();
        PlayerPrefs.SetString(PlayerAdsOffKey, "off");
    }

    private const float cooldownBetweenInterstitial = 90f;
    /// <summary>
    /// Number of ShowInterstitialBetweenGameSessions calls after which an interstitial is due,
    /// whatever the 90 s cooldown says.
    /// </summary>
    private const int cooldownBetweenSessions = 3;
    /// <summary>
    /// Starts one cooldown in the past so the time check passes on the first call: at Time.time 30,
    /// 30 - (-90) = 120 &gt; 90.
    /// </summary>
    private float lastShowTime = -cooldownBetweenInterstitial;

    /// <summary>
    /// Set after a finished rewarded video; it uses up the next due interstitial slot without
    /// showing anything.
    /// </summary>
    private bool isNeedToSkipNextInterstitial;

    private void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void PauseBanner()
    {
        if (!IsAdsTurnedOff)
        {
            // StopAllCoroutines ends the ShowingBannerCoroutine loop, so its next show does not
            // undo the hide.
            StopAllCoroutines();
            Appodeal.hide(Appodeal.BANNER_BOTTOM);
        }
    }

    /// <summary>
    /// Like PauseBanner and OnGameSceneLoaded, does nothing while ads are turned off.
    /// </summary>
    public void ContinueBanner()
    {
        if (!IsAdsTurnedOff)
        {
            StartCoroutine(ShowingBannerCoroutine());
        }
    }

    // Use this for initialization
    void Start()
    {
        string appKey = "YOUR_APPODEAL_APP_KEY";

        Appodeal.disableWriteExternalStoragePermissionCheck();
        Appodeal.setBannerCallbacks(this);
        Appodeal.setBannerAnimation(false);
        Appodeal.setRewardedVideoCallbacks(this);
        Appodeal.setInterstitialCallbacks(this);

        Appodeal.initialize(appKey, Appodeal.BANNER_BOTTOM | Appodeal.INTERSTITIAL | Appodeal.REWARDED_VIDEO);

        SceneManager.sceneLoaded += OnGameSceneLoaded;
    }

    private void OnGameSceneLoaded(Scene sceneLoaded, LoadSceneMode arg1)
    {
        // The banner starts only when the scene with build index 1 loads, in place of a loop
        // still running from an earlier load.
        if (sceneLoaded.buildIndex == 1 && !IsAdsTurnedOff)
        {
            StopAllCoroutines();
            StartCoroutine(ShowingBannerCoroutine());
        }
    }

    private void OnApplicationFocus(bool hasFocus)
    {
        // Appodeal.onResume runs on every regain of focus; losing focus does nothing here.
        if (hasFocus)
            Appodeal.onResume();
    }

    public bool IsRewardedVideoReady()
    {
        return Appodeal.isLoaded(Appodeal.REWARDED_VIDEO);
    }

    public bool IsInterstitialReady()
    {
        return Appodeal.isLoaded(Appodeal.INTERSTITIAL);
    }

    public void ShowRewardedVideo()
    {
        // No IsAdsTurnedOff check, so rewarded video still shows after ads are turned off.
        Appodeal.show(Appodeal.REWARDED_VIDEO);
    }

    public void ShowInterstitial()
    {
        if (!IsAdsTurnedOff)
        {
            Appodeal.show(Appodeal.INTERSTITIAL);
        }
    }

    public void ShowInterstitialBetweenGameSessions()
    {
        sessionsAmountWithoutAds++;

        // Due by count on the third call since the last reset: 3 - 3 = 0 <= 0.
        bool isNeedToShowInterstitialInPeriod = cooldownBetweenSessions - sessionsAmountWithoutAds <= 0;
        // With a show at 30 s, calls at 50 s and 70 s pass neither gate (20 s and 40 s elapsed,
        // counter 1 and 2), while a third call at 80 s passes by count.
        bool isCooldownOn = Time.time - lastShowTime > cooldownBetweenInterstitial;

        if (IsInterstitialReady() && (isNeedToShowInterstitialInPeriod || isCooldownOn))
        {
            // Both gates reset even when the show is skipped below or blocked inside
            // ShowInterstitial because ads are off.
            lastShowTime = Time.time;
            sessionsAmountWithoutAds = 0;

            if (isNeedToSkipNextInterstitial)
            {
                isNeedToSkipNextInterstitial = false;
                return;
            }

            ShowInterstitial();
        }
    }

    public void SkipNextInterstitial()
    {
        isNeedToSkipNextInterstitial = true;
    }

    IEnumerator ShowingBannerCoroutine()
    {
        Appodeal.show(Appodeal.BANNER_BOTTOM);

        // After the first show request, polls every frame until canShow is true before the 7.5 s
        // cycle begins.
        while (!Appodeal.canShow(Appodeal.BANNER_BOTTOM))
        {
            yield return null;
        }

        while (true)
        {
            yield return new WaitForSeconds(7.5f);

            // Each cycle waits for canShow again, so a banner that cannot show delays the next
            // show rather than dropping it.
            while (!Appodeal.canShow(Appodeal.BANNER_BOTTOM))
            {
                yield return null;
            }

            Appodeal.show(Appodeal.BANNER_BOTTOM);
        }
    }

    /// <summary>
    /// The empty callback bodies only satisfy the listener interfaces.
    /// </summary>
    public void onBannerLoaded(bool precache)
    {
    }

    public void onBannerFailedToLoad()
    {
    }

    public void onBannerShown()
    {
    }

    public void onBannerClicked()
    {
    }

    public void onRewardedVideoLoaded()
    {
    }

    public void onRewardedVideoFailedToLoad()
    {
    }

    public void onRewardedVideoShown()
    {
    }

    public void onRewardedVideoFinished(int amount, string name)
    {
    }

    public void onRewardedVideoClosed(bool finished)
    {
        // The body is queued through UnityMainThreadDispatcher instead of running inside the SDK
        // callback, so RewardedAdWatched listeners run from that dispatcher's queue.
        UnityMainThreadDispatcher.Instance().Enqueue(() =>
        {
            RewardedAdWatched.Invoke(finished);

            if (finished)
            {
                // A fully watched video means the next interstitial that becomes due is dropped.
                SkipNextInterstitial();
            }
        });
    }

    public void onInterstitialLoaded(bool isPrecache)
    {
    }

    public void onInterstitialFailedToLoad()
    {
    }

    public void onInterstitialShown()
    {
    }

    public void onInterstitialClosed()
    {
    }

    public void onInterstitialClicked()
    {
    }
}
