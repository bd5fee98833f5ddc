/*
 * Drives one page dot in the daily bonus pager. Init stores the dot's zero-based index.
 * UpdateSelect resizes and recolors the dot for the selected or unselected state. A button click
 * passes the index out through OnClick. Index 6 also controls a last-day reward bubble, which
 * shows while that dot is unselected.
 */
using System;
using CustomTools.Extensions.Core.Action;
using UnityEngine;
using UnityEngine.UI;

public class GuiBonusPageView : MonoBehaviour
{
    private int pageNumber;

    private Button button;
    [SerializeField] private Image lastDayRewardBubble;

    [SerializeField] private Color selectPageColor;
    [SerializeField] private Color unSelectPageColor;
    
    [SerializeField] private int selectSize;
    [SerializeField] private int unSelectSize;

    public event Action<int> OnClick;

    private void Awake()
    {
        // The Button is fetched here, so the click listener is wired before any Init call.
        button = GetComponent<Button>();
        button.onClick.AddListener(OnClickUpdate);
        lastDayRewardBubble.gameObject.SetActive(false);
    }

    public void Init(int number)
    {
        pageNumber = number;
        // Index 6 is the seventh dot. Its bubble turns on unless the current bonus number is
        // exactly 7: with bonus number 3 it shows, with 7 it stays hidden.
        if (pageNumber == 6 &&
            lastDayRewardBubble != null &&
            DailyBonusManager.Instance.CurrentDailyBonusNumber != pageNumber + 1)
        {
            lastDayRewardBubble.gameObject.SetActive(true);
        }
    }
    
    public void UpdateSelect(bool isSelect)
    {
        if (!isSelect)
        {
            GetComponent<RectTransform>().sizeDelta = new Vector2(unSelectSize, unSelectSize);
            GetComponent<Image>().color = unSelectPageColor;
            if (pageNumber == 6 && lastDayRewardBubble != null)
            {
                lastDayRewardBubble.gameObject.SetActive(true);
            }
        }
        else
        {
            GetComponent<RectTransform>().sizeDelta = new Vector2(selectSize, selectSize);
            GetComponent<Image>().color = selectPageColor;
            if (pageNumber == 6 && lastDayRewardBubble != null)
            {
                lastDayRewardBubble.gameObject.SetActive(false);
            }
        }
    }

    private void OnClickUpdate()
    {
        // Sends the stored index, so a listener can tell which dot was pressed.
        OnClick.SafeInvoke(pageNumber);
    }
}
