/*
 * Shows a rewarded-ad button that slides in from off-screen left once an ad is ready and jumps
 * back when it no longer is. Pressing it shows the ad, and a completed view adds 20 currency
 * through GameController.
 */
using UnityEngine;
using System.Collections;

public class GuiAnchorsForRewardedVideo : MonoBehaviour
{
    [SerializeField] private RectTransform rewardedButton;
    private AdManager adManager;
    private Vector2 startLocalPosition;
    private const int rewardAmount = 20;
    /// <summary>
    /// Start records the button's home position; until then, OnEnable must not reset against an
    /// unset position.
    /// </summary>
    private bool isLocalPositionWasSetUp;
    private bool isButtonReady;
    private const float animationTime = 1.5f;

    void Awake()
    {
        adManager = AdManager.Instance;
    }

    void Start()
    {
        startLocalPosition = rewardedButton.localPosition;
        isLocalPositionWasSetUp = true;
        ResetButton();
    }

    void OnEnable()
    {
        if (isLocalPositionWasSetUp)
        {
            ResetButton();
        }
    }

    /// <summary>
    /// Polls ad readiness every frame. A newly ready ad starts the slide-in, and a lost ad pulls
    /// the button back off-screen.
    /// </summary>
    void Update()
    {
            if (!isButtonReady)
            {
                if (adManager.IsRewardedVideoReady())
                {
                    StartRewardedButton();
                }
            }
            else if(!adManager.IsRewardedVideoReady())
            {
                ResetButton();
            }
    }

    void ResetButton()
    {
        isButtonReady = false;
        ResetPosition();
    }

    void ResetPosition()
    {
        // Places the button one button-width left of its home position.
        rewardedButton.localPosition = startLocalPosition - new Vector2(rewardedButton.rect.width, 0);
    }

    void StartRewardedButton()
    {
        isButtonReady = true;
        StartCoroutine(ButtonAnimation());
    }

    IEnumerator ButtonAnimation()
    {
        ResetPosition();
        yield return new WaitForSeconds(0.5f);
        float timer = 0;
        while (timer < animationTime)
        {
            yield return null;
            timer += Time.deltaTime;
            timer = Mathf.Clamp(timer, 0, animationTime);
            // Lerps from the current position with a factor that keeps growing. This eases the
            // movement and lands exactly on the home position when the timer reaches
            // animationTime.
            rewardedButton.localPosition = Vector2.Lerp(rewardedButton.localPosition, startLocalPosition, timer/animationTime);
        }
    }

    public void ShowAd()
    {
        // The listener removes itself after the first result, so each ShowAd grants at most one
        // reward.
        adManager.RewardedAdWatched.AddListener(GiveRewardForAdWatched);
        adManager.ShowRewardedVideo();
        StartCoroutine(ResetButtonAfterDelay());
    }

    void GiveRewardForAdWatched(bool status)
    {
        if (status)
        {
            GameController.Instance.AddCurrency(rewardAmount);
            AnalyticsManager.Instance.LogAnchorsForRewardedAd();
        }
        adManager.RewardedAdWatched.RemoveListener(GiveRewardForAdWatched);
    }

    IEnumerator ResetButtonAfterDelay()
    {
        ResetPosition();
        yield return new WaitForSeconds(1.0f);
        // Clearing the flag lets Update slide the button in again if another ad is ready.
        isButtonReady = false;
    }


}
