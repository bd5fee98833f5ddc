using System.Collections.Generic;
using UnityEngine;

public class ShitHolder : MonoBehaviour
{
    /// <summary>
    /// The last instance to wake becomes the global one.
    /// </summary>
    public static ShitHolder Instance;

    [SerializeField] private ShieldBonus shieldPrefab;
    [SerializeField] private AnchorBonus anchorPrefab;

    private readonly List<ShieldBonus> spawnedShields = new List<ShieldBonus>();
    private readonly List<AnchorBonus> spawnedAnchors = new List<AnchorBonus>();

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Reuses the first inactive shield; a new one is created only when all are active. Callers
    /// release by deactivating.
    /// </summary>
    public ShieldBonus GetShieldObject()
    {
        foreach (ShieldBonus obj in spawnedShields)
        {
            if (!obj.gameObject.activeInHierarchy)
            {
                obj.gameObject.SetActive(true);

                return obj;
            }
        }

        return SpawnOneMoreShieldObject();
    }

    private ShieldBonus SpawnOneMoreShieldObject()
    {
        ShieldBonus newObj = Instantiate(shieldPrefab);
        // Spawned objects sit under this holder so they share its lifetime.
        newObj.transform.parent = transform;
        spawnedShields.Add(newObj);
        return newObj;
    }

    /// <summary>
    /// Same pooling rule as shields, kept in a separate list.
    /// </summary>
    public AnchorBonus GetAnchorObject()
    {
        foreach (AnchorBonus obj in spawnedAnchors)
        {
            if (!obj.gameObject.activeInHierarchy)
            {
                obj.gameObject.SetActive(true);

                return obj;
            }
        }

        return SpawnOneMoreAnchorObject();
    }

    private AnchorBonus SpawnOneMoreAnchorObject()
    {
        AnchorBonus newObj = Instantiate(anchorPrefab);
        newObj.transform.parent = transform;
        spawnedAnchors.Add(newObj);
        return newObj;
    }
}
