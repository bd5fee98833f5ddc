/*
 * Runs the continue-offer screen. Opening it starts a five-second countdown drawn on a circle, and
 * both buttons ignore presses during the first second. Continue shows a rewarded video while
 * timeScale pauses the game. A completed view resumes play. A failed view, an unready video, the
 * No Thanks button or the countdown reaching zero end the game instead, unless continuing already
 * succeeded. The No Thanks path is what raises OnCloseButton.
 */
using System;
using System.Collections;
using CustomTools.Extensions.Core.Action;
using UnityEngine;
using UnityEngine.Events;

public class GuiContinueScreen : GuiBase
{
    [SerializeField] private ContinueCircleView continueCircleView;

    [SerializeField] private GuiMainController guiMainController;
    
    public event Action OnCloseButton;
    
    private const float continueTime = 5f;

    private const float noThanksTime = 1f;

    private bool isContinueWasPressed;

    private Coroutine continueCoroutine;

    private float timeWhenContinueScreenOpened;
    
    private bool IsButtonCanBePressed()
    {
        // Time.time is measured in seconds. If the screen opened at 12.0, a press at 12.4 is
        // ignored and a press at 13.0 goes through.
        return Time.time - timeWhenContinueScreenOpened >= noThanksTime;
    }

    public override void SetActive(bool status, float delay = 0)
    {
        base.SetActive(status, delay);
        
        if (status)
        {
            // The handle is kept so NoThanksButton can stop this countdown. Each opening starts a
            // fresh one.
            continueCoroutine = StartCoroutine(ContinueCoroutine());
            isContinueWasPressed = false;
            timeWhenContinueScreenOpened = Time.time;
        }
    }

    private IEnumerator ContinueCoroutine()
    {
        var timer = 0f;
        
        while (timer < continueTime)
        {
            // The fill runs from 1 down toward 0. At timer 2.5 it shows 0.5.
            continueCircleView.FillAmount = 1f - (timer / continueTime);

            timer += Time.deltaTime;
            timer = Mathf.Clamp(timer, 0f, continueTime);

            yield return null;
        }
        
        // This is reached after five seconds of scaled time, well past the press guard, so the
        // offer is declined automatically.
        NoThanksButton();
    }
    
    public void NoThanksButton()
    {
        if (!IsButtonCanBePressed())
        {
            return;
        }
        
        StopCoroutine(continueCoroutine);

        // If the ad was watched and play resumed, this step skips ending the game and only closes.
        if (!isContinueWasPressed)
        {
            guiMainController.StopGameFromContinueScreen();
            
            AnalyticsManager.Instance.LogOfferContinueForRewardedAd(false);
        }
        
        OnCloseButton.SafeInvoke();
    }

    public void ContinueButton()
    {
        if (!IsButtonCanBePressed())
        {
            return;  
        }
        
        if (adManager.IsRewardedVideoReady())
        {
            adManager.RewardedAdWatched.AddListener(OnRewardedAdWatched);
            adManager.ShowRewardedVideo();

            // A timeScale of 0 also makes Time.deltaTime 0, so the countdown freezes while the
            // video plays.
            Time.timeScale = 0f;
        }
        else
        {
            NoThanksButton();
        }
    }

    private void OnRewardedAdWatched(bool status)
    {
        Time.timeScale = 1f;
        if (status)
        {
            isContinueWasPressed = true;

            guiMainController.ContinueGameFromContinueScreen();
            
            AnalyticsManager.Instance.LogOfferContinueForRewardedAd(true);
        }
        else
        {
            NoThanksButton();
        }
        
        // The listener is removed after each result, so a later video does not call back into this
        // screen.
        adManager.RewardedAdWatched.RemoveListener(OnRewardedAdWatched);
    }
}
