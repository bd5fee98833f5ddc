/*
 * Debug overlay. Each frame it shows the boat rotation power and the handwheel action time, and
 * enables each ad button only while that ad type is ready. Its buttons can adjust those two values
 * or show a test ad.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class GuiDebugPanel : MonoBehaviour
{
    public Text RotationText;
    public Text DelayText;
    public Button interstitial;
    public Button rewarded;

    
    private Handwheel _handwheel;
    private GameController _gameController;

    private void Awake()
    {
        // Looks up the first Handwheel in the scene once; Update and AddDelay rely on it.
        _handwheel = FindObjectOfType<Handwheel>();
        _gameController = GameController.Instance;
    }

    private void Update()
    {
        // InvariantCulture keeps the decimal separator a dot whatever the device locale.
        RotationText.text = GameController.Instance.boatRotationPower.ToString(CultureInfo.InvariantCulture);
        DelayText.text = _handwheel.actionTime.ToString(CultureInfo.InvariantCulture);

        interstitial.enabled = AdManager.Instance.IsInterstitialReady();
        rewarded.enabled = AdManager.Instance.IsRewardedVideoReady();
    }
    
    public void ShowRewarded()
    {
        AdManager.Instance.ShowRewardedVideo();
    }

    public void ShowInterstitial()
    {
        AdManager.Instance.ShowInterstitial();
    }

    /// <summary>
    /// The amount is added, so passing a negative value lowers the power.
    /// </summary>
    public void AddRotation(float amount)
    {
        GameController.Instance.boatRotationPower += amount;
    }

    public void AddDelay(float amount)
    {
        _handwheel.actionTime += amount;
    }
}
