/*
 * Pools particle effects. StartEffect reuses an inactive instance whose name begins with the
 * effect type, or else instantiates the matching prefab under this object, and then plays it at
 * the given position. A coroutine deactivates each played effect after its main duration, and the
 * game-end event deactivates every instance at once. Other code reaches it through the static
 * Instance set in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EffectsHolder : MonoBehaviour
{
    public static EffectsHolder Instance;
    
    [SerializeField] private ParticleSystem sawDust; 
    [SerializeField] private ParticleSystem sparks; 
    [SerializeField] private ParticleSystem userClickOnWater; 
    [SerializeField] private ParticleSystem userClickOnBarrel;
    [SerializeField] private ParticleSystem easyLilCubeEffect;
    [SerializeField] private ParticleSystem normalLilCubeEffect;
    [SerializeField] private ParticleSystem hardLilCubeEffect;

    private readonly List<ParticleSystem> spawnedObjects = new List<ParticleSystem>();

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        // Assumes GameController.Instance is already set when this Start runs.
        GameController.Instance.GameEnd.AddListener(ReturnAllToPool);
    }

    public void ReturnAllToPool()
    {
        foreach (ParticleSystem spawnedObject in spawnedObjects)
        {
            spawnedObject.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Reuse needs the prefab's name to begin with the enum member's name, because clones carry the
    /// prefab name; for example SawDust matches a clone named "SawDust(Clone)". A prefab named
    /// otherwise gets a new instance on every call, and the list keeps growing.
    /// </summary>
    public void StartEffect(EffectType effectType, Vector3 position)
    {
        foreach (ParticleSystem spawnedObject in spawnedObjects)
        {
            if (!spawnedObject.gameObject.activeInHierarchy && spawnedObject.gameObject.name.StartsWith(effectType.ToString()))
            {
                spawnedObject.gameObject.SetActive(true);
                spawnedObject.transform.position = position;
                spawnedObject.Play();
                StartCoroutine(ReturnToPoolCoroutine(spawnedObject));
                return;
            }
        }

        ParticleSystem spawningPrefab;
        switch (effectType)
        {
            case EffectType.SawDust:
                spawningPrefab = sawDust;
                break;
            case EffectType.Sparks:
                spawningPrefab = sparks;
                break;
            case EffectType.UserClickOnWater:
                spawningPrefab = userClickOnWater;
                break;
            case EffectType.UserClickOnBarrel:
                spawningPrefab = userClickOnBarrel;
                break;
            case EffectType.EasyBarrelDestroy:
                spawningPrefab = easyLilCubeEffect;
                break;
            case EffectType.NormalBarrelDestroy:
                spawningPrefab = normalLilCubeEffect;
                break;
            case EffectType.HardBarrelDestroy:
                spawningPrefab = hardLilCubeEffect;
                break;
            default:
                // An unmapped type throws before anything is instantiated.
                throw new System.ArgumentOutOfRangeException(nameof(effectType), effectType, null);
        }

        var spawnedEffect = Instantiate(spawningPrefab);
        spawnedEffect.transform.parent = transform;
        spawnedObjects.Add(spawnedEffect);
        // Set active so the clone plays even if the prefab is saved inactive.
        spawnedEffect.gameObject.SetActive(true);
        spawnedEffect.transform.position = position;
        spawnedEffect.Play();
        StartCoroutine(ReturnToPoolCoroutine(spawnedEffect));
    }

    IEnumerator ReturnToPoolCoroutine(ParticleSystem ps)
    {
        // Waits the system's main duration in scaled time; the coroutine runs on this holder, not
        // on the effect.
        yield return new WaitForSeconds(ps.main.duration);
        ps.gameObject.SetActive(false);
    }
}
