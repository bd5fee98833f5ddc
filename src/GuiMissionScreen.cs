/*
 * Mission list screen. On first show it instantiates one row per manager mission from a template,
 * and later shows only re-initialise the existing rows. Each refresh picks the first row that is
 * claimable or is the current mission. It scrolls the list to that row before the base class shows
 * the screen. The close button raises its event only after the transition animation ends.
 */
using UnityEngine;
using UnityEngine.UI;
using CustomTools.Extensions.Core.Action;
using CustomTools.Extensions.Core.Array;
using System;

public class GuiMissionScreen : GuiBase {

    [SerializeField]
    private GuiMissionItem missionItemTemplate;
    [SerializeField]
    private RectTransform missionItemParent;
    [SerializeField]
    private Button closeButton;
    
    public event Action OnCloseButtonClick;

    private GuiMissionItem[] missionItems = new GuiMissionItem[0];

    int indexOfCurrentMission = -1;

    private void Awake()
    {
        closeButton.onClick.AddListener(CloseButton_OnClick);
    }

    private void CloseButton_OnClick()
    {
        if (IsAnimationOver)
        {
            OnCloseButtonClick.SafeInvoke();
        }
    }

    public override void SetActive(bool status, float delay = 0)
    {
        if (status)
        {
            // Cleared on each show so the scroll target is searched afresh, not kept from the last
            // visit.
            indexOfCurrentMission = -1;
            if (missionItems.IsNullOrEmpty())
            {
                AddMissions();
            }
            else
            {
                UpdateMissions();
            }
        }
        // Called after the rows are refreshed so the screen opens with up-to-date content.
        base.SetActive(status, delay);
    }

    void AddMissions()
    {
        MissionConditionBase[] missions = MissionManager.Instance.Missions;
        for (int i = 0; i < missions.Length; i++)
        {
            GuiMissionItem item = Instantiate(missionItemTemplate);
            item.transform.SetParent(missionItemParent, false);
            item.Init(missions[i]);
            ArrayExtensions.Add(ref missionItems, item);

        }
        UpdateMissions();
    }

    void UpdateMissions()
    {
        MissionConditionBase[] missions = MissionManager.Instance.Missions;
        // Bounded by both lengths, so rows beyond the manager's array, or missions without a row,
        // are skipped.
        for (int i = 0; i < Mathf.Min(missionItems.Length, missions.Length); i++)
        {
            if (indexOfCurrentMission < 0)
            {
                // The test reads the mission the row held before this pass's Init. Since && binds
                // tighter than ||, a row qualifies when it is done and unclaimed, or when it is
                // the current mission.
                if (missionItems[i].CurrentMission.IsDone && !missionItems[i].CurrentMission.IsClaimed || MissionManager.Instance.CurrentMission == missionItems[i].CurrentMission)
                {
                    indexOfCurrentMission = i;
                }
            }
            missionItems[i].Init(missions[i]);
        }
        // Scrolls so the chosen row is at the top, assuming 140 units per row; for example index 3
        // gives 420. With none found the list stays at its top.
        missionItemParent.anchoredPosition = new Vector2(0, Mathf.Max(0, indexOfCurrentMission) * 140);
    }
}
