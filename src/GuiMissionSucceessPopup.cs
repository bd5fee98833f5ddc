/*
 * Toast shown when a mission is done. Show sets the text, rebuilds child layouts to fit it, and
 * scales the popup in unless it is already showing. Two real-time seconds later it scales out. A
 * second Show during that time swaps the text and restarts the two-second timer.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GuiMissionSucceessPopup : GuiPopup
{
    [SerializeField]
    private Text doneMissionText;

    private bool showing;
    private LayoutGroup[] layouts = new LayoutGroup[0];

    private void Awake()
    {
        layouts = GetComponentsInChildren<LayoutGroup>();
        guiScaleAnimation = GetComponent<GuiScaleAnimation>();
    }

    public void Show(string doneMissionDecsription)
    {
        StopAllCoroutines();
        gameObject.SetActive(true);
        doneMissionText.text = doneMissionDecsription;
        foreach (var layout in layouts)
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(layout.GetComponent<RectTransform>());
        }

        if (!showing)
        {
            guiScaleAnimation.StartAnimation(true);
            showing = true;
        }
        StartCoroutine(Hide());
    }

    IEnumerator Hide()
    {
        // Uses real time, so the popup still hides when the game's time scale is zero.
        yield return new WaitForSecondsRealtime(2);       
        showing = false;
        guiScaleAnimation.StartAnimation(false);
    }
}
