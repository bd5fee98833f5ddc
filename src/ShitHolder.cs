/*
 * Pools shield and anchor pickups as children of this object. Each Get method reactivates and
 * returns the first inactive instance in its list. It instantiates a new one from the prefab only
 * when every listed instance is active. An object goes back to the pool simply by being
 * deactivated. Awake stores this component in Instance, so callers reach the holder that woke most
 * recently.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShitHolder : MonoBehaviour
{
    public static ShitHolder Instance;

    [SerializeField] private ShieldBonus shieldPrefab;
    [SerializeField] private AnchorBonus anchorPrefab;

    private readonly List<ShieldBonus> spawnedShields = new List<ShieldBonus>();
    private readonly List<AnchorBonus> spawnedAnchors = new List<AnchorBonus>();

    private void Awake()
    {
        Instance = this;
    }

    public ShieldBonus GetShieldObject()
    {
        foreach (ShieldBonus shield in spawnedShields)
        {
            // The search is linear over every instance spawned so far.
            if (!shield.gameObject.activeInHierarchy)
            {
                shield.gameObject.SetActive(true);

                return shield;
            }
        }

        return SpawnOneMoreShieldObject();
    }

    private ShieldBonus SpawnOneMoreShieldObject()
    {
        ShieldBonus newShield = Instantiate(shieldPrefab);
        newShield.transform.parent = transform;
        // A new instance is added to the list, so later requests can reuse it.
        spawnedShields.Add(newShield);
        return newShield;
    }

    public AnchorBonus GetAnchorObject()
    {
        foreach (AnchorBonus anchor in spawnedAnchors)
        {
            if (!anchor.gameObject.activeInHierarchy)
            {
                anchor.gameObject.SetActive(true);

                return anchor;
            }
        }

        return SpawnOneMoreAnchorObject();
    }

    private AnchorBonus SpawnOneMoreAnchorObject()
    {
        AnchorBonus newAnchor = Instantiate(anchorPrefab);
        newAnchor.transform.parent = transform;
        spawnedAnchors.Add(newAnchor);
        return newAnchor;
    }
}
