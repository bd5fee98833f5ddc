/*
 * Popup that shows a random localized line and offers a choice: lose the run, or watch a rewarded
 * video to continue. Showing it pauses the banner ad, and each way out resumes the banner and
 * raises the static OnClose event. A watched video continues the game through GuiMainController. A
 * failed video, or none ready, sends the player to the loose screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using CustomTools.Extensions.Core.Action;

public class GuiPoliceDialog : GuiPopup
{
    public static event Action OnClose;

    [SerializeField]
    private Button loseButton;
    [SerializeField]
    private Button addsButton;
    [SerializeField]
    private Text dialogText;

    [SerializeField]
    private string[] dialogs = new string[0];

    private GuiMainController guiMainController;

    private void Awake()
    {
        loseButton.onClick.AddListener(Loose);
        // Looked up while active: the video may end after the dialog has hidden itself, and an
        // inactive object's parent lookup finds nothing.
        guiMainController = GetComponentInParent<GuiMainController>();
    }

    public override void SetActive(bool status, float delay = 0)
    {
        if (status)
        {
            SetRandomDialog();
        }
        SetPopupActive(status);
    }

    private void SetRandomDialog()
    {
        // Random.Range with integers excludes the upper bound, so any entry from 0 to Length - 1
        // can be chosen.
        dialogText.text = LocalizationManager.GetText(dialogs[UnityEngine.Random.Range(0, dialogs.Length)]);
        adManager.PauseBanner();
        // The ad button appears only when a continue is allowed and a video is loaded.
        addsButton.gameObject.SetActive(gameController.IsContinueAvailable && adManager.IsRewardedVideoReady());
    }

    private void Loose()
    {
        GameController.Instance.ShowLooseScreen();
        SetActive(false);
        OnClose.SafeInvoke();
        adManager.ContinueBanner();
    }

    public void WatchAdds()
    {
        SetActive(false);
        OnClose.SafeInvoke();
        adManager.ContinueBanner();
        if (adManager.IsRewardedVideoReady())
        {
            adManager.RewardedAdWatched.AddListener(OnRewardedVideoWatched);
            adManager.ShowRewardedVideo();
        }
        else
        {
            Loose();
        }
    }

    private void OnRewardedVideoWatched(bool status)
    {
        if (status)
        {
            guiMainController.ContinueGame();
        }
        else
        {
            GameController.Instance.ShowLooseScreen();
        }
        // Removed after one result so a later video does not run this handler again.
        adManager.RewardedAdWatched.RemoveListener(OnRewardedVideoWatched);
    }
}
