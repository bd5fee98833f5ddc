/*
 * Renders one day's reward card. Init hides the amount, anchor icon and ship image, then turns on
 * only the parts the bonus type needs.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuiDailyBonusItem : MonoBehaviour
{
    [SerializeField] private Text anchorAmount;

    [SerializeField] private Image anshorIcon;

    [SerializeField] private Image shipImage;

    private DailyBonus currentBonus;

    public void Init(DailyBonus bonus)
    {
        currentBonus = bonus;
        anchorAmount.gameObject.SetActive(false);
        shipImage.gameObject.SetActive(false);
        anshorIcon.gameObject.SetActive(false);
        // A ship reward shows that boat's sprite, and an anchor reward shows the icon with its
        // count. Any other type leaves the card blank.
        switch (bonus.bonusType)
        {
            case BonusType.Ship:
                shipImage.gameObject.SetActive(true);
                shipImage.sprite = BoatManager.GetBoat(bonus.shipId).BoatSprite;
                break;
            case BonusType.Anchor:
                anchorAmount.gameObject.SetActive(true);
                anshorIcon.gameObject.SetActive(true);
                anchorAmount.text = bonus.anchorAmount.ToString();
                break;
        }
    }
}
