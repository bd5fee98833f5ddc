/*
 * Decides whether to open the rating screen, at most once per player. Until it has been shown,
 * every GameEnd raise adds one to a stored game counter. TryShowRateScreen opens the screen when
 * that counter is at least 5 and the current points are at least 250. It then records the screen
 * as shown, stops counting and asks AdManager to skip the next interstitial.
 */
using UnityEngine;

public class RateManager : MonoBehaviour
{
    public static RateManager Instance;
    [SerializeField] private GuiRateScreen guiRateScreen;

    private int GamesCountInAllTime
    {
        get
        {
            return PlayerPrefs.GetInt("GamesCountInAllTime", 0);
        }

        set
        {
            PlayerPrefs.SetInt("GamesCountInAllTime", value);
        }
    }

    private bool IsShowed
    {
        get
        {
            return PlayerPrefs.GetInt("IsRateScreenShowed", 0).Equals(1);
        }

        set
        {
            // False is ignored, so the shown flag cannot be cleared here.
            if (value)
                PlayerPrefs.SetInt("IsRateScreenShowed", 1);
        }
    }

    public void TryShowRateScreen()
    {
        if (GamesCountInAllTime >= 5 && GameController.Instance.CurrentAmountOfPoints >= 250f && !IsShowed)
        {
            IsShowed = true;
            // Counting stops once the screen has appeared; in later sessions Start does not
            // subscribe at all.
            GameController.Instance.GameEnd.RemoveListener(UpdateGamesCount);
            guiRateScreen.SetActive(true);
            AdManager.Instance.SkipNextInterstitial();
        }
    }

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        if (!IsShowed)
        {
            GameController.Instance.GameEnd.AddListener(UpdateGamesCount);
        }
    }

    private void UpdateGamesCount()
    {
        GamesCountInAllTime++;
    }
}
