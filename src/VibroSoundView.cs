/*
 * A vibration toggle that reads SettingsController.TurnVibro at start, stores each click, and
 * applies the value to MMVibrationManager in both cases.
 */
using UnityEngine;
using MoreMountains.NiceVibrations;

public class VibroSoundView : SettingButtonBase
{
    protected override void UpdateState()
    {
        base.UpdateState();
        SettingsController.TurnVibro = isOn;
        MMVibrationManager.SetHapticsActive(isOn);
    }

    protected override void Init()
    {
        base.Init();
        isOn = SettingsController.TurnVibro;
        // Applied at start as well, so haptics match the stored setting before any click.
        MMVibrationManager.SetHapticsActive(isOn);
        ChangeSprite();
    }
}
