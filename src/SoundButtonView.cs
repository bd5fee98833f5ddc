/*
 * A sound toggle that starts from SettingsController.TurnSound and writes each click back to it.
 */
using UnityEngine;

public class SoundButtonView : SettingButtonBase
{
    protected override void UpdateState()
    {
        base.UpdateState();
        SettingsController.TurnSound = isOn;
    }

    protected override void Init()
    {
        base.Init();
        isOn = SettingsController.TurnSound;
        ChangeSprite();
    }
}
