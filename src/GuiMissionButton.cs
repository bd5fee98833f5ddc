/*
 * Mission button that shows its claim marker while the mission manager reports claimed missions.
 * The marker is refreshed on Start, whenever the button is enabled, and on every mission change.
 */
using UnityEngine;

public class GuiMissionButton : GuiButton
{
    [SerializeField] GameObject missionClaimIcon;

    protected override void Awake()
    {
        base.Awake();
        // Subscribed in Awake and removed in OnDestroy, so changes while the button is inactive
        // still reach it. OnEnable refreshes the marker again when the button returns.
        MissionManager.OnMissionChanged += UpdateMission;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        MissionManager.OnMissionChanged -= UpdateMission;
    }

    void Start()
    {
        UpdateMission();
    }

    public void UpdateMission()
    {
        missionClaimIcon.GetComponent<GuiMissionPoint>().SetActive(MissionManager.Instance.IsThereClaimedMissions);
    }

    private void OnEnable()
    {
        missionClaimIcon.GetComponent<GuiMissionPoint>().SetActive(MissionManager.Instance.IsThereClaimedMissions);
    }
}
