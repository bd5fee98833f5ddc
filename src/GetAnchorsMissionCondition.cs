/// <summary>
/// Checks mission progress on each StatisticManager anchors event.
/// </summary>
public class GetAnchorsMissionCondition : MissionConditionBase {

    public override void Init() {
        base.Init();
        StatisticManager.OnGetAnchors += CheckoutMission;
    }
}
