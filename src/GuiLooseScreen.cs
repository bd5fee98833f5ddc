/*
 * Results screen shown after a run. It shows the score and a localized best-score line, and
 * forwards its four buttons as events. It asks the rate manager to try its screen whenever it is
 * shown or hidden. Half a second after results are set, it requests an interstitial ad between
 * sessions. Button clicks are ignored while the screen's transition animation is still running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CustomTools.Extensions.Core.Action;

public class GuiLooseScreen : GuiBase {

    [SerializeField]
    private Text resultsPoints;
    [SerializeField]
    private Text bestPointsAmountText;
    [SerializeField]
    private string bestPointsKey;

    [SerializeField]
    private Button missionButton;    
    [SerializeField]
    private Button storeButton;    
    [SerializeField]
    private Button playButton;
    [SerializeField]
    private Button closeButton; 

    public event Action OnMissionButtonClick;
    public event Action OnStoreButtonClick;
    public event Action OnPlayButtonClick;
    public event Action OnCloseButtonClick;
    

    private void Awake()
    {
        missionButton.onClick.AddListener(Mission_OnClick);
        storeButton.onClick.AddListener(StoreButton_OnClick);
        playButton.onClick.AddListener(PlayButton_OnClick);
        closeButton.onClick.AddListener(CloseButton_OnClick);
    }

    private void CloseButton_OnClick()
    {
        if (IsAnimationOver)
        {
            OnCloseButtonClick.SafeInvoke();
        }
    }

    private void Mission_OnClick()
    {
        if (IsAnimationOver)
        {
            OnMissionButtonClick.SafeInvoke();
        }
    }

    private void PlayButton_OnClick()
    {
        if (IsAnimationOver)
        {
            OnPlayButtonClick.SafeInvoke();
        }
    }

    private void StoreButton_OnClick()
    {
        if (IsAnimationOver)
        {
            OnStoreButtonClick.SafeInvoke();
        }
    }

    public override void SetActive(bool status, float delay = 0)
    {
        base.SetActive(status, delay);
        // Runs on both showing and hiding, because it follows the base call without checking
        // status.
        RateManager.Instance.TryShowRateScreen();
    }

    public void SetUpResults(int results, int bestResults)
    {
        resultsPoints.text = results.ToString();
        // The localized text is a format string, and the best result fills its first placeholder.
        bestPointsAmountText.text = string.Format(LocalizationManager.GetText(bestPointsKey), bestResults);
        StartCoroutine(TryToShowInterstitialAdBetweenSessions());
    }

    IEnumerator TryToShowInterstitialAdBetweenSessions()
    {
        // Uses scaled time, so a time scale of zero holds the ad request back.
        yield return new WaitForSeconds(0.5f);
        adManager.ShowInterstitialBetweenGameSessions();
    }
}
