/*
 * Moves and renders the player's boat in two modes. Under player control it sails along its
 * heading at currentSpeed and turns with the Handwheel. In demo mode it steers kinematically
 * through queued waypoints. Collisions forwarded by PlayerCollider are sorted by layer name into a
 * crash, a shield use, a barrel destruction, or a shield or anchor pickup. Static events report
 * the pickups and shield uses, which StatisticManager counts. The hull, bulk and shadow are three
 * transforms rotated together, and SetAliveStatus switches their sprites, trail and particles as a
 * group.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.NiceVibrations;
using CustomTools.Extensions.Core.Action;

public class PlayerController : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem boatBubblesParticleSystem;
    [SerializeField]
    private ParticleSystem boatExplosionParticleSystem;
    [SerializeField]
    private Transform ship;
    [SerializeField]
    private Transform shipDown;
    [SerializeField]
    private Transform shipShadow;

    [SerializeField]
    PlayerCollider playerCollider;

    Handwheel handWheel;
    float currentSpeed;
    GameController gameController;

    TrailRenderer trailRenderer;
    SpriteRenderer boatSprite;
    SpriteRenderer boatDownSprite;
    SpriteRenderer boatShadowSprite;
    CameraController cameraController;
    SoundController soundController;
    PlayerShield playerShield;

    Rigidbody2D rgb;

    float lastVibrationTime;

    string currentTailName;
    public string CurrentTailName
    {
        get
        {
            // The name comes from the last trigger on the "Tail" layer, with the "(Clone)" suffix
            // cut off. For example, "Tail1(Clone)" gives "Tail1".
            if (!string.IsNullOrEmpty(currentTailName))
            {
                int index = currentTailName.IndexOf("(Clone)");
                return currentTailName.Remove(index);
            }
            else
                return "Something wrong";
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (LayerMask.LayerToName(other.gameObject.layer) == "Tail")
        {
            currentTailName = other.name;
        }
    }

    ControlledBy controlledByStatus = ControlledBy.ByDemo;

    float timeThatIsNeedToAriveToDestinationPoint = 2f;
    /// <summary>
    /// Queue of demo waypoints: LoadNextDemoPoints appends to it, and MovementInDemo steers toward
    /// index 0 and drops that point on arrival.
    /// </summary>
    List<Vector3> targetPositions = new List<Vector3>();

    public bool IsAlive { get; private set; }
    public static event System.Action OnGetShield;
    public static event System.Action OnGetAnchor;
    public static event System.Action<Vector3> OnGetAnchorPos;

    public static event System.Action OnGetShieldUsingShield;
    public static event System.Action OnDestroyBarrelUsingShield;

    private void Awake()
    {
        handWheel = Handwheel.Instance;
        gameController = GameController.Instance;
        cameraController = CameraController.Instance;
        soundController = SoundController.Instance;
        trailRenderer = GetComponentInChildren<TrailRenderer>();
        playerShield = GetComponentInChildren<PlayerShield>();
        rgb = GetComponent<Rigidbody2D>();
        boatSprite = ship.GetComponent<SpriteRenderer>();
        boatDownSprite = shipDown.GetComponent<SpriteRenderer>();
        boatShadowSprite = shipShadow.GetComponent<SpriteRenderer>();
        playerCollider.OnObjectCollision += OnCollision;
    }

    private void Start()
    {
        ChangeBoatSprite(gameController.GetPlayerBoat());
        gameController.PlayerBoatHasBeenUpdated.AddListener(ChangeBoatSprite);
    }

    private void ChangeBoatSprite(Boat boat)
    {
        boatSprite.sprite = boat.BoatSprite;
        boatDownSprite.sprite = boat.BoatBulkSprite;
        boatShadowSprite.sprite = boat.ShadowSprite;
    }

    public void ResetAndStart()
    {
        // Clears demo waypoints so that none carry over into player control.
        targetPositions.Clear();
        ship.localEulerAngles = Vector3.zero;
        shipDown.localEulerAngles = Vector3.zero;
        shipShadow.localEulerAngles = Vector3.zero;
        controlledByStatus = ControlledBy.ByPlayer;
        rgb.bodyType = RigidbodyType2D.Dynamic;

        // Places the boat behind the origin by the distance it covers before the start. For
        // example, speed 5 and TimeBeforeStart 2 give y = -10, reaching y 0 after those 2 seconds.
        float yStart = -currentSpeed * gameController.TimeBeforeStart;
        transform.position = new Vector2(0f, yStart);
        transform.eulerAngles = Vector3.zero;

        TurnOnParticles();
        SetAliveStatus(true);
    }

    public void ResetAndStartDemo()
    {
        ship.localEulerAngles = Vector3.zero;
        shipDown.localEulerAngles = Vector3.zero;
        shipShadow.localEulerAngles = Vector3.zero;
        controlledByStatus = ControlledBy.ByDemo;
        // Kinematic, so physics contacts cannot push the boat off the demo path.
        rgb.bodyType = RigidbodyType2D.Kinematic;
        // Drops the first eight queued points. At least ten must be queued, since indexes 0 and 1
        // are read next.
        targetPositions.RemoveRange(0, 8);
        boatBubblesParticleSystem.Play();
        transform.position = targetPositions[0];
        // Aims the hull at the second point, then removes the first, so steering starts toward the
        // former second point.
        Vector3 direction = targetPositions[1] - transform.position;
        ship.up = direction;
        targetPositions.RemoveAt(0);
        SetAliveStatus(true);
    }

    void SetAliveStatus(bool status)
    {
        IsAlive = status;
        // The emission module is a struct wrapper, but writes through this local copy still reach
        // the particle system.
        var boatBubblesParticleSystemEmission = boatBubblesParticleSystem.emission;
        boatBubblesParticleSystemEmission.enabled = status;
        boatSprite.enabled = IsAlive;
        boatDownSprite.enabled = IsAlive;
        boatShadowSprite.enabled = IsAlive;
        trailRenderer.enabled = status;
        // Dying plays the explosion; coming alive restarts the trail.
        if (!status)
            boatExplosionParticleSystem.Play();
        if (IsAlive)
        {
            StartCoroutine(ReswitchTrailAfterOneFrame());
        }
    }

    public void TurnOffParticles()
    {
        boatBubblesParticleSystem.Stop();
    }

    public void TurnOnParticles()
    {
        boatBubblesParticleSystem.Play();
    }

    /// <summary>
    /// Setting time to 0 for a short wait keeps the trail from drawing a streak from the old
    /// position to the reset one. After 0.1 seconds the old length is restored.
    /// </summary>
    IEnumerator ReswitchTrailAfterOneFrame()
    {
        var time = trailRenderer.time;
        trailRenderer.time = 0f;
        yield return new WaitForSeconds(0.1f);
        trailRenderer.time = time;
    }

    public void LoadNextDemoPoints(List<Vector3> positions)
    {
        targetPositions.AddRange(positions);
    }

    private void Update()
    {
        if (GameController.Instance.CurrentGameStatus == GameStatus.Police)
        {
            // In Police status the speed eases toward zero every frame, whichever mode is active.
            currentSpeed = Mathf.Lerp(currentSpeed, 0f, Time.deltaTime);
        }
        switch (controlledByStatus)
        {
            case ControlledBy.ByPlayer:
                MovementInGame();
                break;
            case ControlledBy.ByDemo:
                MovementInDemo();
                break;
        }
    }

    void MovementInGame()
    {
        if (IsAlive)
        {
            // Moves along the hull's facing, because only the three child transforms rotate and
            // the root does not.
            transform.position += ship.up.normalized * currentSpeed * Time.deltaTime;
        }

        if (IsAlive && gameController.CurrentGameStatus == GameStatus.Game)
        {
            // Turn rate is wheel rotation times BoatRotationPower per second around z. Steering
            // works only in Game status, while forward motion continues while alive.
            var rot = handWheel.CurrentWheelRotation * Vector3.forward * Time.deltaTime * gameController.BoatRotationPower;
            Rotate(rot);
        }
    }

    void Rotate(Vector3 rot)
    {
        ship.Rotate(rot, Space.World);
        shipDown.Rotate(rot, Space.World);
        shipShadow.Rotate(rot, Space.World);
    }

    void MovementInDemo()
    {

        transform.position += ship.up.normalized * currentSpeed * Time.deltaTime;

        // The hull turns gradually toward the first waypoint at a factor of 5 per second, and the
        // bulk and shadow copy its angles. At least one waypoint must be queued.
        var direction = targetPositions[0] - ship.position;
        ship.up = Vector3.Lerp(ship.up, direction, Time.deltaTime * 5f);

        shipDown.eulerAngles = ship.eulerAngles;
        shipShadow.eulerAngles = ship.eulerAngles;
        // Within 0.75 units, the waypoint counts as reached and the next one becomes the target.
        if (Vector3.Distance(transform.position, targetPositions[0]) <= 0.75f)
        {
            targetPositions.RemoveAt(0);
        }
    }

    void OnCollision(Collision2D other)
    {
        // Collisions are ignored once dead or outside Game status, so a crash is handled once.
        if (!(IsAlive && gameController.CurrentGameStatus == GameStatus.Game)) return;
        if (LayerMask.LayerToName(other.gameObject.layer) == "Coast")
        {
            if (playerShield.IsCoveredByShield)
            {
                // Coast contacts repeat every physics step through PlayerCollider, so the haptic
                // fires at most once per 0.05 seconds.
                if (Time.time - lastVibrationTime >= 0.05f)
                {
                    MMVibrationManager.Haptic(HapticTypes.HeavyImpact);
                    lastVibrationTime = Time.time;
                }
                playerShield.SetShieldStatus(false);
            }
            else
            {
                OnCrashingIntoObject(GameOverReason.CrashedOnCoast);
            }
        }

        if (LayerMask.LayerToName(other.gameObject.layer) == "Barrel")
        {
            // A shield is used up to destroy the barrel, which receives PlayerClicked(100).
            // Without a shield, the boat crashes.
            if (playerShield.IsCoveredByShield)
            {
                MMVibrationManager.Haptic(HapticTypes.HeavyImpact);
                OnDestroyBarrelUsingShield.SafeInvoke();
                playerShield.SetShieldStatus(false);
                other.gameObject.GetComponentInParent<BarrelController>().PlayerClicked(100);
                soundController.PlayAdditionalSound(AdditionalSoundEnum.BarrelExplosion, 0.5f);
            }
            else
            {
                OnCrashingIntoObject(GameOverReason.CrashedOnBarrel);
            }
        }

        if (LayerMask.LayerToName(other.gameObject.layer) == "Shield")
        {
            SoundController.Instance.PlayAdditionalSound(AdditionalSoundEnum.ShieldPicked);
            // Picking a shield while already shielded raises the extra event first, so both
            // counters grow.
            if (playerShield.IsCoveredByShield)
            {
                OnGetShieldUsingShield.SafeInvoke();
            }
            OnGetShield.SafeInvoke();
            playerShield.SetShieldStatus(true);

            // Deactivating the pickup keeps it from being collected twice.
            other.gameObject.SetActive(false);

        }

        if (LayerMask.LayerToName(other.gameObject.layer) == "Anchor")
        {
            SoundController.Instance.PlayAdditionalSound(AdditionalSoundEnum.AnchorPicked);
            OnGetAnchor.SafeInvoke();
            gameController.AddCurrency(1);

            other.gameObject.SetActive(false);

            OnGetAnchorPos.SafeInvoke(other.transform.position);
        }

    }

    void OnCrashingIntoObject(GameOverReason reason)
    {
        MMVibrationManager.Haptic(HapticTypes.Failure);
        SetAliveStatus(false);
        gameController.EndGameAfterDestroy(reason);
        // Speed is zeroed so the wreck stays where it hit.
        currentSpeed = 0f;
        cameraController.ShakeCamera();
        soundController.PlayAdditionalSound(AdditionalSoundEnum.BoatExplosion, 0.75f);
    }

    public void TurnOffShield()
    {
        playerShield.SetShieldStatus(false);
    }

    public void SetUpSpeed(float speed)
    {
        currentSpeed = speed;
    }
}
