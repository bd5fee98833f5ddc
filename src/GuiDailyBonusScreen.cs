/*
 * Shows the daily bonus popup as a horizontal strip of reward cards, one per day. A page dot row
 * and a day label follow the card in view. Pages change by a swipe, which is read each frame from
 * SwipeControl, or by a dot click. Both paths set a target x of minus the card width times the
 * page and slide the strip there over moveSpeed seconds, with the ScrollRect turned off. Only the
 * current bonus day's card shows the claim button. Claiming grants that reward, advances the day
 * counter and closes the popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GuiDailyBonusScreen : GuiPopup
{
    [Header("DayNumber")]
    // day number block
    [SerializeField] private Text dayNumber;

    [SerializeField] private string dayNumberKey;

    [SerializeField] private Image dayNumberDoneIcon;
    
    [Header("")]
    // ClaimButton
    [SerializeField] private Button claimButton;

    [SerializeField] private RectTransform item;

    [Header("DailyBonus")] 
    [SerializeField] private GuiDailyBonusItem dailyBonusItemTemplate;

    [SerializeField] private GuiDailyBonusPages pagesContainer;
    
    [SerializeField] private SwipeControl swipeControl;
    [SerializeField] private RectTransform container;

    [SerializeField] private float moveSpeed = 0.1f;
    [SerializeField] private ScrollRect scroll;

    
    private Vector3 touchPosition;

    private SwipeDirection direction;

    private float swipeResistanceX = 50f;

    private float itemSizeX;

    /// <summary>
    /// Clamps to valid card indices. With 7 bonuses, -1 becomes 0 and 9 becomes 6, so a swipe past
    /// either end stays on the same page.
    /// </summary>
    private int CurrentPageNumber
    {
        get { return currentPageNumber; }
        set
        {
            if (value < 0)
            {
                currentPageNumber = 0;
            }
            else if (value >= DailyBonusManager.Instance.DailyBonuses.Length)
            {
                currentPageNumber = DailyBonusManager.Instance.DailyBonuses.Length - 1;
            }
            else
            {
                currentPageNumber = value;
            }
        }
    }
    
    private bool isSwiping;
    
    private Vector3 destinationPos;
    
    private int currentPageNumber;
    /// <summary>
    /// Elapsed seconds of the current slide, reset to 0 when the slide ends.
    /// </summary>
    private float timer;

    private void Awake()
    {
        claimButton.onClick.AddListener(ClaimBonus);
        // The card width is read once, and every page offset is a multiple of it.
        itemSizeX = item.sizeDelta.x;
        pagesContainer.OnPageClick += SwipeTo;
        guiScaleAnimation = GetComponent<GuiScaleAnimation>();
    }

    public override void SetActive(bool status, float delay = 0)
    {
        SetPopupActive(status);
    }

    protected override void Start()
    {
        base.Start();
        // Bonus numbers count from 1 and pages from 0, so bonus number 3 opens page 2.
        CurrentPageNumber = DailyBonusManager.Instance.CurrentDailyBonusNumber - 1;
        UpdateContentView();
    }

    
    private void UpdateContentView()
    {
        for (int i = 0; i < DailyBonusManager.Instance.DailyBonuses.Length; i++)
        {
            var newItem = Instantiate(dailyBonusItemTemplate);
            newItem.transform.SetParent(container, false);
            newItem.Init(DailyBonusManager.Instance.DailyBonuses[i]);
        }

        UpdateDayNumber();
        
        pagesContainer.Init(DailyBonusManager.Instance.DailyBonuses.Length, CurrentPageNumber);
        // Initial offset example: page 2 with cards 400 wide gives x = -801.
        container.localPosition = new Vector3(-itemSizeX * CurrentPageNumber - 1f, container.localPosition.y);
    }

    private void UpdateDayNumber()
    {
        // The localized format string receives the 1-based day.
        dayNumber.text = String.Format(LocalizationManager.GetText(dayNumberKey), CurrentPageNumber + 1);
        // Days before the current bonus number show the done icon, and only the current day shows
        // the claim button. With bonus number 3, days 1 and 2 are done and day 3 can be claimed.
        dayNumberDoneIcon.gameObject.SetActive(CurrentPageNumber + 1 < DailyBonusManager.Instance.CurrentDailyBonusNumber);
        claimButton.gameObject.SetActive(CurrentPageNumber + 1 == DailyBonusManager.Instance.CurrentDailyBonusNumber);
    }

    private void ClaimBonus()
    {
        // Rechecked here, so a reward is granted only from the current day's page.
        if (CurrentPageNumber + 1 == DailyBonusManager.Instance.CurrentDailyBonusNumber)
        {
            AnalyticsManager.Instance.LogDailyBonusCompleted(DailyBonusManager.Instance.CurrentDailyBonusNumber);
            DailyBonusManager.Instance.LastDailyBonusDatetime = DateTime.Now;
            
            // Takes the reward for the page in view, then moves the counter on to the next day.
            var dailyBonus = DailyBonusManager.Instance.DailyBonuses[CurrentPageNumber];
            DailyBonusManager.Instance.CurrentDailyBonusNumber++;
            switch (dailyBonus.bonusType)
            {
                case BonusType.Anchor:
                    GameController.Instance.AddCurrency(dailyBonus.anchorAmount);
                    break;
                case BonusType.Ship:
                    BoatManager.GetBoat(dailyBonus.shipId).Unlock();
                    break;
            }

            SetPopupActive(false);
        }
    }

    private void Update()
    {
        // A swipe starts a move only when no slide is running. Right goes back one page, and any
        // other non-None direction goes forward.
        if (swipeControl.Direstion != SwipeDirection.None && !isSwiping)
        {
            CurrentPageNumber = swipeControl.Direstion == SwipeDirection.Right
                ? CurrentPageNumber - 1
                : CurrentPageNumber + 1;

            isSwiping = true;
            // The ScrollRect stays off during the slide, so manual scrolling does not also move
            // the strip.
            scroll.enabled = false;
            destinationPos = new Vector3(-itemSizeX * CurrentPageNumber, container.localPosition.y);
            pagesContainer.UpdatePage(CurrentPageNumber);
            UpdateDayNumber();
        }

        if (isSwiping)
        {
            if (timer < moveSpeed)
            {
                timer += Time.deltaTime;
                timer = Mathf.Clamp(timer, 0f, moveSpeed);
                // Lerping from the current position with a growing fraction eases the strip in and
                // lands it on the target when the timer reaches moveSpeed.
                container.localPosition = Vector3.Lerp(container.localPosition, destinationPos, timer / moveSpeed);
            }
            else
            {
                // finish movement
                timer = 0f;
                scroll.enabled = true;
                isSwiping = false;
                // Dots and label are refreshed again once the strip has landed.
                pagesContainer.UpdatePage(CurrentPageNumber);
                UpdateDayNumber();
            }
        }
    }

    private void SwipeTo(int page)
    {
        CurrentPageNumber = page;
        UpdateDayNumber();
        // Dot clicks target the same -1 offset used for the initial placement, while swipes target
        // the exact multiple.
        destinationPos = new Vector3(-itemSizeX * CurrentPageNumber - 1f, container.localPosition.y);
        isSwiping = true;
        scroll.enabled = false;
    }

    private void UpdateSwipeContent(SwipeDirection dir)
    {
        switch (dir)
        {
            case SwipeDirection.Left:
                CurrentPageNumber++;
                break;
            case SwipeDirection.Right:
                CurrentPageNumber--;
                break;
        }

        destinationPos = new Vector3(-itemSizeX * CurrentPageNumber, container.localPosition.y);
        isSwiping = true;
        pagesContainer.UpdatePage(CurrentPageNumber);
        UpdateDayNumber();
    }
}
