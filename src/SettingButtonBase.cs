/*
 * A base for toggle buttons: each click flips isOn and swaps between the active and inactive
 * sprites. Subclasses load their stored value in Init and persist it in UpdateState.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingButtonBase : MonoBehaviour
{
    [SerializeField]
    private Sprite activeSprite;
    [SerializeField]
    private Sprite inactiveSprite;
    [SerializeField]
    private Image targetImage;
    [SerializeField]
    private Button targetButton;

    protected bool isOn;

    protected virtual void Awake()
    {
        targetButton.onClick.AddListener(UpdateState);
        // Init runs once per Awake, after the click listener is attached.
        Init();
    }

    protected virtual void Init()
    {        
    }

    protected virtual void UpdateState()
    {
        isOn = !isOn;
        ChangeSprite();
    }

    protected virtual void ChangeSprite()
    {
        targetImage.sprite = isOn ? activeSprite : inactiveSprite;
    }
}
