/*
 * One row of the mission list. Init hides every state marker, then picks one of three states. A
 * done but unclaimed mission shows a claim button, a claimed one shows a done mark, and any other
 * mission shows its reward. That reward uses the active color for the manager's current mission,
 * or a lock icon and lock color otherwise. Claim marks the mission claimed, redraws the row and
 * pays the reward.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuiMissionItem : MonoBehaviour
{
    [SerializeField]
    private Text numberText;
    [SerializeField]
    private Text descriptionText;
    [SerializeField]
    private GameObject claimGameObject;
    [SerializeField]
    private GuiMissionPointsView pointsGameObject;
    [SerializeField]
    private GameObject doneGameObject;
    [SerializeField]
    private GameObject lockIcon;
    [SerializeField]
    private Color activeColor;
    [SerializeField]
    private Color lockColor;
    [SerializeField]
    private Text claimBtnText;

    private MissionConditionBase currentMission;
    public MissionConditionBase CurrentMission { get { return currentMission; } }

    private void Awake()
    {
        claimGameObject.GetComponent<Button>().onClick.AddListener(Claim);
    }

    public void Init(MissionConditionBase mission)
    {
        // Everything is reset first because a row is re-initialised on each screen open and after
        // a claim. Without it, a marker from the previous state would stay visible.
        claimGameObject.SetActive(false);
        pointsGameObject.gameObject.SetActive(false);
        doneGameObject.SetActive(false);
        lockIcon.SetActive(false);

        currentMission = mission;
        numberText.text = mission.ID.ToString();
        descriptionText.text = mission.Description;
        descriptionText.color = activeColor;

        pointsGameObject.Init(mission.Reward);
        pointsGameObject.SetColor(activeColor);
        if (mission.IsDone && !mission.IsClaimed)
        {
            numberText.gameObject.SetActive(true);
            claimGameObject.SetActive(true);
        }
        else if (mission.IsClaimed)
        {
            numberText.gameObject.SetActive(true);
            doneGameObject.SetActive(true);
        }
        else
        {
            // Only the manager's current mission is unlocked, so it hides the lock and shows its
            // number. The others show the lock, hide the number and use the lock color for text
            // and reward.
            lockIcon.SetActive(!MissionManager.Instance.CurrentMission.Equals(currentMission));
            numberText.gameObject.SetActive(MissionManager.Instance.CurrentMission.Equals(currentMission));
            pointsGameObject.SetColor(MissionManager.Instance.CurrentMission.Equals(currentMission) ? activeColor : lockColor);
            pointsGameObject.gameObject.SetActive(true);
            descriptionText.color = MissionManager.Instance.CurrentMission.Equals(currentMission) ? activeColor : lockColor;
        }
    }

    void Claim()
    {
        if (currentMission.IsDone && !currentMission.IsClaimed)
        {
            // IsClaimed is set before the redraw so Init draws the done state. A second click then
            // fails the guard instead of paying the reward twice.
            currentMission.IsClaimed = true;
            currentMission.Claim();
            Init(currentMission);
            GameController.Instance.AddCurrency(currentMission.Reward);
        }
    }
}
