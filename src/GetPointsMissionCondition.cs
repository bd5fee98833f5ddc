/// <summary>
/// Checks mission progress on each StatisticManager points-update event.
/// </summary>
public class GetPointsMissionCondition : MissionConditionBase {
    public override void Init() {
        base.Init();
        StatisticManager.OnPointsUpdate += CheckoutMission;
    }
}
