// Stand-in for the NiceVibrations haptics plug-in (not its code): there is no device, so each
// haptic prints a line while haptics are on.
using UnityEngine;

namespace MoreMountains.NiceVibrations
{
    public enum HapticTypes
    {
        Selection,
        Failure,
        MediumImpact,
        HeavyImpact
    }

    public static class MMVibrationManager
    {
        private static bool hapticsActive = true;

        public static void SetHapticsActive(bool status)
        {
            hapticsActive = status;
        }

        public static void Haptic(HapticTypes type)
        {
            if (hapticsActive) Debug.Log("Haptic: " + type);
        }
    }
}
