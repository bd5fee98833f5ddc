/*
 * Drives one pooled barrel obstacle: while alive it bobs its sprite up and down with a mirrored
 * reflection and rocks about z, and player clicks wear its health down to a kill. The three static
 * events are shared by every barrel and announce spawn, kill and return to the pool. OnEnable
 * resets health and turns sprites and colliders back on, so a barrel reactivated from the pool
 * starts fresh. Death turns them off and plays a destroy effect chosen by BarrelDifficult, and
 * OnTrailDestroyed deactivates the barrel for reuse.
 */
using System;
using CustomTools.Extensions.Core.Action;
using MoreMountains.NiceVibrations;
using UnityEngine;
using UnityEngine.Events;

public class BarrelController : TrailDependencyObject
{
    public static event Action<BarrelController> OnSpawn;

    public static event Action<BarrelController> OnKilled;

    public static event Action<BarrelController> OnReturnToPool;

    public int ClicksToDestroy;
    /// <summary>
    /// Kept between 0 and ClicksToDestroy by PlayerClicked; reset to ClicksToDestroy on every
    /// enable.
    /// </summary>
    private int currentAmountOfHealth;

    public int CurrentAmountOfHealth
    {
        get { return currentAmountOfHealth; }
    }

    public Difficulty BarrelDifficult;

    /// <summary>
    /// minOffset is the lowest local y of the bob; the top is fixed at 0 by the clamp in Update.
    /// </summary>
    [SerializeField] private float minOffset;
    [SerializeField] private float offsetSpeed;
    [SerializeField] private float maxRotationOffset;
    [SerializeField] private float rotationOffsetSpeed;
    [SerializeField] private SpriteRenderer barrelSprite;
    [SerializeField] private SpriteRenderer reflectionSprite;
    [SerializeField] private ParticleSystem barrelAnimation;
    [SerializeField] private Collider2D clickCollider;
    [SerializeField] private Collider2D crashCollider;

    private ParticleSystem.EmissionModule emissionModule;
    private EffectsHolder effectsHolder;
    /// <summary>
    /// The reflection's starting local position, from which its bob is mirrored.
    /// </summary>
    private Vector3 cashedLocalOffsetOfReflection;

    private bool isMovingUp;
    private bool isRotatingRight;

    private bool isAlive;

    public int ID;

    private void Awake()
    {
        // Cached in Awake because OnEnable, which runs before Start on first activation, already
        // writes to it.
        emissionModule = GetComponentInChildren<ParticleSystem>().emission;
    }

    void Start()
    {
        effectsHolder = EffectsHolder.Instance;
        cashedLocalOffsetOfReflection = reflectionSprite.transform.localPosition;
    }

    void Update()
    {
        if (isAlive)
        {
            var barrelPosition = barrelSprite.transform.localPosition;
            barrelPosition.y += isMovingUp
                ? offsetSpeed * Time.deltaTime
                : -offsetSpeed * Time.deltaTime;
            // Clamped at both ends so a long frame cannot overshoot; the check below then reverses
            // direction.
            barrelPosition.y = Mathf.Clamp(barrelPosition.y, minOffset, 0);
            barrelSprite.transform.localPosition = barrelPosition;

            var reflectionPosition = cashedLocalOffsetOfReflection;
            // Mirrors the bob: with the barrel 0.1 below rest, the reflection sits 0.1 above its
            // cached position.
            reflectionPosition.y -= barrelPosition.y;
            reflectionSprite.transform.localPosition = reflectionPosition;

            if (barrelPosition.y <= minOffset || barrelPosition.y >= 0)
            {
                // Reaching either end flips direction, so the next frame moves back into the
                // range.
                isMovingUp = !isMovingUp;
            }

            transform.Rotate(0, 0,
                isRotatingRight
                    ? rotationOffsetSpeed * Time.deltaTime
                    : -rotationOffsetSpeed * Time.deltaTime);

            // eulerAngles.z is 0..360, so it is read as a signed tilt: a small negative tilt is
            // near 0, not near 360.
            if (Mathf.Abs(Mathf.DeltaAngle(0, transform
                .eulerAngles.z)) >= maxRotationOffset)
            {
                isRotatingRight = !isRotatingRight;
            }
        }

        //DebuggingHpOfBarrel
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            currentAmountOfHealth--;
        }

        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            // Raising ClicksToDestroy along with health keeps health at or under the maximum, so
            // the health bar's ratio stays at most 1.
            currentAmountOfHealth++;
            if (currentAmountOfHealth > ClicksToDestroy)
            {
                ClicksToDestroy = currentAmountOfHealth;
            }
        }
    }

    private void OnEnable()
    {
        emissionModule.enabled = true;

        // Fast-forwards the particle system by 5 seconds so it looks already running instead of
        // starting from nothing.
        GetComponentInChildren<ParticleSystem>().Simulate(5f);
        TurnEffects(true);

        // Full health on every enable, including reuse from BarrelHolder's pool.
        currentAmountOfHealth = ClicksToDestroy;
    }

    private void TurnEffects(bool turn)
    {
        isAlive = turn;
        crashCollider.enabled = turn;
        clickCollider.enabled = turn;
        barrelSprite.enabled = turn;
        reflectionSprite.enabled = turn;
    }

    public void PlayerClicked(int amount = 1)
    {
        currentAmountOfHealth -= amount;
        // Overkill is clamped: 2 health hit for 5 gives -3, clamped to 0, which kills.
        currentAmountOfHealth = Mathf.Clamp(currentAmountOfHealth, 0, ClicksToDestroy);

        if (currentAmountOfHealth <= 0)
        {
            MMVibrationManager.Haptic(HapticTypes.HeavyImpact);
            // Raised before TurnEffects(false), so listeners still see the barrel's sprites and
            // colliders enabled.
            OnKilled.SafeInvoke(this);
            // Disabling colliders and sprites leaves the object active but no longer hittable or
            // visible until it is pooled.
            TurnEffects(false);
            barrelAnimation.Stop();
            UpdateEffect();
        }
        else
        {
            MMVibrationManager.Haptic(HapticTypes.MediumImpact);
        }
    }

    private void UpdateEffect()
    {
        // The effect plays at the barrel's position at death; a Difficulty outside the three cases
        // throws.
        switch (BarrelDifficult)
        {
            case Difficulty.Easy:
                effectsHolder.StartEffect(EffectType.EasyBarrelDestroy, transform.position);
                break;
            case Difficulty.Normal:
                effectsHolder.StartEffect(EffectType.NormalBarrelDestroy, transform.position);
                break;
            case Difficulty.Hard:
                effectsHolder.StartEffect(EffectType.HardBarrelDestroy, transform.position);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    protected override void OnTrailDestroyed()
    {
        // Removes this handler before pooling so the same event cannot reach the barrel again
        // after it is reused.
        prevEvent.RemoveListener(OnTrailDestroyed);
        ReturnToPool();
    }

    public void ReturnToPool()
    {
        // Listeners hear the event while the barrel is still active; SetActive(false) is what
        // marks it free for BarrelHolder.GetBarrelObject.
        OnReturnToPool.SafeInvoke(this);
        gameObject.SetActive(false);
    }

    public void Spawn()
    {
        // Clear then Play restarts the animation from an empty state rather than continuing old
        // particles.
        barrelAnimation.Clear();
        barrelAnimation.Play();
        OnSpawn.SafeInvoke(this);
    }
}
