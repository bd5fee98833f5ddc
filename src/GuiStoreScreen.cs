/*
 * A boat selection carousel that creates 21 GuiBoat cards in a horizontal row. The row's x
 * position encodes the centred boat: index i sits at -170*i - 100. During a swipe, Update derives
 * the index from the position; after release it eases the row toward that slot and snaps once
 * within one unit. Clicking the centred card uses it: an unlocked boat becomes the default, an ad
 * boat counts down rewarded views, and any other locked boat is bought with currency. The
 * handwheel preview follows the centred boat and is dimmed while that boat is locked.
 */
using CustomTools.Extensions.Core.Action;
using CustomTools.Extensions.Core.Array;
using System;
using UnityEngine;
using UnityEngine.UI;

public class GuiStoreScreen : GuiBase
{
    public event Action OnCloseButtonClick;
    [SerializeField]
    private UnityEngine.UI.Button closeButton;

    [SerializeField]
    private RectTransform horizontalLayoutGroup;
    [SerializeField]
    private GuiBoat guiBoatPrefab;

    [SerializeField]
    private GuiHandWheel handWheel;
    /// <summary>
    /// True while the row is still easing toward dest after a swipe or a click.
    /// </summary>
    private bool switching = false;

    private Vector2 dest;

    [SerializeField]
    private SwipeControl swipeControl;

    /// <summary>
    /// Zero-based, while a boat's Number is one-based, so index = Number - 1.
    /// </summary>
    private int currentBoatindex;
    private int previousBoatIndex;

    [SerializeField]
    private GuiBoat[] boats = new GuiBoat[0];

    /// <summary>
    /// Holds the boat that is waiting on a rewarded ad result; OnRewardedVideoWatched reads it.
    /// </summary>
    private GuiBoat cashedBoatThatWannaBeUnlockedForWatchingAdLOL;

    private void Awake()
    {
        gameController = GameController.Instance;
        // This is a static event, so the handler is removed in OnDestroy.
        GuiBoat.OnBoatClick += ChoosedBoat;
        FillBoats();

        closeButton.onClick.AddListener(CloseButton_OnClick);
    }

    private void OnDestroy()
    {
        GuiBoat.OnBoatClick -= ChoosedBoat;
    }

    private void CloseButton_OnClick()
    {
        if (IsAnimationOver)
        {
            OnCloseButtonClick.SafeInvoke();
        }
    }

    protected override void Start()
    {
        base.Start();
        var boat = gameController.GetPlayerBoat();
        currentBoatindex = boat.Number - 1;
        GetDefaultBoat();
    }

    public override void SetActive(bool status, float delay = 0f)
    {
        base.SetActive(status, delay);

        if (status)
        {
            var boat = gameController.GetPlayerBoat();
            currentBoatindex = boat.Number - 1;
            // Each time the screen is shown, it centres on the player's current boat again and
            // discards any earlier browsing.
            GetDefaultBoat();
        }
    }


    private void GetDefaultBoat()
    {
        var boat = gameController.GetPlayerBoat();
        handWheel.SetUpHandWheelSpriteAtStart(boat.HandwheelSprite);

        currentBoatindex = boat.Number - 1;
        // The true argument is used here and when the row snaps into place; false is used while
        // the row is moving.
        boats[currentBoatindex].SelectBoat(true);
        for (int i = 0; i < boats.Length; i++)
        {
            if (i != CurrentBoatindex)
            {
                boats[i].UnSelectBoat(true);
            }
        }
        // Example: boat number 3 gives index 2 and x = -440.
        horizontalLayoutGroup.anchoredPosition = new Vector3(-170 * currentBoatindex - 100f, horizontalLayoutGroup.anchoredPosition.y);
    }

    private void FillBoats()
    {
        // Cards are appended to boats in number order from 1 to 21.
        for (int i = 1; i <= 21; i++)
        {
            SetUpBoat(i);
        }
    }

    private void SetUpBoat(int number)
    {
        Boat boat = new Boat(number);
        GuiBoat newBoat = Instantiate(guiBoatPrefab);
        newBoat.Initialize(boat);
        // Passing false keeps the prefab's local layout values instead of its world position.
        newBoat.transform.SetParent(horizontalLayoutGroup.transform, false);
        ArrayExtensions.Add(ref boats, newBoat);
    }

    private int CurrentBoatindex
    {
        get { return currentBoatindex; }
        // Clamps to the array bounds, so dragging the row past either end resolves to the first or
        // last boat.
        set
        {
            if (value >= boats.Length)
            {
                currentBoatindex = boats.Length - 1;
            }
            else if (value < 0)
            {
                currentBoatindex = 0;
            }
            else
            {
                currentBoatindex = value;
            }
        }
    }

    void Update()
    {
        if (swipeControl.Direstion != SwipeDirection.None)
        {
            // This inverts the slot formula: x = -440 gives (-440 + 100) / -170 = 2, and rounding
            // picks the nearest slot.
            CurrentBoatindex = Mathf.RoundToInt((horizontalLayoutGroup.anchoredPosition.x + 100) / (-170));
            // The handwheel changes only when the centred index changes, at alpha 1 for unlocked
            // boats and 0.5 for locked ones.
            if (previousBoatIndex != CurrentBoatindex)
            {
                previousBoatIndex = CurrentBoatindex;
                handWheel.SetUpHandWheelSprite(boats[CurrentBoatindex].CachedBoat.HandwheelSprite, boats[currentBoatindex].CachedBoat.IsUnlocked() ? 1f : 0.5f);
            }
            boats[CurrentBoatindex].SelectBoat(false);
            for (int i = 0; i < boats.Length; i++)
            {
                if (i != CurrentBoatindex)
                {
                    boats[i].UnSelectBoat(false);
                }
            }

            switching = true;
            dest = new Vector3(-170 * CurrentBoatindex - 100f, horizontalLayoutGroup.anchoredPosition.y);
        }
        else
        {
            if (switching)
            {
                // Moves a quarter of the remaining distance each frame, so the approach slows as
                // the row nears dest.
                horizontalLayoutGroup.anchoredPosition = Vector3.Lerp(horizontalLayoutGroup.anchoredPosition, dest, 0.25f);
                boats[CurrentBoatindex].SelectBoat(false);
                for (int i = 0; i < boats.Length; i++)
                {
                    if (i != CurrentBoatindex)
                    {
                        boats[i].UnSelectBoat(false);
                    }
                }

                // For negative slot positions, comparing absolute values means the row is within
                // one unit of dest on either side.
                if ((Mathf.Abs(horizontalLayoutGroup.anchoredPosition.x) > Mathf.Abs(dest.x) &&
                    Mathf.Abs(horizontalLayoutGroup.anchoredPosition.x) - Mathf.Abs(dest.x) < 1) ||
                    (Mathf.Abs(horizontalLayoutGroup.anchoredPosition.x) <= Mathf.Abs(dest.x) &&
                    Mathf.Abs(dest.x) - Mathf.Abs(horizontalLayoutGroup.anchoredPosition.x) < 1))
                {
                    horizontalLayoutGroup.anchoredPosition = dest;
                    boats[CurrentBoatindex].SelectBoat(true);
                    for (int i = 0; i < boats.Length; i++)
                    {
                        if (i != CurrentBoatindex)
                        {
                            boats[i].UnSelectBoat(true);
                        }
                    }

                    switching = false;
                }
            }
        }

        // The layout is rebuilt every frame so the cards reflect position and selection changes at
        // once.
        LayoutRebuilder.ForceRebuildLayoutImmediate(horizontalLayoutGroup);
    }

    /// <summary>
    /// Scrolls without a swipe; Update's easing branch then moves the row to dest.
    /// </summary>
    private void SwipeTo(int index)
    {
        previousBoatIndex = currentBoatindex;
        currentBoatindex = index;

        dest = new Vector3(-170 * currentBoatindex - 100f, horizontalLayoutGroup.anchoredPosition.y);

        switching = true;
    }

    public void ChoosedBoat(GuiBoat boat)
    {
        // The comparison uses the index before any swipe, so the preview updates at once when a
        // different boat is clicked.
        if (CurrentBoatindex != boat.CachedBoat.Number - 1)
            handWheel.SetUpHandWheelSprite(boat.CachedBoat.HandwheelSprite, boat.CachedBoat.IsUnlocked() ? 1f : 0.5f);
        // Only a click on the already-centred card acts on the boat; any other card is first
        // scrolled to the centre.
        if (boats[currentBoatindex].Equals(boat))
        {
            UpdateChoosenBoat(boat);
        }
        else
        {
            SwipeTo(boat.CachedBoat.Number - 1);
        }
    }

    private void UpdateChoosenBoat(GuiBoat boat)
    {
        if (boat.CachedBoat.IsUnlocked())
        {
            SetBoatAsDefault(boat);
        }
        else
        {
            if (boat.CachedBoat.ForAdvertizing)
            {
                WatchAdvertize(boat);
                return;
            }
            // A locked daily boat is neither bought nor unlocked here.
            if (!boat.CachedBoat.ForDaily)
            {
                TryBuyBoat(boat);
            }
        }
    }

    private void WatchAdvertize(GuiBoat boat)
    {
        // Does nothing if no rewarded video is ready.
        if (adManager.IsRewardedVideoReady())
        {
            cashedBoatThatWannaBeUnlockedForWatchingAdLOL = boat;
            // The callback removes this listener, so each shown ad handles exactly one result.
            adManager.RewardedAdWatched.AddListener(OnRewardedVideoWatched);

            adManager.ShowRewardedVideo();
        }
    }

    private void OnRewardedVideoWatched(bool status)
    {
        if (status)
        {
            AnalyticsManager.Instance.LogBoatRewardedAdWatched(cashedBoatThatWannaBeUnlockedForWatchingAdLOL.CachedBoat);
            // Each completed view lowers the remaining count; at zero or below, the boat unlocks
            // and its card is updated.
            cashedBoatThatWannaBeUnlockedForWatchingAdLOL.CachedBoat.AdvertisingCount--;
            cashedBoatThatWannaBeUnlockedForWatchingAdLOL.UpdateAddsCount();
            if (cashedBoatThatWannaBeUnlockedForWatchingAdLOL.CachedBoat.AdvertisingCount <= 0)
            {
                cashedBoatThatWannaBeUnlockedForWatchingAdLOL.CachedBoat.Unlock();
                cashedBoatThatWannaBeUnlockedForWatchingAdLOL.SetUnlockStatus(true);
            }
        }
        // The listener is removed whether or not the ad was completed.
        adManager.RewardedAdWatched.RemoveListener(OnRewardedVideoWatched);
    }

    private void TryBuyBoat(GuiBoat boat)
    {
        // The unlock is reached only after the price has been withdrawn.
        if (gameController.IsEnoughtCurrency(boat.CachedBoat.Price))
        {
            gameController.WithdrawCurrency(boat.CachedBoat.Price);
            boat.CachedBoat.Unlock();
            AnalyticsManager.Instance.LogBoatBought(boat.CachedBoat);
            boat.SetUnlockStatus(true);

            handWheel.SetUpHandWheelSprite(boat.CachedBoat.HandwheelSprite, 1f);
        }
    }

    private void UpdateBoatSelect()
    {
        for (int i = 0; i < boats.Length; i++)
        {
            boats[i].UpdateSelect();
        }
    }

    private void SetBoatAsDefault(GuiBoat boat)
    {
        if (boat.CachedBoat.IsUnlocked())
        {
            gameController.SetBoatAsDefault(boat.CachedBoat);
            UpdateBoatSelect();
        }
    }
}
