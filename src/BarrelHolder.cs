/*
 * Pools barrels by difficulty and decides which to place next. GetBarrelsThatNeedToBeSpawn reads
 * GameController's current barrel settings, picks a count between their minimum and maximum
 * inclusive, and gives each slot a random available difficulty. A barrel of that difficulty is
 * reused if an inactive one is in the pool; otherwise a new one is instantiated from the matching
 * prefab under this object. Barrels return to the pool just by being deactivated, as
 * BarrelController.ReturnToPool does.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BarrelHolder : MonoBehaviour
{
    public static BarrelHolder Instance;

    [SerializeField] private BarrelController easyBarrel;
    [SerializeField] private BarrelController normalBarrel;
    [SerializeField] private BarrelController hardBarrel;

    private readonly List<BarrelController> spawnedObjects = new List<BarrelController>();

    private GameController gameController;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        gameController = GameController.Instance;
    }

    public List<BarrelController> GetBarrelsThatNeedToBeSpawn()
    {
        var barrels = new List<BarrelController>();
        var barrelDifficultSettings = gameController.GetCurrentBarrelDifficultSetting();

        // Integer Random.Range excludes the upper bound, hence the +1: MinAmount 1 and MaxAmount 3
        // give 1, 2 or 3 barrels.
        var rnd = Random.Range(barrelDifficultSettings.MinAmount, barrelDifficultSettings.MaxAmount + 1);

        for (var i = 0; i < rnd; i++)
        {
            // Sorting by random keys and taking the first entry picks a random difficulty; the
            // reshuffled list is stored back into the settings value, and an empty list makes the
            // [0] read throw.
            barrelDifficultSettings.AvailableDifficulties =
                barrelDifficultSettings.AvailableDifficulties.OrderBy(d => Random.Range(0, 100)).ToList();

            var barrel = GetBarrelObject(barrelDifficultSettings.AvailableDifficulties[0]);
            barrels.Add(barrel);
        }

        return barrels;
    }

    private BarrelController GetBarrelObject(Difficulty difficult)
    {
        foreach (var barrel in spawnedObjects)
        {
            if (!barrel.gameObject.activeInHierarchy && barrel.BarrelDifficult == difficult)
            {
                // Activating runs the barrel's OnEnable, which restores full health before it is
                // returned; the first inactive match in creation order is reused.
                barrel.gameObject.SetActive(true);
                return barrel;
            }
        }

        return SpawnOneMoreBarrel(difficult);
    }

    private BarrelController SpawnOneMoreBarrel(Difficulty difficult)
    {
        BarrelController target;

        switch (difficult)
        {
            case Difficulty.Easy:
                target = easyBarrel;
                break;
            case Difficulty.Normal:
                target = normalBarrel;
                break;
            case Difficulty.Hard:
                target = hardBarrel;
                break;
            default:
                throw new System.ArgumentOutOfRangeException(nameof(difficult), difficult, null);
        }

        var barrelObject = Instantiate(target);
        barrelObject.transform.parent = transform;
        // Added to spawnedObjects right away, so the barrel can be reused once it is later
        // deactivated.
        spawnedObjects.Add(barrelObject);

        return barrelObject;
    }
}
