using System;
using UnityEngine;

/// <summary>
/// Settings live in PlayerPrefs; unset keys default to on.
/// </summary>
public class SettingsController
{
    public static event Action<bool> OnSoundChanged;
    public static event Action<bool> OnVibroChanged;

    public static bool TurnSound
    {
        get => PlayerPrefs.GetInt("TurnSound", 1).Equals(1);
        set
        {
            PlayerPrefs.SetInt("TurnSound", value == true ? 1 : 0);
            // Listeners get the new value right after it is stored.
            OnSoundChanged?.Invoke(value);
        }
    }

    public static bool TurnVibro
    {
        get => PlayerPrefs.GetInt("TurnVibro", 1).Equals(1);
        set
        {
            PlayerPrefs.SetInt("TurnVibro", value == true ? 1 : 0);
            OnVibroChanged?.Invoke(value);
        }
    }

    private void OnDestroy()
    {
        // Not a component, so the engine never calls this; each listener removes itself in its
        // own OnDestroy instead.
        OnSoundChanged = null;
        OnVibroChanged = null;
    }
}
