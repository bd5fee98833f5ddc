/*
 * Runs one endless-run session. It owns the player boat, a rolling window of spawned track
 * segments, the score and the game status, and it stores currency, best score and the chosen boat
 * in PlayerPrefs. StartNewDemo creates the player and builds demo segments for it to follow.
 * StartNewGame or ContinueGame rebuilds the track and starts a coroutine that goes from
 * Preparation to Game after timeBeforeStart seconds. In Game, Update adds points, raises speed and
 * recycles segments. A round ends through EndGameAfterDestroy or EndGameWithPolice; the latter
 * sends a police boat along the segments and raises OnPoliceDialog when it arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CustomTools.Extensions.Core.Action;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

public class GameController : MonoBehaviour
{
    [SerializeField] private AnchorSetting anchorSetting;

    /// <summary>
    /// Set in Awake to the most recently awakened controller; the other screens reach it through
    /// this field.
    /// </summary>
    public static GameController Instance;
    [SerializeField] private PlayerController playerPrefab;
    [SerializeField] private Tail startTail;
    [SerializeField] private PoliceBoatController policeBoat;
    /// <summary>
    /// Created by EndGameWithPolice and destroyed by DestroyPoliceBoat, either on a reset or when
    /// GuiPoliceDialog closes.
    /// </summary>
    private PoliceBoatController currentPoliceBoat;
    [SerializeField] private float pointsForOneSecond = 10;

    [SerializeField] private float startBoatSpeed = 3.5f;
    [SerializeField] private float maxBoatSpeed = 4.5f;
    /// <summary>
    /// Score at which the speed ramp in AnalyzePointsAndSetUpSpeed reaches maxBoatSpeed and stops
    /// rising.
    /// </summary>
    [SerializeField] private float amountOfPointsWhenMaxSpeedReached = 500;
    [SerializeField] public float boatRotationPower = 5f;
    private AdManager adManager;

    [SerializeField] private TutorialBarrelHandController tutorialHand;
    /// <summary>
    /// Player position from the previous frame. AnalyzePlayerPosition compares it with the current
    /// one to tell forward movement from backward movement.
    /// </summary>
    private Vector3 prevLoc;
    private float backwardTimer;
    private float forwardTimer;

    /// <summary>
    /// GetNextTail scans this list from the end and takes the first entry whose StartPoints the
    /// score has reached. Listing entries in ascending StartPoints therefore makes difficulty rise
    /// with the score.
    /// </summary>
    [SerializeField] private List<TrailDifficultSetting> trailsDifficulty = new List<TrailDifficultSetting>();
    [SerializeField] private List<BarrelDifficultSetting> barrelsDifficulty = new List<BarrelDifficultSetting>();
    [SerializeField] private List<ShieldSetting> shieldsDifficulty = new List<ShieldSetting>();

    [SerializeField] private List<DemoTail> demoPrefabs = new List<DemoTail>();
    [SerializeField] private List<Tail> trailPrefabs = new List<Tail>();

    /// <summary>
    /// Live segments in spawn order. Index 0 is the oldest and is the one Update recycles; index 1
    /// carries the tutorial hand.
    /// </summary>
    private List<Tail> trailsInGame = new List<Tail>();
    private readonly List<DemoTail> demoTrailsInGame = new List<DemoTail>();
    /// <summary>
    /// Newest spawned segment; SpawnNewTail chains the next segment after it.
    /// </summary>
    private Tail prevTail;
    private DemoTail prevDemoTail;

    public UnityEvent GameEnd = new UnityEvent();

    public GameStatusChangedEvent GameStatusChanged = new GameStatusChangedEvent();

    public static event Action<float> OnPointsUpdate;
    public static event Action OnPoliceDialog;

    [SerializeField] private float timeBeforeStart = 3;
    private float backwardTimeBeforePolice = 3;

    public CurrencyHasBeenChanged CurrencyHasBeenUpdated = new CurrencyHasBeenChanged();
    public PlayerBoatHasBeenChanged PlayerBoatHasBeenUpdated = new PlayerBoatHasBeenChanged();
    private const string playerCurrencyPrefsKey = "PlayerCurrency";
    private const string playerBoatPrefsKey = "PlayerBoat";
    private const string bestPointsAmountPrefsKey = "BestPointsAmount";

    public float BoatRotationPower
    {
        get { return boatRotationPower; }
    }

    public PlayerController CurrentPlayer { get; private set; }

    public bool IsContinueAvailable { get; private set; }

    public float CurrentAmountOfPoints { get; private set; }

    /// <summary>
    /// The setter only stores and logs a value above the stored best. Example: with 300 stored,
    /// setting 250 does nothing, while setting 420 logs it and stores 420.
    /// </summary>
    public int BestAmountOfPoints
    {
        get { return PlayerPrefs.GetInt(bestPointsAmountPrefsKey, 0); }
        set {

            if (value > BestAmountOfPoints)
            {
                AnalyticsManager.Instance.LogNewHighScore(value);
                PlayerPrefs.SetInt(bestPointsAmountPrefsKey, value);
            }
        }
    }

    public GameStatus CurrentGameStatus { get; private set; }

    public float TimeBeforeStart
    {
        get { return timeBeforeStart; }
    }

    private void Awake()
    {
        Instance = this;
        // Static event subscription, removed in OnDestroy.
        GuiPoliceDialog.OnClose += DestroyPoliceBoat;
        CurrentGameStatus = GameStatus.None;
    }

    private void Start()
    {
        adManager = AdManager.Instance;
    }

    private void OnDestroy()
    {
        GuiPoliceDialog.OnClose -= DestroyPoliceBoat;
        BarrelController.OnReturnToPool -= DestroyHand;
        BarrelController.OnKilled -= DestroyHand;
    }

    /// <summary>
    /// Resets the score and allows one continue. ContinueGame keeps the score but uses up that
    /// continue.
    /// </summary>
    public void StartNewGame()
    {
        CurrentAmountOfPoints = 0;
        IsContinueAvailable = true;
        ResetGame();
    }

    public void ContinueGame()
    {
        IsContinueAvailable = false;
        ResetGame();
    }

    public void DestroyPoliceBoat()
    {
        if (currentPoliceBoat != null)
        {
            Destroy(currentPoliceBoat.gameObject);
        }
    }

    /// <summary>
    /// Returns early while already in Game status, after hiding the hand and removing the police
    /// boat. CurrentPlayer is created only in StartNewDemo, so a demo must have run first.
    /// </summary>
    private void ResetGame()
    {
        if (tutorialHand != null)
        {
            tutorialHand.Hide();
        }

        DestroyPoliceBoat();
        if (CurrentGameStatus == GameStatus.Game)
        {
            return;
        }


        prevLoc = CurrentPlayer.transform.position;
        ClearAllTrails();
        // GetNextTail adds each segment to the list before SpawnNewTail checks the count. As a
        // result, only the first segment (startTail) is placed at the origin, and the next two are
        // chained through SetTailAfterAnotherTail.
        for (int i = 0; i < 3; i++)
        {
            SpawnNewTail();
        }

        CurrentPlayer.SetUpSpeed(startBoatSpeed);
        CurrentPlayer.ResetAndStart();

        StartCoroutine(StartGameCoroutineWithPreparation());
    }

    /// <summary>
    /// Ignored during Demo or Game. From any other status it creates the player on first use and
    /// rebuilds three demo segments.
    /// </summary>
    public void StartNewDemo()
    {
        if (CurrentGameStatus == GameStatus.Demo || CurrentGameStatus == GameStatus.Game)
        {
            return;
        }

        CurrentGameStatus = GameStatus.Demo;

        if (CurrentPlayer == null)
            InstantiateNewPlayer();

        ClearAllTrails();
        for (int i = 0; i < 3; i++)
        {
            // The first demo segment's points are not queued on the player. Each later segment
            // passes its movement points through LoadNextDemoPoints.
            SpawnNewDemoTail(i == 0);
        }

        CurrentPlayer.SetUpSpeed(startBoatSpeed);
        CurrentPlayer.ResetAndStartDemo();
    }

    private void ClearAllTrails()
    {
        foreach (var trail in trailsInGame)
        {
            Destroy(trail.gameObject);
        }

        trailsInGame.Clear();

        foreach (var demoTrail in demoTrailsInGame)
        {
            Destroy(demoTrail.gameObject);
        }

        demoTrailsInGame.Clear();
    }

    /// <summary>
    /// Rounds the score to offer it as a new best, then raises GameEnd.
    /// </summary>
    public void ShowLooseScreen()
    {
        BestAmountOfPoints = Mathf.RoundToInt(CurrentAmountOfPoints);
        GameEnd.Invoke();
    }

    /// <summary>
    /// Acts only in Game status, so repeated calls, or calls during the police chase, do nothing.
    /// </summary>
    public void EndGameAfterDestroy(GameOverReason reason)
    {
        if (CurrentGameStatus != GameStatus.Game)
        {
            return;
        }

        backwardTimer = 0;

        ShowLooseScreen();
        CurrentPlayer.SetUpSpeed(0);


        // The status changes after GameEnd is raised, so GameEnd listeners still see Game.
        CurrentGameStatus = GameStatus.NotInGame;
        GameStatusChanged.Invoke(CurrentGameStatus);

        AnalyticsManager.Instance.LogGameOver(Mathf.RoundToInt(CurrentAmountOfPoints), reason, CurrentPlayer.CurrentTailName);
    }

    /// <summary>
    /// Joins each live segment's police points, oldest first, into one path and hides the segment
    /// contents. It then gives the path to a new police boat. Police status stops scoring and
    /// segment recycling in Update.
    /// </summary>
    public void EndGameWithPolice()
    {
        if (CurrentGameStatus != GameStatus.Game)
        {
            return;
        }

        currentPoliceBoat = Instantiate(policeBoat);
        List<Vector3> totalPath = new List<Vector3>();
        foreach (var trail in trailsInGame)
        {
            totalPath.AddRange(trail.GetPoliceMovementPoints());
            trail.HideAll();
        }

        currentPoliceBoat.InitMovePoints(totalPath);

        // PoliceBoatEndMove removes this handler, so each police boat fires it once.
        currentPoliceBoat.OnEndMove += PoliceBoatEndMove;


        CurrentPlayer.TurnOffParticles();
        CurrentPlayer.TurnOffShield();

        CurrentGameStatus = GameStatus.Police;
        backwardTimer = 0;

        GameStatusChanged.Invoke(CurrentGameStatus);

        AnalyticsManager.Instance.LogGameOver(Mathf.RoundToInt(CurrentAmountOfPoints), GameOverReason.CatchedByPoliceman, CurrentPlayer.CurrentTailName);
    }

    /// <summary>
    /// Runs when the police boat finishes its path. It stops the player and raises OnPoliceDialog;
    /// unlike EndGameAfterDestroy, it sets NotInGame without raising GameStatusChanged.
    /// </summary>
    private void PoliceBoatEndMove()
    {
        currentPoliceBoat.OnEndMove -= PoliceBoatEndMove;

        CurrentGameStatus = GameStatus.NotInGame;
        CurrentPlayer.SetUpSpeed(0);

        OnPoliceDialog.SafeInvoke();
    }

    /// <summary>
    /// Scoring in Update begins only once the status reaches Game, after the timeBeforeStart wait
    /// and the placement of the tutorial hand.
    /// </summary>
    private IEnumerator StartGameCoroutineWithPreparation()
    {
        CurrentGameStatus = GameStatus.Preparation;
        GameStatusChanged.Invoke(CurrentGameStatus);
        yield return new WaitForSeconds(timeBeforeStart);

        SetBarrelTutorialHand();

        CurrentGameStatus = GameStatus.Game;
        GameStatusChanged.Invoke(CurrentGameStatus);
    }

    /// <summary>
    /// Parents the tutorial hand to the first barrel of the second segment and listens for that
    /// barrel leaving. Removing each handler before adding it keeps a single subscription across
    /// repeated rounds.
    /// </summary>
    private void SetBarrelTutorialHand()
    {
        if (trailsInGame[1] != null)
        {
            tutorialHand.transform.SetParent(trailsInGame[1].GetFirstBarrel().transform);
            tutorialHand.Show(new Vector3(0, 1.4f, 0));

            BarrelController.OnReturnToPool -= DestroyHand;
            BarrelController.OnReturnToPool += DestroyHand;

            BarrelController.OnKilled -= DestroyHand;
            BarrelController.OnKilled += DestroyHand;
        }
    }

    /// <summary>
    /// Acts only when the departing barrel is the hand's parent. It then drops both subscriptions
    /// and hides the hand.
    /// </summary>
    void DestroyHand(BarrelController barrel)
    {
        if (barrel.transform.Equals(tutorialHand.transform.parent))
        {
            BarrelController.OnReturnToPool -= DestroyHand;

            BarrelController.OnKilled -= DestroyHand;

            if (tutorialHand != null)
            {
                tutorialHand.Hide();
            }
        }
    }

    private void Update()
    {
        if (CurrentGameStatus == GameStatus.Game)
        {
            // Points grow by pointsForOneSecond per second of Game time; for example, 10 gives 600
            // after a minute. OnPointsUpdate receives the per-frame increment, not the total.
            CurrentAmountOfPoints += Time.deltaTime * pointsForOneSecond;
            OnPointsUpdate.SafeInvoke(Time.deltaTime * pointsForOneSecond);

            AnalyzePointsAndSetUpSpeed();
            AnalyzePlayerPosition();

            // Recycles the oldest segment once the player is more than 35 units from its position.
            // Removing one and spawning one keeps three segments alive during Game.
            if (Vector3.Distance(trailsInGame[0].transform.position, CurrentPlayer.transform.position) > 35)
            {
                var destroyedTrail = trailsInGame[0];
                trailsInGame.Remove(destroyedTrail);
                Destroy(destroyedTrail.gameObject);
                SpawnNewTail();
            }
        }

        if (CurrentGameStatus == GameStatus.Demo)
        {
            // The demo uses a shorter 25-unit threshold. SpawnNewDemoTail(false) queues the
            // replacement's points on the player.
            if (Vector3.Distance(demoTrailsInGame[0].transform.position, CurrentPlayer.transform.position) > 25)
            {
                var destroyedTrail = demoTrailsInGame[0];
                demoTrailsInGame.Remove(destroyedTrail);
                Destroy(destroyedTrail.gameObject);
                SpawnNewDemoTail(false);
            }
        }
    }

    private void AnalyzePlayerPosition()
    {
        // Only the sign of the y velocity decides direction, and zero counts as forward.
        if (((CurrentPlayer.transform.position - prevLoc) / Time.deltaTime).y >= 0)
        {
            forwardTimer += Time.deltaTime;

            // After 2 seconds of forward movement the backward timer drains instead of resetting,
            // so short reversals add up.
            if (forwardTimer >= 2 && backwardTimer > 0)
            {
                backwardTimer -= Time.deltaTime;

                if (backwardTimer <= 0)
                {
                    forwardTimer = 0;
                    backwardTimer = 0;
                }
            }
        }
        else
        {
            forwardTimer = 0;
            // Backward movement accumulates; reaching backwardTimeBeforePolice (3 s) triggers the
            // police chase.
            backwardTimer += Time.deltaTime;


            if (backwardTimer >= backwardTimeBeforePolice)
            {
                forwardTimer = 0;
                backwardTimer = 0;
                EndGameWithPolice();
            }
        }

        prevLoc = CurrentPlayer.transform.position;
    }

    private void AnalyzePointsAndSetUpSpeed()
    {
        // Linear ramp that then holds at the cap. With the defaults, 250 points gives 3.5 + 1.0 ×
        // 0.5 = 4.0, and 800 points clamps the factor to 1, giving 4.5.
        float speed = startBoatSpeed + ((maxBoatSpeed - startBoatSpeed) * Mathf.Clamp(CurrentAmountOfPoints / amountOfPointsWhenMaxSpeedReached, 0, 1));
        CurrentPlayer.SetUpSpeed(speed);
    }

    private void InstantiateNewPlayer()
    {
        CurrentPlayer = Instantiate(playerPrefab);
    }

    private void SpawnNewTail()
    {
        Tail nextPrefab = GetNextTail();
        // The count already includes the segment GetNextTail just added.
        if(trailsInGame.Count <= 1)
        {
            nextPrefab.transform.position = Vector3.zero;
        }
        else
        {
            nextPrefab.SetTailAfterAnotherTail(prevTail);
        }


        // Random.Range with ints excludes the max, giving 0 to 99, so a chance of 100 always
        // passes. First() throws if no ShieldSetting matches the difficulty.
        int chanceForSpawnShield = Random.Range(0, 100);
        if (chanceForSpawnShield < shieldsDifficulty.First(sd => sd.TrailDifficulty == nextPrefab.Difficulty).Chance)
        {
            nextPrefab.SpawnShieldSomeWhere();
        }

        // Anchor rolls are chained, so each extra anchor needs every earlier roll to pass.
        // Example: chances of 50, 50 and 50 give 50% for at least one anchor, 25% for at least two
        // and 12.5% for three.
        int amountOfAnchors = 0;
        var chanceForSpawnAnchors = Random.Range(0, 100);
        if (chanceForSpawnAnchors < anchorSetting.OneAnchorChange)
        {
            amountOfAnchors++;
            if (Random.Range(0, 100) < anchorSetting.TwoAnchorsChange)
            {
                amountOfAnchors++;
                if (Random.Range(0, 100) < anchorSetting.ThreeAnchorsChange)
                {
                    amountOfAnchors++;
                }
            }
        }

        if (amountOfAnchors > 0)
        {
            nextPrefab.SpawnAnchors(amountOfAnchors);
        }

        prevTail = nextPrefab;
    }

    private void SpawnNewDemoTail(bool start)
    {
        DemoTail nextPrefab = GetNextDemoTail();
        if (demoTrailsInGame.Count <= 1)
        {
            nextPrefab.transform.position = Vector3.zero;
        }
        else
        {
            nextPrefab.SetTailAfterAnotherTail(prevDemoTail);
        }

        if (!start)
        {
            CurrentPlayer.LoadNextDemoPoints(nextPrefab.GetDemoMovementPoints());
        }

        prevDemoTail = nextPrefab;
    }

    private DemoTail GetNextDemoTail()
    {
        DemoTail nextTrail = Instantiate(demoPrefabs[Random.Range(0, demoPrefabs.Count)]);
        demoTrailsInGame.Add(nextTrail);
        return nextTrail;
    }

    /// <summary>
    /// The first segment is always startTail. Later segments take the difficulty list of the
    /// matching trailsDifficulty entry, shuffle it, and pick a random prefab of its first
    /// difficulty.
    /// </summary>
    private Tail GetNextTail()
    {
        Tail selectedPrefab;
        if (trailsInGame.Count == 0)
        {
            selectedPrefab = startTail;
        }
        else
        {
            List<Difficulty> difficulties = new List<Difficulty>();
            for (int i = trailsDifficulty.Count - 1; i >= 0; i--)
            {
                if (CurrentAmountOfPoints >= trailsDifficulty[i].StartPoints)
                {
                    difficulties = trailsDifficulty[i].AvailableDifficulties;
                    break;
                }
            }

            // Ordering by a random key shuffles the list, so difficulties[0] is a random one of
            // the allowed difficulties.
            difficulties = difficulties.OrderBy(e => Random.Range(0, 100f)).ToList();
            var controllers = trailPrefabs.Where(trailPrefab => trailPrefab.Difficulty == difficulties[0]).ToList();
            selectedPrefab = controllers[Random.Range(0, controllers.Count)];
        }

        Tail nextTrail = Instantiate(selectedPrefab);
        trailsInGame.Add(nextTrail);

        return nextTrail;
    }

    /// <summary>
    /// Returns the highest-index entry whose StartPoints the score has reached, or the default
    /// value when none has.
    /// </summary>
    public BarrelDifficultSetting GetCurrentBarrelDifficultSetting()
    {
        for (int i = barrelsDifficulty.Count - 1; i >= 0; i--)
        {
            if (CurrentAmountOfPoints >= barrelsDifficulty[i].StartPoints)
            {
                return barrelsDifficulty[i];
            }
        }

        return default(BarrelDifficultSetting);
    }

    /// <summary>
    /// Stored directly in PlayerPrefs and read as 0 when unset. Each write raises
    /// CurrencyHasBeenUpdated with the new total.
    /// </summary>
    public int CurrentAmountOfCurrency
    {
        get { return PlayerPrefs.GetInt(playerCurrencyPrefsKey); }
        private set
        {
            PlayerPrefs.SetInt(playerCurrencyPrefsKey, value);
            CurrencyHasBeenUpdated.Invoke(value);
        }
    }

    public void AddCurrency(int amount)
    {
        CurrentAmountOfCurrency += amount;
    }

    public void AddShip(int shipNumber)
    {

    }

    /// <summary>
    /// Throws instead of going below zero; IsEnoughtCurrency lets callers check first.
    /// </summary>
    public void WithdrawCurrency(int amount)
    {
        if (CurrentAmountOfCurrency < amount)
        {
            throw new Exception("Can`t withdraw: not enough currency");
        }

        CurrentAmountOfCurrency -= amount;
    }

    public bool IsEnoughtCurrency(int amount)
    {
        return CurrentAmountOfCurrency >= amount;
    }

    /// <summary>
    /// Reads the stored boat number, falling back to 2, and applies it again through
    /// SetBoatAsDefault. Each call therefore unlocks that boat and raises PlayerBoatHasBeenUpdated.
    /// </summary>
    public Boat GetPlayerBoat()
    {
        int lastBoatNumber = PlayerPrefs.GetInt(playerBoatPrefsKey, 2);
        Boat boat = new Boat(lastBoatNumber);

        SetBoatAsDefault(boat);

        return boat;
    }

    /// <summary>
    /// Logs a choice only when the number differs from the stored one, which reads as 0 when unset.
    /// It then stores the number, unlocks the boat and notifies listeners.
    /// </summary>
    public void SetBoatAsDefault(Boat boat)
    {
        if (PlayerPrefs.GetInt(playerBoatPrefsKey) != boat.Number)
        {
            AnalyticsManager.Instance.LogBoatChoosed(boat);
        }

        PlayerPrefs.SetInt(playerBoatPrefsKey, boat.Number);
        boat.Unlock();
        PlayerBoatHasBeenUpdated.Invoke(boat);
    }

    /// <summary>
    /// Non-generic subclasses of UnityEvent&lt;T&gt;, which is the form Unity needs to serialize
    /// them as fields.
    /// </summary>
    public class GameStatusChangedEvent : UnityEvent<GameStatus>
    {
    }

    public class CurrencyHasBeenChanged : UnityEvent<int>
    {
    }

    public class PlayerBoatHasBeenChanged : UnityEvent<Boat>
    {
    }
}
