/// <summary>
/// Shows or hides the popup immediately and ignores delay.
/// </summary>
public class GuiVkPopup : GuiPopup
{
    public override void SetActive(bool status, float delay = 0)
    {
        SetPopupActive(status);
    }
}
