/*
 * Mission condition that, after base initialisation, subscribes CheckoutMission to the
 * destroyed-obstacles event matching the configured difficulty.
 */
using UnityEngine;
public class DestroyObstaclesMissionCondition : MissionConditionBase {
    [SerializeField] private Difficulty currenType;
    public override void Init() {
        base.Init();
        // A Difficulty value outside these three cases subscribes the condition to no event here.
        switch(currenType) {
            case Difficulty.Easy:
                StatisticManager.OnDestroyedLightObstacles += CheckoutMission;
                break;
            case Difficulty.Normal:
                StatisticManager.OnDestroyedMediumObstacles += CheckoutMission;
                break;
            case Difficulty.Hard:
                StatisticManager.OnDestroyedHardObstacles += CheckoutMission;
                break;
        }
    }
}
