/*
 * Tracks the active mission, using the MissionConditionBase components on the same GameObject as
 * the list and the PlayerPrefs "CurrentMission" id as the pointer. Awake subscribes to the static
 * mission events and initialises the active mission, unless every mission is already complete.
 * When a mission reports done, it is marked done and the next component in the array becomes
 * active and is initialised. Then the success popup shows its description and OnMissionChanged
 * notifies listeners.
 */
using UnityEngine;
using CustomTools.Extensions.Core.Array;
using CustomTools.Extensions.Core.Action;

public class MissionManager : MonoBehaviour
{
    public static MissionManager Instance;

    [SerializeField]
    private GuiMissionSucceessPopup missionSucceessPopup;

    MissionConditionBase[] missions = null;

    public bool IsThereClaimedMissions
    {
        get
        {
            // True when at least one mission is done but not yet claimed.
            return missions.Find(m => m.IsDone && !m.IsClaimed) != null;
        }
    }

    MissionConditionBase currentMission = null;

    public MissionConditionBase CurrentMission
    {
        get
        {
            if (currentMission == null)
            {
                // Resolved lazily from the stored id, which is 1 when nothing is stored yet.
                int id = PlayerPrefs.GetInt("CurrentMission", 1);
                currentMission = Missions.Find(m => m.ID == id);
            }


            return currentMission;
        }
        protected set
        {
            currentMission = value;
            // Persisting the id lets the same mission be restored in the next session.
            PlayerPrefs.SetInt("CurrentMission", currentMission.ID);
        }
    }

    private bool AllMissionsComplete
    {
        get
        {
            // With five missions whose last ID is 5, the last completion stores 6, which equals
            // Length + 1.
            return PlayerPrefs.GetInt("CurrentMission", 1).Equals(Missions.Length + 1);
        }
    }
    public static event System.Action OnMissionChanged;
    private void Awake()
    {
        Instance = this;
        MissionConditionBase.OnMissionDone += MissionDone;
        MissionConditionBase.OnMissionClaimed += MissionClaimed;

        if (AllMissionsComplete)
        {
            // Missions Completed
        }
        else
        {
            CurrentMission.Init();
        }
    }

    private void OnDestroy()
    {
        MissionConditionBase.OnMissionDone -= MissionDone;
        MissionConditionBase.OnMissionClaimed -= MissionClaimed;
    }


    private void MissionDone(MissionConditionBase mission)
    {
        // Once everything is complete, the manager stops listening for done events.
        if (AllMissionsComplete)
        {
            MissionConditionBase.OnMissionDone -= MissionDone;
            return;
        }

        mission.IsDone = true;

        // Next is found by position in the component array, not by id.
        var next = Missions.Next(CurrentMission);
        if (next != null)
        {
            CurrentMission = next;
            CurrentMission.Init();
        }
        else
        {
            // With no next mission, one past the last id is stored instead, which
            // AllMissionsComplete detects.
            PlayerPrefs.SetInt("CurrentMission", CurrentMission.ID + 1);
        }
        missionSucceessPopup.Show(mission.Description);
        OnMissionChanged.SafeInvoke();
    }

    private void MissionClaimed(MissionConditionBase mission)
    {
        OnMissionChanged.SafeInvoke();
    }

    public MissionConditionBase GetMissionById(int id)
    {
        return missions.Find(m => m.ID.Equals(id));
    }

    /// <summary>
    /// Fetched from this GameObject's components once and then cached; the array order is the
    /// component order.
    /// </summary>
    public MissionConditionBase[] Missions
    {
        get
        {
            if (missions.IsNullOrEmpty())
                missions = GetComponents<MissionConditionBase>();

            return missions;
        }
    }

}
