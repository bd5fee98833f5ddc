/// <summary>
/// Checks mission progress whenever StatisticManager reports a barrel destroyed with the shield.
/// </summary>
public class DestroyObstaclesUsingShieldMisiionCondition : MissionConditionBase {
    public override void Init() {
        base.Init();
        StatisticManager.OnDestroyBarrelWithShield += CheckoutMission;
    }
}
