using UnityEngine;
using System;

[Serializable]
public class DailyBonus {
    public int number;
    public BonusType bonusType;
    public int anchorAmount;
    public int shipId;
    public bool isClaimed;
}

public class DailyBonusManager : MonoBehaviour {
    public static DailyBonusManager Instance;

    public DailyBonus[] DailyBonuses {
        get {
            return dailys;
        }
    }
    public int CurrentDailyBonusNumber {
        get {
            // Day 1 when nothing has been stored yet.
            return PlayerPrefs.GetInt("DailyBonusDay", 1);
        }
        set {
            // Only values from 2 to dailys.Length are stored. Any other value, including 1, is
            // silently ignored.
            if(value > 1 && value <= dailys.Length) {
                PlayerPrefs.SetInt("DailyBonusDay", value);
            }
        }
    }

    public DateTime LastDailyBonusDatetime {
        get {
            if(!PlayerPrefs.HasKey("LastDailyBonusTime")) {
                // The first read stores DateTime.MinValue, so a fresh install counts as due for a
                // reward.
                PlayerPrefs.SetString("LastDailyBonusTime", DateTime.MinValue.ToBinary().ToString());
            }
            return DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("LastDailyBonusTime")));
        }
        set {
            PlayerPrefs.SetString("LastDailyBonusTime", value.ToBinary().ToString());
        }
    }

    public bool NeedGetReward {
        get {
            // Due when the last claim was in an earlier local year, or on an earlier day of the
            // year, and the current day is one of the bonus days. For example, a claim on 31 Dec
            // followed by 1 Jan is due because the year is smaller.
            return ((LastDailyBonusDatetime.Year < DateTime.Now.Year || LastDailyBonusDatetime.DayOfYear < DateTime.Now.DayOfYear) && CurrentDailyBonusNumber <= DailyBonuses.Length);
        }
    }

    [SerializeField] private GuiDailyBonusScreen guiDailyBonusScreen;
    [SerializeField] private DailyBonus[] dailys = new DailyBonus[0];

    public static int REWARD_DURATION = 24;

    DailyBonus CurrentBonus;

    void Awake() {
        Instance = this;
        if(guiDailyBonusScreen == null) {
            guiDailyBonusScreen = FindObjectOfType<GuiDailyBonusScreen>();
        }
    }

    void Start() {
        if(NeedGetReward) {
            guiDailyBonusScreen.SetActive(true, 0);
        }
    }
}
