/*
 * Store tile for one boat. It shows the boat's sprite, how the boat unlocks (price, daily bonus or
 * ad count), a lock icon and a selected mark, and it reports clicks through the static OnBoatClick
 * event. Initialize must run with a Boat before the refresh methods, because they all read the
 * cached boat.
 */
using System;
using CustomTools.Extensions.Core.Action;
using UnityEngine;
using UnityEngine.UI;

public class GuiBoat : GuiBase
{
    public static event Action<GuiBoat> OnBoatClick;
    
	[SerializeField] private Vector3 selectedScale;
	[SerializeField] private Vector3 unselectedScale;

	[SerializeField] private float selectedWidth;
	[SerializeField] private float unSelectedWidth;

	[SerializeField] private Text priceText;

	[SerializeField] private Image boatImage;
	[SerializeField] private CanvasGroup boatCanvasGroup;
	[SerializeField] private GameObject lockerIcon;
	[SerializeField] private GameObject priceObject;
	[SerializeField] private GameObject addsObject;
	[SerializeField] private GameObject dailyObject;
	[SerializeField] private GameObject selectObject;
	[SerializeField] private Text addsCount;
	[SerializeField] private Text dailyDaysCount;
	[SerializeField] private Color adAvailableColour;
	[SerializeField] private Color adNotAvailableColour;
	[SerializeField] private Image adImage;

	private RectTransform rectTransform;
	private Boat cashedBoat;

	public Boat CachedBoat
	{
		get { return cashedBoat; }
	}

    // Use this for initialization
    void Awake ()
    {
        // adManager, which Update reads, is set only by the inherited Start.
        gameController = GameController.Instance;
	    rectTransform = GetComponent<RectTransform>();
		priceObject.SetActive(false);
		lockerIcon.SetActive(false);
		addsObject.SetActive(false);
		dailyObject.SetActive(false);

		GetComponent<Button>().onClick.AddListener(ClickOnBoat);
    }

	void Update()
	{
		adImage.color = adManager.IsRewardedVideoReady() ? adAvailableColour : adNotAvailableColour;
	}

	#region Visuals

	public void SelectBoat(bool immediately = false)
	{
		// Without immediately, each call covers a quarter of the remaining scale gap, so repeated
		// calls ease toward the target. The width changes at once either way.
		rectTransform.localScale = immediately ? selectedScale : Vector3.Lerp(rectTransform.localScale, selectedScale, 0.25f);
		rectTransform.sizeDelta = new Vector2(selectedWidth, rectTransform.sizeDelta.y);
	}

	public void UnSelectBoat(bool immediately = false)
	{
		rectTransform.localScale = immediately ? unselectedScale : Vector3.Lerp(rectTransform.localScale, unselectedScale, 0.25f);
		rectTransform.sizeDelta = new Vector2(unSelectedWidth, rectTransform.sizeDelta.y);
	}

	#endregion

	#region Public functions

	public void Initialize(Boat boat)
	{
		cashedBoat = boat;
		boatImage.sprite = boat.BoatSprite;
		UpdateAddsCount();
		priceText.text = boat.Price.ToString();
		// Remaining days are the bonus count minus the current bonus number plus one; for example,
		// 7 bonuses at bonus 3 shows 5.
		dailyDaysCount.text = string.Format(LocalizationManager.GetText("GUI_Store_Days_count"), DailyBonusManager.Instance.DailyBonuses.Length - DailyBonusManager.Instance.CurrentDailyBonusNumber + 1);
		dailyDaysCount.font = LocalizationFontController.Instance.CurrentFont;
    }

	public void UpdateAddsCount()
	{
		addsCount.text = "x" + cashedBoat.AdvertisingCount;
		SetUnlockStatus(cashedBoat.IsUnlocked());
	}

	/// <summary>
	/// Runs on both gaining and losing focus, refreshing the ad count and the unlock display.
	/// </summary>
	void OnApplicationFocus(bool hasFocus)
	{
		UpdateAddsCount();
	}

	public void SetUnlockStatus(bool isUnlocked)
	{
		boatCanvasGroup.alpha = isUnlocked ? 1 : 0.2f;
		// Only one unlock hint is shown: the daily hint first, then the price for boats not
		// unlocked by ads, and otherwise the ad counter.
		if (cashedBoat.ForDaily)
		{
			dailyObject.SetActive(!isUnlocked);
		}
		else if (!cashedBoat.ForAdvertizing)
		{
			priceObject.SetActive(!isUnlocked);
		}
		else
		{
			addsObject.SetActive(!isUnlocked);
		}
		lockerIcon.SetActive(!isUnlocked);
		UpdateSelect();
	}

	public void UpdateSelect()
	{
		// GetPlayerBoat also saves and unlocks the stored boat and raises PlayerBoatHasBeenUpdated
		// on every call.
		selectObject.SetActive(cashedBoat.Number.Equals(gameController.GetPlayerBoat().Number));
	}

	public void ClickOnBoat()
	{
		OnBoatClick.SafeInvoke(this);
	}

	#endregion
}
