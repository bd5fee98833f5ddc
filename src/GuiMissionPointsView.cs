/*
 * Reward badge for a mission row. Init writes the reward count, and SetColor tints the background,
 * the anchor image and the number together.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuiMissionPointsView : MonoBehaviour
{
    [SerializeField]
    private Image backgroungImage;
    [SerializeField]
    private Image anchorImage;
    [SerializeField]
    private Text pointsText;

    public void Init(int anchors)
    {
        pointsText.text = anchors.ToString();
    }

    public void SetColor(Color color)
    {
        backgroungImage.color = color;
        pointsText.color = color;
        anchorImage.color = color;
    }
}
