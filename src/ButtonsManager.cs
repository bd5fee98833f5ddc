/*
 * Gates button input through shared static flags. ButtonDown clears CanClick and raises
 * OnCanClick. ButtonUp and ButtonClick start a coroutine that restores both flags after
 * waitingTimer seconds and raises the event again.
 */
using CustomTools.Extensions.Core.Action;
using UnityEngine;
using System;
using System.Collections;

public class ButtonsManager : MonoBehaviour {
    public static ButtonsManager Instance;
    public static bool CanClick;
    public static bool ButtonClicked;

    public static event Action<bool> OnCanClick;
    public static GuiButton ClickedGuiButton;

    [SerializeField] private float waitingTimer = 3f;
    private void Awake() {
        Instance = this;
        CanClick = true;
    }

    public void ButtonClick() {
        if(CanClick) {
            StartCoroutine(WaitAfterClick());
        }
    }

    public void ButtonDown() {
        ButtonClicked = true;
        CanClick = false;
        OnCanClick.SafeInvoke(CanClick);
    }

    public void ButtonUp() {
        StartCoroutine(WaitAfterClick());
    }

    IEnumerator WaitAfterClick() {
        // Real time is used, so the wait still ends while Time.timeScale is zero.
        yield return new WaitForSecondsRealtime(waitingTimer);
        CanClick = true;
        ButtonClicked = false;
        OnCanClick.SafeInvoke(CanClick);
    }
}
