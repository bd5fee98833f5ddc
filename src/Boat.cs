/*
 * Describes one boat by its number. The constructor loads its sprites from Resources and falls
 * back to the advertising-boat folder when the regular boat sprite is absent. It also marks the
 * daily boat. Unlock state and an advertising counter are kept in PlayerPrefs under keys built
 * from the number.
 */
using UnityEngine;

[System.Serializable]
public class Boat {
    public int Number {
        get;
        private set;
    }

    public Sprite BoatSprite {
        get;
        private set;
    }
    public Sprite HandwheelSprite {
        get;
        private set;
    }
    public Sprite ShadowSprite {
        get;
        private set;
    }
    public Sprite BoatBulkSprite {
        get;
        private set;
    }

    public bool ForAdvertizing {
        get;
        private set;
    }

    public bool ForDaily {
        get;
        private set;
    }

    public int Price {
        get {
            return 100;
        }
    }

    /// <summary>
    /// Reads 4 when nothing has been saved for this boat. The key includes Number, so each boat
    /// number has its own count.
    /// </summary>
    public int AdvertisingCount {
        get {
            return PlayerPrefs.GetInt("Boat#" + Number + " AdvertisingCount", 4);
        }
        set {
            PlayerPrefs.SetInt("Boat#" + Number + " AdvertisingCount", value);
        }
    }

    /// <summary>
    /// A missing key reads as 0, so a boat counts as locked until Unlock has stored 1.
    /// </summary>
    public bool IsUnlocked() {
        return PlayerPrefs.GetInt("Boat#" + Number + "Unlocked") == 1;
    }

    public void Unlock() {
        PlayerPrefs.SetInt("Boat#" + Number + "Unlocked", 1);
    }

    public Boat(int number) {
        Number = number;
        // Single-digit numbers are zero-padded, so boat 7 loads "Sprites/Boats/boat_07" while boat
        // 12 stays "boat_12".
        string numberString = number.ToString();
        if(numberString.Length == 1)
            numberString = "0" + numberString;
        BoatSprite = Resources.Load<Sprite>("Sprites/Boats/boat_" + numberString);
        ShadowSprite = Resources.Load<Sprite>("Sprites/Boats/boat_" + numberString + "_shadow");
        BoatBulkSprite = Resources.Load<Sprite>("Sprites/Boats/boat_" + numberString + "_bulk");
        // A missing regular sprite marks an advertising boat and reloads all three sprites from
        // the advertising folder. The handwheel sprite comes from one folder either way.
        if(BoatSprite == null) {
            ForAdvertizing = true;
            BoatSprite = Resources.Load<Sprite>("Sprites/AdvertisingBoat/boat_" + numberString);
            ShadowSprite = Resources.Load<Sprite>("Sprites/AdvertisingBoat/boat_" + numberString + "_shadow");
            BoatBulkSprite = Resources.Load<Sprite>("Sprites/AdvertisingBoat/boat_" + numberString + "_bulk");
        }
        HandwheelSprite = Resources.Load<Sprite>("Sprites/Handwheels/handwheel_" + numberString);
        // The daily boat clears the advertising flag even if its sprites came from the advertising
        // folder.
        if(number == BoatManager.DAILY_BOAT_NUMBER) {
            ForDaily = true;
            ForAdvertizing = false;
        }
    }
}
