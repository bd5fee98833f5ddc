/*
 * Pools scenery objects. Start makes one inactive copy of each prefab, and GetEnvironmentObject
 * activates and returns the first inactive one, or instantiates a random prefab when all are in
 * use. Callers give objects back by deactivating them, and Instance is set in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnvironmentHolder : MonoBehaviour
{
    public static EnvironmentHolder Instance;
    [SerializeField] private List<EnvironmentObject> environmentPrefabs = new List<EnvironmentObject>();
    
    private readonly List<EnvironmentObject> spawnedObjects = new List<EnvironmentObject>();

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        foreach (EnvironmentObject envPrefab in environmentPrefabs)
        {
            EnvironmentObject envObj = Instantiate(envPrefab);
            envObj.transform.parent = transform;
            envObj.gameObject.SetActive(false);
            spawnedObjects.Add(envObj);
        }
    }

    /// <summary>
    /// Before Start has run, the pool is empty, so every call spawns a new object.
    /// </summary>
    public EnvironmentObject GetEnvironmentObject()
    {
        foreach (EnvironmentObject spawnedObject in spawnedObjects)
        {
            if (!spawnedObject.gameObject.activeInHierarchy)
            {
                spawnedObject.gameObject.SetActive(true);
                return spawnedObject;
            }
        }

        return SpawnOneMoreRandomEnvironmentObject();
    }

    private EnvironmentObject SpawnOneMoreRandomEnvironmentObject()
    {
        // Random.Range with ints excludes its upper bound, so the index runs from 0 to Count - 1.
        EnvironmentObject envObj =
            Instantiate(environmentPrefabs[Random.Range(0, environmentPrefabs.Count)]);
        envObj.transform.parent = transform;
        spawnedObjects.Add(envObj);
        return envObj;
    }
}
