/*
 * Mission condition that checks progress on shields collected, or on shields collected while
 * shielded, depending on shieldsMissionType.
 */
using UnityEngine;

public class GetShieldsMissionCondition : MissionConditionBase {
    [SerializeField] private ShieldsMissionType shieldsMissionType;

    public override void Init() {
        base.Init();
        // Any type other than Collecteed takes the second event.
        if(shieldsMissionType == ShieldsMissionType.Collecteed) {
            StatisticManager.OnGetShields += CheckoutMission;
        } else {
            StatisticManager.OnGetShieldUsingShield += CheckoutMission;
        }
    }
}
