/*
 * A clickable rating star that swaps between an empty and a full sprite and raises OnClick with
 * the Number its owner assigns.
 */
using CustomTools.Extensions.Core.Action;
using System;
using UnityEngine;
using UnityEngine.UI;

public class GuiStar : MonoBehaviour
{
    [SerializeField]
    private Sprite emptySprite;
    [SerializeField]
    private Sprite fullSprite;

    private Image target;
    private Button button;

    public event Action<int> OnClick;

    public int Number { get; set; }

    private void Awake()
    {
        // The Image and the Button must sit on the same GameObject as this component.
        target = GetComponent<Image>();
        button = GetComponent<Button>();

        button.onClick.AddListener(Click);
    }

    /// <summary>
    /// Only the sprite changes; the GameObject stays active in both cases.
    /// </summary>
    public void SetActive(bool status)
    {
        target.sprite = status ? fullSprite : emptySprite;
    }

    private void Click()
    {
        OnClick.SafeInvoke(Number);
    }
}
