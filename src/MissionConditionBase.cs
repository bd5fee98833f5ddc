/*
 * Base component for a single mission whose progress lives in PlayerPrefs under keys built from
 * its id, so two missions with the same id share progress. CheckoutMission receives a running
 * statistic total. When that total reaches conditionCount, it resets the statistics and counts one
 * repetition. When the repetitions reach times, it raises the static OnMissionDone event.
 * MissionManager listens to that event, marks the mission done and advances. Claim only raises
 * OnMissionClaimed.
 */
using UnityEngine;
using CustomTools.Extensions.Core.Action;

[System.Serializable]
public class MissionConditionBase : MonoBehaviour
{
    [SerializeField] protected int id;
    [SerializeField] protected string descriptionKey;
    [SerializeField] protected int reward;
    [SerializeField] protected int times;
    [SerializeField] protected int conditionCount;
    [SerializeField] protected bool inRowCondition;

    public static event System.Action<MissionConditionBase> OnMissionDone;
    public static event System.Action<MissionConditionBase> OnMissionClaimed;

    protected int currentTimes, currentConditionCount;
    public int CurrentTimes
    {
        get
        {
            // The getter reads PlayerPrefs on every call and overwrites the cached field, so the
            // field is only a copy. For id 3 the key is "Mission 3times".
            return currentTimes = PlayerPrefs.GetInt("Mission " + id + "times", 0);
        }

        set
        {
            currentTimes = value;
            PlayerPrefs.SetInt("Mission " + id + "times", currentTimes);
        }
    }

    public virtual bool IsDone
    {
        get
        {
            return PlayerPrefs.GetInt("Mission is done " + id, 0).Equals(1);
        }
        set
        {
            // Assigning false does nothing, so once stored as 1 the done flag stays set. Assigning
            // true also fills the repetition counter up to times, so TimesCount shows a full
            // counter.
            if (value)
            {
                CurrentTimes = times;
                PlayerPrefs.SetInt("Mission is done " + id, 1);
            }
        }
    }

    public virtual bool IsClaimed
    {
        get
        {
            return PlayerPrefs.GetInt("Mission is claimed " + id, 0).Equals(1);
        }
        set
        {
            // As with IsDone, false is ignored, so a claim cannot be undone through this property.
            if (value)
                PlayerPrefs.SetInt("Mission is claimed " + id, 1);
        }
    }

    public void Claim()
    {
        // Only raises the event; IsClaimed is not changed here.
        OnMissionClaimed.SafeInvoke(this);
    }

    #region Getters

    public int ID { get { return id; } set { id = value; } }
    public string DecsriptionKey { get { return descriptionKey; } }
    /// <summary>
    /// The localized text is a format string with conditionCount as its first argument, followed by
    /// the counter suffix.
    /// </summary>
    public virtual string Description { get { return string.Format(LocalizationManager.GetText(descriptionKey), conditionCount) + TimesCount; } }
    /// <summary>
    /// Only missions with more than one repetition show a counter. For example, times 3 with two
    /// done gives " (2/3)".
    /// </summary>
    public virtual string TimesCount { get { return times > 1 ? (" (" + CurrentTimes + "/" + times + ")") : string.Empty; } }
    public int Reward { get { return reward; } }
    public int Times { get { return times; } }
    public int ConditionCount { get { return conditionCount; } }

    #endregion

    public virtual void Init()
    {
    }

    /// <summary>
    /// Removes the handler that Init subscribed, whichever statistic it listens to.
    /// </summary>
    protected virtual void OnDestroy()
    {
        StatisticManager.OnPointsUpdate -= CheckoutMission;
        StatisticManager.OnDestroyedAnyObstaclesInRow -= CheckoutMission;
        StatisticManager.OnDestroyedAnyObstacles -= CheckoutMission;
        StatisticManager.OnGetShields -= CheckoutMission;
        StatisticManager.OnGetAnchors -= CheckoutMission;
        StatisticManager.OnGetShieldUsingShield -= CheckoutMission;
        StatisticManager.OnDestroyedLightObstacles -= CheckoutMission;
        StatisticManager.OnDestroyedMediumObstacles -= CheckoutMission;
        StatisticManager.OnDestroyedHardObstacles -= CheckoutMission;
        StatisticManager.OnDestroyBarrelWithShield -= CheckoutMission;
    }

    protected virtual void Done()
    {
        OnMissionDone.SafeInvoke(this);
    }

    /// <summary>
    /// Returns true when this repetition completes the mission. With times 1 the counter is set to
    /// 1 directly. Otherwise it is incremented and compared for equality, so times 3 turns true on
    /// the third call.
    /// </summary>
    protected virtual bool CheckTimesCount()
    {
        if (times == 1)
        {
            CurrentTimes = 1;
            return true;
        }

        CurrentTimes++;
        return CurrentTimes == times;
    }

    /// <summary>
    /// Receives the running total reported by a StatisticManager event.
    /// </summary>
    protected virtual void CheckoutMission(int currentAmount)
    {
        // Stops repeated completions once the done flag is stored.
        if (IsDone)
            return;

        if (currentAmount >= ConditionCount)
        {
            // Resets every running statistic, not only the one this mission watches, so the next
            // repetition counts from zero.
            StatisticManager.Instance.ResetStatictic();
            if (CheckTimesCount())
            {
                Done();
            }
        }
    }
}
