/*
 * Main menu screen that turns its mission, store, play and Vk button clicks into events for a
 * listener such as GuiMainController. Each click is dropped while the screen's transition
 * animation has not finished, so a tap during the transition does nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using CustomTools.Extensions.Core.Action;

public class GuiMainMenuScreen : GuiBase
{
    [SerializeField]
    private Button missionButton;    
    [SerializeField]
    private Button storeButton;    
    [SerializeField]
    private Button playButton;
    [SerializeField]
    private Button vkButton;

    public event Action OnMissionButtonClick;
    public event Action OnStoreButtonClick;
    public event Action OnPlayButtonClick;
    public event Action OnVkButtonClick;

    private void Awake()
    {
        // Listeners are added once in Awake. The public events stay empty until a controller
        // subscribes to them.
        missionButton.onClick.AddListener(Mission_OnClick);
        storeButton.onClick.AddListener(StoreButton_OnClick);
        playButton.onClick.AddListener(PlayButton_OnClick);
        vkButton.onClick.AddListener(VkButton_OnClick);
    }

    private void Mission_OnClick()
    {
        if (IsAnimationOver)
        {
            OnMissionButtonClick.SafeInvoke();
        }
    }

    private void PlayButton_OnClick()
    {
        if (IsAnimationOver)
        {
            OnPlayButtonClick.SafeInvoke();
        }
    }

    private void StoreButton_OnClick()
    {
        if (IsAnimationOver)
        {
            OnStoreButtonClick.SafeInvoke();
        }
    }

    private void VkButton_OnClick()
    {
        if (IsAnimationOver)
        {
            OnVkButtonClick.SafeInvoke();
        }
    }
}
