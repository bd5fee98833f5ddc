/*
 * Shows a star rating popup. Each star reports its own index, and a click fills the stars up to
 * that one and logs the 1-based grade. After a short real-time pause it hides the popup and clears
 * the stars. Only grades of four or more then open the store page. Closing with the close button
 * instead records a PlayerPrefs flag.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GuiRateScreen : GuiPopup
{
    [SerializeField]
    private GameObject targetAndroidRate;
    [SerializeField]
    private Button closeButton;
    [SerializeField]
    private GuiStar[] stars = new GuiStar[0];
    private int currentStarNumber;

    void Awake()
    {
        closeButton.onClick.AddListener(Close);

        for (int i = 0; i < stars.Length; i++)
        {
            // Indices are zero-based; UpdateStars adds one to get the grade it logs.
            stars[i].Number = i;
            stars[i].OnClick += UpdateStars;
        }

    }

    void Close()
    {
        SetPopupActive(false);
        PlayerPrefs.SetInt("IsRateScreenShowed", 1);
    }

    void UpdateStars(int starIndex)
    {
        currentStarNumber = starIndex;
        for (int i = 0; i < stars.Length; i++) 
        {
            stars[i].SetActive(i <= starIndex);
        }

        AnalyticsManager.Instance.LogUserAppGrade(starIndex + 1);

        StartCoroutine(GoToRate());
    }

    IEnumerator GoToRate()
    {
        // The wait uses real time, so the pause still passes when Time.timeScale is zero.
        yield return new WaitForSecondsRealtime(0.3f);
        SetPopupActive(false);
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].SetActive(false);
        }
        // Index 3 is the fourth star, so grades 1 to 3 stop here without opening the store.
        if (currentStarNumber < 3)
        {
            yield break;
        }

        Application.OpenURL("https://play.google.com/store/apps/details?id=com.ixlator.shiphappens");
    }

}
