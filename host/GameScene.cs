using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// Scene 1: the river, the boats, the pools and managers (here) and the interface
    /// (GameSceneUi). Prefabs sit under an inactive root, as prefab assets never run.
    /// </summary>
    internal partial class GameScene
    {
        /// <summary>
        /// The river is 2 × 3.5 = 7 wide, leaving 3.5 of bank on each side of a 14-wide tile.
        /// </summary>
        private const float TileWidth = 14, TileLength = 20, HalfRiver = 3.5f;

        private enum Shape
        {
            Straight,
            BendRight,
            BendLeft,
            Island
        }

        private Transform prefabs;

        public static void Build()
        {
            new GameScene().BuildScene();
        }

        private void BuildScene()
        {
            GameObject prefabRoot = new GameObject("Prefabs");
            prefabRoot.SetActive(false);
            prefabs = prefabRoot.transform;

            GameObject cameraObject = Obj("Main Camera", null);
            // An orthographic size of 9.6 shows 19.2 units of height. On the 1920-pixel screen
            // GameHost assumes, that is 100 px per unit, so 1080 px shows 10.8 of a tile's 14
            // units of width.
            cameraObject.transform.position = new Vector3(0, 0.75f, -10);
            cameraObject.Add<Camera>().orthographicSize = 9.6f;
            cameraObject.Add<CameraController>();

            GameObject hand = Obj("Tutorial Hand", null);
            TutorialBarrelHandController tutorialHand = hand.Add<TutorialBarrelHandController>()
                .Set("amplitude", 0.2f)
                .Set("system", Particles(Obj("Sparkles", hand.transform)))
                .Set("hand", Art(Obj("Hand", hand.transform), 0.6f, 0.6f));
            // Deactivated only after its components and fields are set.
            hand.SetActive(false);

            List<Tail> tiles = new List<Tail>();
            // Easy has no island, so there are 11 trail tiles: 3 Easy, 4 Normal and 4 Hard.
            foreach (Difficulty difficulty in new[] { Difficulty.Easy, Difficulty.Normal, Difficulty.Hard })
            {
                tiles.Add(Tile(difficulty + " Straight", difficulty, Shape.Straight));
                tiles.Add(Tile(difficulty + " Bend Right", difficulty, Shape.BendRight));
                tiles.Add(Tile(difficulty + " Bend Left", difficulty, Shape.BendLeft));
                if (difficulty != Difficulty.Easy) tiles.Add(Tile(difficulty + " Island", difficulty, Shape.Island));
            }

            new GameObject("GameController").Add<GameController>()
                .Set("anchorSetting", new AnchorSetting { OneAnchorChange = 60, TwoAnchorsChange = 40, ThreeAnchorsChange = 20 })
                .Set("playerPrefab", PlayerPrefab())
                .Set("startTail", Tile("Start", Difficulty.Easy, Shape.Straight))
                .Set("policeBoat", PolicePrefab())
                .Set("tutorialHand", tutorialHand)
                .Set("trailsDifficulty", new List<TrailDifficultSetting>
                {
                    new TrailDifficultSetting { StartPoints = 0, AvailableDifficulties = { Difficulty.Easy } },
                    new TrailDifficultSetting { StartPoints = 200, AvailableDifficulties = { Difficulty.Normal } },
                    new TrailDifficultSetting { StartPoints = 500, AvailableDifficulties = { Difficulty.Hard } }
                })
                .Set("barrelsDifficulty", new List<BarrelDifficultSetting>
                {
                    new BarrelDifficultSetting { StartPoints = 0, MinAmount = 1, MaxAmount = 2, AvailableDifficulties = { Difficulty.Easy } },
                    new BarrelDifficultSetting { StartPoints = 200, MinAmount = 2, MaxAmount = 3, AvailableDifficulties = { Difficulty.Easy, Difficulty.Normal } },
                    new BarrelDifficultSetting { StartPoints = 500, MinAmount = 3, MaxAmount = 4, AvailableDifficulties = { Difficulty.Normal, Difficulty.Hard } }
                })
                .Set("shieldsDifficulty", new List<ShieldSetting>
                {
                    new ShieldSetting { TrailDifficulty = Difficulty.Easy, Chance = 30 },
                    new ShieldSetting { TrailDifficulty = Difficulty.Normal, Chance = 25 },
                    new ShieldSetting { TrailDifficulty = Difficulty.Hard, Chance = 20 }
                })
                .Set("demoPrefabs", new[] { Shape.Straight, Shape.BendRight, Shape.BendLeft }.Select(DemoTile).ToList())
                .Set("trailPrefabs", tiles);

            new GameObject("BarrelHolder").Add<BarrelHolder>()
                .Set("easyBarrel", BarrelPrefab("Easy Barrel", Difficulty.Easy, 1))
                .Set("normalBarrel", BarrelPrefab("Normal Barrel", Difficulty.Normal, 2))
                .Set("hardBarrel", BarrelPrefab("Hard Barrel", Difficulty.Hard, 3));
            new GameObject("ShitHolder").Add<ShitHolder>()
                .Set("shieldPrefab", BonusPrefab<ShieldBonus>("Shield", ShieldLayer))
                .Set("anchorPrefab", BonusPrefab<AnchorBonus>("Anchor", AnchorLayer));
            new GameObject("EnvironmentHolder").Add<EnvironmentHolder>()
                .Set("environmentPrefabs", new List<EnvironmentObject> { RockPrefab(), LilyPrefab(), BushPrefab() });
            EffectsHolder effects = new GameObject("EffectsHolder").Add<EffectsHolder>();
            // Each particle object takes the name of its effect type, and the pair decides which
            // field it fills.
            foreach ((string field, EffectType type) in new[]
                     {
                         ("sawDust", EffectType.SawDust), ("sparks", EffectType.Sparks), ("userClickOnWater", EffectType.UserClickOnWater),
                         ("userClickOnBarrel", EffectType.UserClickOnBarrel), ("easyLilCubeEffect", EffectType.EasyBarrelDestroy),
                         ("normalLilCubeEffect", EffectType.NormalBarrelDestroy), ("hardLilCubeEffect", EffectType.HardBarrelDestroy)
                     })
                effects.Set(field, Particles(Obj(type.ToString(), prefabs)));
            // The clouds are a child of the camera at local (0, 0), so their spawn positions
            // follow the view.
            Obj("Clouds", cameraObject.transform, 0, 0).Add<CloudController>()
                .Set("minSpawnTime", 2f).Set("maxSpawnTime", 4f).Set("minSpeed", 1f).Set("maxSpeed", 2f)
                .Set("yStartPosition", 12f).Set("xMinPosition", -6f).Set("xMaxPosition", 6f)
                .Set("cloudsPrefabs", Enumerable.Range(1, 3).Select(CloudPrefab).ToList());

            new GameObject("InputObrobator").Add<InputObrobator>();
            new GameObject("MouseInputBarrels").Add<MouseInputBarrels>().Set("layerMask", (LayerMask)LayerMask.GetMask("Barrel"));
            new GameObject("StatisticManager").Add<StatisticManager>();
            GameObject missions = new GameObject("MissionManager");
            MissionManager missionManager = missions.Add<MissionManager>();
            Mission<GetPointsMissionCondition>(missions, 1, "MISSION_Points", 50, 50);
            Mission<DestroyAnyObstaclesMissionCondition>(missions, 2, "MISSION_Barrels", 50, 3);
            Mission<GetAnchorsMissionCondition>(missions, 3, "MISSION_Anchors", 75, 3);
            Mission<GetShieldsMissionCondition>(missions, 4, "MISSION_Shields", 75, 1).Set("shieldsMissionType", ShieldsMissionType.Collecteed);
            Mission<DestroyObstaclesMissionCondition>(missions, 5, "MISSION_Normal_Barrels", 100, 2).Set("currenType", Difficulty.Normal);
            Mission<DestroyObstaclesUsingShieldMisiionCondition>(missions, 6, "MISSION_Shield_Barrels", 150, 1);
            Mission<SpendTimeInGameMissionCondition>(missions, 7, "MISSION_Time", 200, 1);
            // Days 1 to 6 give 10 to 60 anchors (day × 10). Day 7 gives the daily boat.
            DailyBonusManager daily = new GameObject("DailyBonusManager").Add<DailyBonusManager>()
                .Set("dailys", Enumerable.Range(1, 7).Select(day => day < 7
                    ? new DailyBonus { number = day, bonusType = BonusType.Anchor, anchorAmount = day * 10 }
                    : new DailyBonus { number = day, bonusType = BonusType.Ship, shipId = BoatManager.DAILY_BOAT_NUMBER }).ToArray());
            RateManager rate = new GameObject("RateManager").Add<RateManager>();
            GameObject sound = new GameObject("SoundController");
            // The order of the AudioSources matters: the fourth one carries the looping siren.
            for (int i = 0; i < 4; i++) sound.Add<AudioSource>();
            AudioSource siren = sound.GetComponents<AudioSource>()[3];
            // 44100 samples at 44100 Hz, mono, makes a one-second clip.
            siren.clip = AudioClip.Create("siren", 44100, 1, 44100, false);
            siren.loop = true;
            SoundController soundController = sound.Add<SoundController>();
            foreach (string clip in new[] { "gameMusic", "buttonClick", "boatExplosion", "anchorPicked", "shieldPicked", "barrelExplosion", "barrelTap" })
                soundController.Set(clip, AudioClip.Create(clip, clip == "gameMusic" ? 44100 * 60 : 22050, 1, 44100, false));
            new GameObject("ButtonsManager").Add<ButtonsManager>();

            // The interface is built last because it needs the managers created above.
            BuildInterface(missionManager, daily, rate);
        }

        private static T Mission<T>(GameObject go, int id, string key, int reward, int count) where T : MissionConditionBase
        {
            return go.Add<T>().Set("id", id).Set("descriptionKey", key).Set("reward", reward).Set("times", 1).Set("conditionCount", count);
        }

        // River tiles. Local coordinates: a tile is 14 wide and 20 long; the river is 7 wide around
        // its centre line, which runs from the bottom edge to the top edge.

        private static Vector2[] CentreLine(Shape shape)
        {
            switch (shape)
            {
                // The bends run straight for 6 units at each end and shift sideways by 7 between y
                // = −4 and 4. Where the line meets the edge matches the inPoint and outPoint set
                // in SetEnds.
                case Shape.BendRight: return new[] { new Vector2(-3.5f, -10), new Vector2(-3.5f, -4), new Vector2(3.5f, 4), new Vector2(3.5f, 10) };
                case Shape.BendLeft: return new[] { new Vector2(3.5f, -10), new Vector2(3.5f, -4), new Vector2(-3.5f, 4), new Vector2(-3.5f, 10) };
                default: return new[] { new Vector2(0, -10), new Vector2(0, 10) };
            }
        }

        /// <summary>
        /// Linear interpolation along the line. For BendRight at y = 0 it gives x = 0, and at y =
        /// −2 it gives −1.75. Mathf.Lerp clamps t, so y below the start gives the first x, and y
        /// above the end gives the last.
        /// </summary>
        private static float CentreX(Vector2[] line, float y)
        {
            for (int i = 1; i < line.Length; i++)
            {
                if (y <= line[i].y)
                    return Mathf.Lerp(line[i - 1].x, line[i].x, (y - line[i - 1].y) / (line[i].y - line[i - 1].y));
            }
            return line[line.Length - 1].x;
        }

        /// <summary>
        /// Points every few units along a line, listed from its end back to its start, as the path
        /// edges are drawn.
        /// </summary>
        private static Vector2[] PathDownwards(Vector2[] line, int pointsPerSegment)
        {
            // k starts at 1, so a shared corner is added once. A straight line with 6 points per
            // segment gives 7 points, 20/6 ≈ 3.3 apart, and a bend with 2 per segment also gives
            // 7.
            List<Vector2> points = new List<Vector2> { line[0] };
            for (int i = 1; i < line.Length; i++)
                for (int k = 1; k <= pointsPerSegment; k++)
                    points.Add(Vector2.Lerp(line[i - 1], line[i], (float)k / pointsPerSegment));
            // After the reversal the first point is the top end (y = 10).
            points.Reverse();
            return points.ToArray();
        }

        private static void SetEnds(Component tile, Shape shape)
        {
            tile.Set("inPoint", shape == Shape.BendRight ? Direction.DownLeft : shape == Shape.BendLeft ? Direction.DownRight : Direction.Down)
                .Set("inDirection", Direction.Up)
                .Set("outPoint", shape == Shape.BendRight ? Direction.UpRight : shape == Shape.BendLeft ? Direction.UpLeft : Direction.Up)
                .Set("outDirection", Direction.Up);
        }

        private static void Points<TGroup, TPoint>(string name, Transform tile, IEnumerable<Vector2> positions)
            where TGroup : Component where TPoint : Component
        {
            GameObject group = Obj(name, tile);
            group.Add<TGroup>();
            foreach (Vector2 p in positions) Obj("Point", group.transform, p.x, p.y).Add<TPoint>();
        }

        private static EdgeCollider2D Edge(string name, Transform parent, Vector2[] points, int layer = 0)
        {
            EdgeCollider2D edge = Obj(name, parent, 0, 0, layer).Add<EdgeCollider2D>();
            edge.points = points;
            return edge;
        }

        private Tail Tile(string name, Difficulty difficulty, Shape shape)
        {
            // The full-tile trigger sits on the tile layer, with the same 14 × 20 size as the art.
            GameObject root = Obj(name, prefabs, 0, 0, TailLayer);
            Art(root, TileWidth, TileLength);
            BoxCollider2D area = root.Add<BoxCollider2D>();
            area.size = new Vector2(TileWidth, TileLength);
            area.isTrigger = true;
            PoliceMovementController police = root.Add<PoliceMovementController>();
            Tail tail = root.Add<Tail>().Set("_difficulty", difficulty).Set("policeMovement", police);
            SetEnds(tail, shape);

            Vector2[] line = CentreLine(shape);
            Vector2[] barrels, bonuses;
            if (shape == Shape.Island)
            {
                // The banks sit at ±5, so each channel beside the 2-wide island (x −1 to 1) is 4
                // wide.
                float bank = HalfRiver + 1.5f;
                Edge("Coast Left", root.transform, new[] { new Vector2(-bank, -10), new Vector2(-bank, 10) }, CoastLayer);
                Edge("Coast Right", root.transform, new[] { new Vector2(bank, -10), new Vector2(bank, 10) }, CoastLayer);
                // The last point repeats the first to close the island's outline.
                Edge("Island", root.transform, new[] { new Vector2(-1, -3), new Vector2(1, -3), new Vector2(1, 3), new Vector2(-1, 3), new Vector2(-1, -3) }, CoastLayer);
                // The main path swings to x = 3 beside the island, and the left path mirrors it to
                // x = −3.
                Vector2[] right = { new Vector2(0, -10), new Vector2(0, -6), new Vector2(3, -2), new Vector2(3, 2), new Vector2(0, 6), new Vector2(0, 10) };
                Vector2[] left = right.Select(p => new Vector2(-p.x, p.y)).ToArray();
                EdgeCollider2D main = Edge("Police Path", root.transform, PathDownwards(right, 2));
                EdgeCollider2D alternative = Edge("Police Path Left", root.transform, PathDownwards(left, 2));
                // Disabled colliders never collide. The paths only supply points.
                main.enabled = alternative.enabled = false;
                GameObject channel = Obj("Left Channel", root.transform, -3, 0);
                BoxCollider2D channelArea = channel.Add<BoxCollider2D>();
                // Centred at x = −3, 4 wide and 6 long, the trigger covers exactly the left
                // channel: x −5 to −1, y −3 to 3.
                channelArea.size = new Vector2(4, 6);
                channelArea.isTrigger = true;
                police.Set("rightAndMainMovement", main)
                    .Set("leftAndAlternativeMovement", alternative)
                    .Set("alternativeController", channel.Add<AlternativeMovementController>());
                // The two barrels at y = 0 sit in the middle of each channel. The others stand 1.6
                // off the centre line.
                barrels = new[] { new Vector2(-1.6f, -8), new Vector2(4.2f, 0), new Vector2(-4.2f, 0), new Vector2(1.6f, 8) };
                bonuses = new[] { new Vector2(0, -8.5f), new Vector2(3, 0), new Vector2(0, 5), new Vector2(0, 8.5f) };
            }
            else
            {
                Edge("Coast Left", root.transform, line.Select(p => p - new Vector2(HalfRiver, 0)).ToArray(), CoastLayer);
                Edge("Coast Right", root.transform, line.Select(p => p + new Vector2(HalfRiver, 0)).ToArray(), CoastLayer);
                EdgeCollider2D main = Edge("Police Path", root.transform, PathDownwards(line, shape == Shape.Straight ? 6 : 2));
                main.enabled = false;
                police.Set("rightAndMainMovement", main);
                // Barrels alternate 1.6 left and right of the centre line. For BendRight at y = −2
                // that puts one at x = −1.75 + 1.6 = −0.15.
                barrels = new[] { -6f, -2f, 2f, 6f }.Select((y, i) => new Vector2(CentreX(line, y) + (i % 2 == 0 ? -1.6f : 1.6f), y)).ToArray();
                // The start tile's stretch below 2 is covered in the countdown, when pick-ups don't count.
                bonuses = new[] { -8f, -4f, 0f, 4f, 8f }.Where(y => name != "Start" || y > 2).Select(y => new Vector2(CentreX(line, y), y)).ToArray();
            }

            Points<EnvironmentPoints, EnvironmentPoint>("Environment", root.transform, EnvironmentPositions(line));
            Points<BarrelPoints, BarrelPoint>("Barrels", root.transform, barrels);
            // Pick-ups are split by their position in the list: odd places get shields and even
            // places get anchors. A normal tile gets anchors at y = −8, 0 and 8 and shields at −4
            // and 4. The Start tile keeps only y = 4 and 8, so its anchor is at 4 and its shield
            // at 8.
            Points<ShieldPoints, ShieldPoint>("Shields", root.transform, bonuses.Where((p, i) => i % 2 == 1));
            Points<AnchorPoints, AnchorPoint>("Anchors", root.transform, bonuses.Where((p, i) => i % 2 == 0));
            return tail;
        }

        private static IEnumerable<Vector2> EnvironmentPositions(Vector2[] line)
        {
            // Four points at y = ±5, each 5.5 from the centre line: 2 beyond a 3.5 bank, and still
            // inside the tile's half-width of 7. Island tiles use the straight line, which puts
            // them 0.5 past the island banks at ±5.
            return new[] { -5f, 5f }.SelectMany(y => new[] { new Vector2(CentreX(line, y) - 5.5f, y), new Vector2(CentreX(line, y) + 5.5f, y) });
        }

        private DemoTail DemoTile(Shape shape)
        {
            GameObject root = Obj("Demo " + shape, prefabs);
            Art(root, TileWidth, TileLength);
            DemoTail tail = root.Add<DemoTail>();
            SetEnds(tail, shape);
            Vector2[] line = CentreLine(shape);
            // Demo tiles have no colliders, layer, barrels or pick-ups, only art, a path and
            // scenery.
            Edge("Path", root.transform, PathDownwards(line, shape == Shape.Straight ? 6 : 2)).enabled = false;
            Points<EnvironmentPoints, EnvironmentPoint>("Environment", root.transform, EnvironmentPositions(line));
            return tail;
        }

        // Boats

        private PlayerController PlayerPrefab()
        {
            GameObject root = Obj("Player", prefabs);
            root.Add<Rigidbody2D>();
            GameObject ship = Obj("Ship", root.transform);
            Art(ship, 0.6f, 1.2f);
            // The collider sits under the ship sprite so that it turns with it. Its outline points
            // to +y, the bow.
            GameObject collider = Obj("Collider", ship.transform, 0, 0, PlayerLayer);
            collider.Add<PolygonCollider2D>().points = new[]
            {
                new Vector2(-0.3f, -0.6f), new Vector2(0.3f, -0.6f), new Vector2(0.3f, 0.3f), new Vector2(0, 0.6f), new Vector2(-0.3f, 0.3f)
            };
            PlayerCollider playerCollider = collider.Add<PlayerCollider>();
            GameObject shipDown = Obj("Ship Down", root.transform);
            Art(shipDown, 0.6f, 1.2f);
            GameObject shadow = Obj("Ship Shadow", root.transform, 0.1f, -0.1f);
            Art(shadow, 0.6f, 1.2f);
            shadow.Add<BoatShadow>().Set("playerSprite", ship.transform);
            GameObject explosion = Obj("Explosion", root.transform);
            explosion.Add<BoatExplosionCotroller>();
            Obj("Trail", root.transform).Add<TrailRenderer>();
            GameObject shield = Obj("Shield", root.transform);
            shield.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
            shield.Add<PlayerShield>()
                .Set("shieldIdleAnimation", Particles(Obj("Idle", shield.transform), 1, true))
                .Set("shieldRedOutlineAnimation", Particles(Obj("Red Outline", shield.transform), 1, true));
            return root.Add<PlayerController>()
                .Set("boatBubblesParticleSystem", Particles(Obj("Bubbles", root.transform), 1, true))
                .Set("boatExplosionParticleSystem", Particles(explosion))
                .Set("ship", ship.transform)
                .Set("shipDown", shipDown.transform)
                .Set("shipShadow", shadow.transform)
                .Set("playerCollider", playerCollider);
        }

        private PoliceBoatController PolicePrefab()
        {
            GameObject root = Obj("Police Boat", prefabs);
            Transform Part(string name)
            {
                GameObject part = Obj(name, root.transform);
                // Each part carries a small light 0.3 ahead of its centre.
                Art(part, 0.7f, 1.4f);
                Art(Obj(name + " Light", part.transform, 0, 0.3f), 0.2f, 0.2f);
                return part.transform;
            }
            GameObject trail = Obj("Trail", root.transform);
            return root.Add<PoliceBoatController>()
                .Set("boatBubblesParticleSystem", Particles(Obj("Bubbles", root.transform), 1, true))
                .Set("ship", Part("Ship"))
                .Set("shipRot", root.transform)
                .Set("shipBulk", Part("Ship Bulk"))
                .Set("shipShadow", Part("Ship Shadow"))
                .Set("trailRenderer", trail.Add<TrailRenderer>());
        }

        // Pooled objects

        private BarrelController BarrelPrefab(string name, Difficulty difficulty, int taps)
        {
            GameObject root = Obj(name, prefabs);
            ParticleSystem ripples = Particles(Obj("Ripples", root.transform), 1, true);
            SpriteRenderer barrel = Art(Obj("Barrel", root.transform), 0.9f, 0.9f);
            SpriteRenderer reflection = Art(Obj("Reflection", root.transform, 0, -0.3f), 0.9f, 0.5f);
            // The one circle collider serves as both the tap target and the crash collider.
            CircleCollider2D collider = Obj("Collider", root.transform, 0, 0, BarrelLayer).Add<CircleCollider2D>();
            collider.radius = 0.45f;
            GameObject bar = Obj("Health Bar", root.transform);
            SpriteRenderer substrate = Art(Obj("Substrate", bar.transform, 0, 0.6f), 0.8f, 0.15f);
            SpriteRenderer hp = Art(Obj("Hp", substrate.transform), 0.8f, 0.15f);
            // Both bars start fully transparent.
            substrate.color = new Color(0, 0, 0, 0);
            hp.color = new Color(0, 1, 0, 0);
            bar.Add<BarrelHealthBar>()
                .Set("onPosition", new Vector2(0, 0.8f)).Set("offPosition", new Vector2(0, 0.6f))
                .Set("substrateBar", substrate).Set("hpBar", hp)
                .Set("redColour", Color.red).Set("yellowColour", Color.yellow).Set("greenColour", Color.green);
            BarrelController controller = root.Add<BarrelController>()
                .Set("minOffset", -0.1f).Set("offsetSpeed", 0.3f).Set("maxRotationOffset", 8f).Set("rotationOffsetSpeed", 10f)
                .Set("barrelSprite", barrel).Set("reflectionSprite", reflection).Set("barrelAnimation", ripples)
                .Set("clickCollider", collider).Set("crashCollider", collider);
            // The tap count is set on the controller itself. Screen reports health against this
            // value.
            controller.ClicksToDestroy = taps;
            controller.BarrelDifficult = difficulty;
            return controller;
        }

        private T BonusPrefab<T>(string name, int layer) where T : BonusBase
        {
            // The layer and the 0.5 collider go on the root, which is the object the bonus
            // component sits on.
            GameObject root = Obj(name, prefabs, 0, 0, layer);
            root.Add<CircleCollider2D>().radius = 0.5f;
            GameObject icon = Obj("Icon", root.transform);
            Art(icon, 0.6f, 0.6f);
            GameObject bubble = Obj("Bubble", root.transform);
            Art(bubble, 1, 1);
            return root.Add<T>().Set("targetIconForAnimation", icon).Set("targetBubbleForAnimation", bubble);
        }

        private EnvironmentObject RockPrefab()
        {
            GameObject root = Obj("Rock", prefabs);
            root.Add<EnvironmentObjectAnimation>()
                .Set("rockObject", Art(Obj("Stone", root.transform), 1.5f, 1.5f))
                .Set("shadowObject", Art(Obj("Shadow", root.transform), 1.5f, 1.5f))
                .Set("minPosition", -0.1f).Set("maxPosition", 0.1f);
            return root.Add<EnvironmentObject>();
        }

        private EnvironmentObject LilyPrefab()
        {
            GameObject root = Obj("Lily", prefabs);
            GameObject leaf = Obj("Leaf", root.transform);
            Art(leaf, 0.8f, 0.8f);
            leaf.Add<LilyController>().Set("startScale", Vector3.one).Set("endScale", new Vector3(1.1f, 1.1f, 1)).Set("length", 0.2f);
            return root.Add<EnvironmentObject>();
        }

        private EnvironmentObject BushPrefab()
        {
            GameObject root = Obj("Bush", prefabs);
            Art(root, 2, 2);
            return root.Add<EnvironmentObject>();
        }

        private Cloud CloudPrefab(int number)
        {
            GameObject root = Obj("Cloud " + number, prefabs);
            Art(root, 4, 2);
            return root.Add<Cloud>();
        }
    }
}
