/// <summary>
/// Mission condition that checks progress on StatisticManager's in-row or plain obstacle-destroyed
/// event, chosen by inRowCondition during Init.
/// </summary>
public class DestroyAnyObstaclesMissionCondition : MissionConditionBase {
    public override void Init() {
        base.Init();
        if(inRowCondition) {
            StatisticManager.OnDestroyedAnyObstaclesInRow += CheckoutMission;
        } else {
            StatisticManager.OnDestroyedAnyObstacles += CheckoutMission;
        }
    }
}
