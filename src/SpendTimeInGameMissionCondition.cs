/*
 * A mission that counts StatisticManager's one-second ticks into a per-ID PlayerPrefs total,
 * completing when the total reaches conditionCount × 3600. It skips the base repetition check: a
 * completion increments CurrentTimes once and calls Done.
 */
using UnityEngine;

public class SpendTimeInGameMissionCondition : MissionConditionBase
{
    private int secondsCondition;

    private int SpendGameTimeInSeconds
    {
        get
        {
            return PlayerPrefs.GetInt("SpendTimeInGame" + ID, 0);
        }
        set
        {
            PlayerPrefs.SetInt("SpendTimeInGame" + ID, value);
        }
    }

    public override void Init()
    {
        base.Init();
        // For example, conditionCount 2 needs 7200 ticks.
        secondsCondition = conditionCount * 3600;
        // Unsubscribes only in OnDestroy, so calling Init twice counts each second twice.
        StatisticManager.OnSecondTick += ChekoutTimeMission;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        StatisticManager.OnSecondTick -= ChekoutTimeMission;
    }

    private void ChekoutTimeMission()
    {
        if (IsDone)
            return;

        // Each tick reads and writes PlayerPrefs, so the total survives restarts.
        SpendGameTimeInSeconds++;
        if (SpendGameTimeInSeconds >= secondsCondition)
        {
            // Resets all running statistics, as the base CheckoutMission does.
            StatisticManager.Instance.ResetStatictic();
            CurrentTimes++;
            // Mission is done
            Done();
        }
    }

}
