/*
 * Collects per-run gameplay counts from static events on BarrelController, PlayerController and
 * GameController, and republishes each running total through its own static events, which missions
 * subscribe to. It also keeps the live barrels sorted by height and numbered, so it can tell
 * whether destroyed barrels follow one another. While the status is Game, it raises OnSecondTick
 * once per accumulated second of real time. On GameEnd it resets the counts, the kill chain and
 * the barrel list; missions also reset the counts whenever they progress.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using CustomTools.Extensions.Core.Array;
using CustomTools.Extensions.Core.Action;

public class StatisticManager : MonoBehaviour
{
    public static StatisticManager Instance;
    private float points;
    private int anchors;
    private int shields;
    private int shieldUsingShields;
    private int anyObstaclesInRow;
    private int anyObstalces;
    private int lightObstacles;
    private int mediumOnstacles;
    private int hardObstacles;
    private int secondsInGame;
    private int obstaclesWithShield;
    private int barrelsCount;
    private int lastKilledId;

    /// <summary>
    /// Live barrels, kept sorted by y so their IDs follow vertical order.
    /// </summary>
    private BarrelController[] barrels = new BarrelController[0];

    public static event System.Action<int> OnPointsUpdate;
    public static event System.Action<int> OnDestroyedAnyObstaclesInRow;
    public static event System.Action<int> OnDestroyedAnyObstacles;
    public static event System.Action<int> OnGetShields;
    public static event System.Action<int> OnGetAnchors;
    public static event System.Action<int> OnGetShieldUsingShield;
    public static event System.Action<int> OnDestroyedLightObstacles;
    public static event System.Action<int> OnDestroyedMediumObstacles;
    public static event System.Action<int> OnDestroyedHardObstacles;
    public static event System.Action<int> OnDestroyBarrelWithShield;
    public static event System.Action OnSecondTick;

    private void Awake()
    {
        Instance = this;
        BarrelController.OnSpawn += AddBarrel;
        BarrelController.OnKilled += UpdateDestroyedBarrels;
        BarrelController.OnReturnToPool += RemoveBarrel;

        PlayerController.OnGetShield += UpdateShields;
        PlayerController.OnGetAnchor += UpdateAnchors;
        PlayerController.OnGetShieldUsingShield += UpdateShieldUsingShield;
        PlayerController.OnDestroyBarrelUsingShield += UpdateDestroyedObstaclesWithShield;

        GameController.OnPointsUpdate += UpdatePoints;
    }

    private void OnDestroy()
    {
        BarrelController.OnSpawn -= AddBarrel;
        BarrelController.OnKilled -= UpdateDestroyedBarrels;
        BarrelController.OnReturnToPool -= RemoveBarrel;

        PlayerController.OnGetShield -= UpdateShields;
        PlayerController.OnGetAnchor -= UpdateAnchors;
        PlayerController.OnGetShieldUsingShield -= UpdateShieldUsingShield;
        PlayerController.OnDestroyBarrelUsingShield -= UpdateDestroyedObstaclesWithShield;

        GameController.OnPointsUpdate -= UpdatePoints;
    }

    void ResetOnStart()
    {
        lastKilledId = 0;
        barrelsCount = 0;
        ArrayExtensions.Clear(ref barrels);
    }

    private void Start()
    {
        GameController.Instance.GameEnd.AddListener(ResetStatictic);
        GameController.Instance.GameEnd.AddListener(ResetOnStart);
    }

    private void UpdateDestroyedObstaclesWithShield()
    {
        obstaclesWithShield++;
        OnDestroyBarrelWithShield.SafeInvoke(obstaclesWithShield);
    }

    private void UpdatePoints(float point)
    {
        points += point;
        // Points accumulate as a float but are reported rounded. For example, 2.4 + 2.4 = 4.8
        // reports 5.
        OnPointsUpdate.SafeInvoke(Mathf.RoundToInt(points));
    }
    float accumulator;

    void Update()
    {
        if (GameController.Instance.CurrentGameStatus == GameStatus.Game)
        {
            // Uses unscaled real time, so ticks ignore Time.timeScale.
            accumulator += CalculateDelta();
            CheckSecond();
        }
    }

    private void UpdateShields()
    {
        shields++;
        OnGetShields.SafeInvoke(shields);
    }

    private void UpdateAnchors()
    {
        anchors++;
        OnGetAnchors.SafeInvoke(anchors);
    }

    private void UpdateShieldUsingShield()
    {
        shieldUsingShields++;
        OnGetShieldUsingShield.SafeInvoke(shieldUsingShields);
    }



    /// <summary>
    /// Each spawn takes the next number, then the list is re-sorted by y and renumbered from the
    /// top down. With barrels at y 10 and 20 and a new one at y 15 (count 3), the IDs become 1, 2,
    /// 3 for y 10, 15, 20.
    /// </summary>
    private void AddBarrel(BarrelController barrel)
    {
        barrelsCount++;
        barrel.ID = barrelsCount;

        ArrayExtensions.Add(ref barrels, barrel);
        var newOrder = barrels.OrderBy(controller => controller.transform.position.y).ToList();

        ArrayExtensions.Clear(ref barrels);

        ArrayExtensions.AddRange(ref barrels, newOrder.ToArray());

        int currentID = barrelsCount;
        for (int i = barrels.Length - 1; i >= 0; i--)
        {
            barrels[i].ID = currentID;
            currentID--;
        }
    }

    private void RemoveBarrel(BarrelController barrel)
    {
        // Removal does not renumber, so gaps remain until the next spawn.
        ArrayExtensions.Remove(ref barrels, barrel);
    }

    private void UpdateDestroyedBarrels(BarrelController barrel)
    {
        anyObstalces++;

        switch (barrel.BarrelDifficult)
        {
            case Difficulty.Easy:
                lightObstacles++;
                OnDestroyedLightObstacles.SafeInvoke(lightObstacles);
                break;
            case Difficulty.Normal:
                mediumOnstacles++;
                OnDestroyedMediumObstacles.SafeInvoke(mediumOnstacles);
                break;
            case Difficulty.Hard:
                hardObstacles++;
                OnDestroyedHardObstacles.SafeInvoke(hardObstacles);
                break;
        }

        // The chain continues only when the ID is one above the previous kill. For example, 4 then
        // 5 gives 2 in a row, while 4 then 7 restarts at 1.
        if (lastKilledId == (barrel.ID - 1))
            anyObstaclesInRow++;
        else
            anyObstaclesInRow = 1;

        lastKilledId = barrel.ID;

        // The overall totals are reported after the per-difficulty event.
        OnDestroyedAnyObstacles.SafeInvoke(anyObstalces);
        OnDestroyedAnyObstaclesInRow.SafeInvoke(anyObstaclesInRow);
    }

    /// <summary>
    /// Clears the counters only, leaving barrelsCount, lastKilledId, the barrel list and the second
    /// accumulator untouched; ResetOnStart handles the barrel state.
    /// </summary>
    public void ResetStatictic()
    {
        anyObstaclesInRow = 0;
        shields = 0;
        shieldUsingShields = 0;
        points = 0;
        anyObstalces = 0;
        lightObstacles = 0;
        mediumOnstacles = 0;
        hardObstacles = 0;
        anchors = 0;
        obstaclesWithShield = 0;
    }

    void CheckSecond()
    {
        if (accumulator >= 1f)
        {
            // Keeps the fraction, so at most one tick fires per frame. For example, 1.3 leaves
            // 0.3.
            accumulator %= 1f;
            OnSecondTick.SafeInvoke();
        }
    }

    float lastRealTime;
    float realTimeErrorAccumulator;

    /// <summary>
    /// Returns the real-time delta since the last call, quantized to 0.00001 s. The remainder
    /// carries over in realTimeErrorAccumulator, so no time is lost across frames.
    /// </summary>
    float CalculateDelta()
    {
        float now = Time.realtimeSinceStartup;
        float timeDelta = now - lastRealTime;
        // Negative deltas are dropped.
        realTimeErrorAccumulator += Mathf.Max(0.0f, timeDelta);
        // For example, 0.0166667 accumulated gives (int)1666.67 = 1666, so 0.01666 is returned and
        // about 0.0000067 is carried.
        timeDelta = 0.00001f * (int)(realTimeErrorAccumulator * 100000.0f);
        realTimeErrorAccumulator -= timeDelta;

        // A long gap, including the first call while lastRealTime is still 0, is clamped to one
        // second.
        if (timeDelta > 1.0f)
        {
            timeDelta = 1.0f;
        }

        lastRealTime = now;
        return timeDelta;
    }
}
