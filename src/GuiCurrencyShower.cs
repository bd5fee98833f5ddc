/*
 * Keeps a Text showing the current currency amount. It refreshes on the controller's update event,
 * and again when the object is enabled or the app regains focus.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class GuiCurrencyShower : GuiBase
{
    private Text currencyText;

    protected override void Start()
    {
        base.Start();
        
        currencyText = GetComponent<Text>();
        // Subscribed once in Start. The direct call below fills the text before any update
        // arrives.
        gameController.CurrencyHasBeenUpdated.AddListener(OnCurrencyUpdated);
        
        OnCurrencyUpdated(gameController.CurrentAmountOfCurrency);
    }
    void OnCurrencyUpdated(int currencyAmount)
    {
        currencyText.text = currencyAmount.ToString();
    }
    
    private void OnEnable()
    {
        // OnEnable can run before Start, when gameController is not yet set.
        if (gameController != null)
        {
            OnCurrencyUpdated(gameController.CurrentAmountOfCurrency);
        }
    }

    private void OnApplicationFocus(bool hasFocus)
    {
        // Like OnEnable, skipped until Start has assigned the controller.
        if (hasFocus && gameController != null)
        {
            OnCurrencyUpdated(gameController.CurrentAmountOfCurrency);
        }
    }
}
