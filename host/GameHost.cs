using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Plays the engine's part: fills the layer table, registers the two scenes, loads scene 0, and
    /// carries out typed commands frame by frame.
    /// </summary>
    public static class GameHost
    {
        /// <summary>
        /// Index is the layer number. A null leaves that layer unnamed. "Barrel" must stay here,
        /// because the game scene looks up its layer mask by that name.
        /// </summary>
        private static readonly string[] Layers =
        {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            "Player", "Coast", "Barrel", "Shield", "Anchor", "Tail"
        };

        /// <summary>
        /// prefsPath: the preferences file, read now and written on Stop, with the game's data
        /// folder beside it (none: kept in memory, and the data folder is a new empty one).
        /// beforeLoad runs once the engine is reset, before scene 0 loads.
        /// </summary>
        public static void Start(string prefsPath = null, Action beforeLoad = null)
        {
            // Everything after the reset configures the new engine, so beforeLoad already sees the
            // layer names, the data folder and both scenes.
            EngineHost.Reset();
            for (int i = 0; i < Layers.Length; i++)
                if (Layers[i] != null) EngineHost.SetLayerName(i, Layers[i]);
            if (prefsPath != null)
            {
                EngineHost.UsePrefsFile(prefsPath);
                // GetFullPath comes first so that a bare file name still yields the folder it sits
                // in.
                EngineHost.SetPersistentDataPath(Path.GetDirectoryName(Path.GetFullPath(prefsPath)));
            }
            else
                EngineHost.SetPersistentDataPath(Directory.CreateTempSubdirectory().FullName);
            EngineHost.RegisterScene(0, LoadingScene.Build);
            EngineHost.RegisterScene(1, GameScene.Build);
            beforeLoad?.Invoke();
            // Loading comes last so that beforeLoad can change the engine before scene 0 builds.
            EngineHost.LoadScene(0);
        }

        public static void Stop()
        {
            PlayerPrefs.Save();
        }

        /// <summary>
        /// One command: wait S, click NAME [N], touch X Y, move X Y, release, tap X Y, key NAME,
        /// screen. Input commands take effect in the next frame, which they run.
        /// </summary>
        public static void Execute(string line)
        {
            // Repeated spaces are ignored. Tabs are not separators.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with "#" are skipped without being echoed.
            if (words.Length == 0 || words[0].StartsWith("#")) return;
            Console.Out.WriteLine("> " + line.Trim());
            // A missing argument, a malformed number or an unknown key name ends at the "unknown
            // command" line below, as an unrecognised first word does. Any other exception
            // propagates.
            try
            {
                switch (words[0])
                {
                    case "wait":
                        // Seconds are parsed with the invariant culture, so "0.5" reads the same
                        // under any locale.
                        EngineHost.Run(Number(words[1]));
                        return;
                    case "click":
                        Click(words.Skip(1).ToArray());
                        EngineHost.Step();
                        return;
                    case "touch":
                        EngineHost.Touch(Point(words));
                        EngineHost.Step();
                        return;
                    case "move":
                        EngineHost.Move(Point(words));
                        EngineHost.Step();
                        return;
                    case "release":
                        EngineHost.Release();
                        EngineHost.Step();
                        return;
                    case "tap":
                        // The press and the release are both queued before any frame runs, and
                        // then two frames run.
                        EngineHost.Touch(Point(words));
                        EngineHost.Release();
                        EngineHost.Step();
                        EngineHost.Step();
                        return;
                    case "key":
                        // Key names ignore case, so "space" and "Space" both work. An unknown name
                        // throws ArgumentException.
                        EngineHost.PressKey(Enum.Parse<KeyCode>(words[1], true));
                        EngineHost.Step();
                        EngineHost.Step();
                        return;
                    case "screen":
                        Screen();
                        return;
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
            }
            Console.Out.WriteLine("unknown command: " + line.Trim());
        }

        private static float Number(string word)
        {
            // Number parsing always uses the invariant culture, whatever the machine's locale.
            return float.Parse(word, CultureInfo.InvariantCulture);
        }

        private static Vector2 Point(string[] words)
        {
            return new Vector2(Number(words[1]), Number(words[2]));
        }

        // What a player can see: active, not scaled to nothing, not faded out.

        private static bool Visible(Component component)
        {
            if (!component.gameObject.activeInHierarchy) return false;
            Graphic graphic = component.GetComponent<Graphic>();
            // The 0.01 alpha floor counts a nearly transparent graphic as hidden, not just a fully
            // transparent one.
            if (graphic != null && graphic.color.a < 0.01f) return false;
            // Every ancestor counts: a zero scale or a faded CanvasGroup anywhere up the chain
            // hides the component.
            for (Transform t = component.transform; t != null; t = t.parent)
            {
                Vector3 scale = t.localScale;
                if (Mathf.Abs(scale.x) < 0.001f || Mathf.Abs(scale.y) < 0.001f) return false;
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.alpha < 0.01f) return false;
            }
            return true;
        }

        private static IEnumerable<T> All<T>()
        {
            // Components come in root order, then hierarchy order. Click's N and Screen's [N] both
            // depend on this same order.
            return EngineHost.Roots().SelectMany(root => root.GetComponentsInChildren<T>());
        }

        private static List<Button> VisibleButtons()
        {
            return All<Button>().Where(Visible).ToList();
        }

        private static string BaseName(Component c)
        {
            // "(Clone)" is 7 characters, so "Barrel(Clone)" becomes "Barrel". Only one suffix is
            // removed.
            return c.name.EndsWith("(Clone)") ? c.name.Substring(0, c.name.Length - 7) : c.name;
        }

        /// <summary>
        /// A tap on the Nth visible button of that name (clones share their original's name): the
        /// pointer handlers on its object first, then its onClick if it reacts.
        /// </summary>
        private static void Click(string[] words)
        {
            string name = string.Join(" ", words);
            int n = 1;
            List<Button> buttons = VisibleButtons();
            // The whole text is tried as a name first. "click Level 2" therefore matches a button
            // named "Level 2" if one is visible, and only otherwise means the 2nd "Level". A
            // failed TryParse sets n to 0.
            if (!buttons.Any(b => BaseName(b) == name) && words.Length > 1 && int.TryParse(words[words.Length - 1], out n))
                name = string.Join(" ", words.Take(words.Length - 1));
            // With n at 0 or below, Skip skips nothing, so the first match is taken.
            Button button = buttons.Where(b => BaseName(b) == name).Skip(n - 1).FirstOrDefault();
            if (button == null)
            {
                Console.Out.WriteLine("no button " + name);
                return;
            }
            try
            {
                PointerEventData data = new PointerEventData();
                // Pointer handlers run even on a button that does not react. Only onClick depends
                // on Reacts.
                foreach (IPointerDownHandler handler in button.GetComponents<IPointerDownHandler>()) handler.OnPointerDown(data);
                foreach (IPointerUpHandler handler in button.GetComponents<IPointerUpHandler>()) handler.OnPointerUp(data);
                if (Reacts(button)) button.onClick.Invoke();
            }
            catch (Exception e)
            {
                // The wrapped exception is reported when there is one. Errors are logged rather
                // than thrown, so a script keeps running.
                Exception inner = e.InnerException ?? e;
                Debug.LogError(inner.GetType().Name + ": " + inner.Message + " (in click " + name + ")");
            }
        }

        private static bool Reacts(Button button)
        {
            return button.enabled && button.interactable && button.gameObject.activeInHierarchy;
        }

        private static string At(Vector3 world)
        {
            Vector3 p = Camera.main.WorldToScreenPoint(world);
            return "at (" + Mathf.RoundToInt(p.x) + ", " + Mathf.RoundToInt(p.y) + ")";
        }

        private static bool InView(Vector3 world)
        {
            Vector3 p = Camera.main.WorldToScreenPoint(world);
            // Assumes a fixed 1080 × 1920 portrait screen, origin bottom-left, with edges
            // included.
            return p.x >= 0 && p.x <= 1080 && p.y >= 0 && p.y <= 1920;
        }

        private static bool InView(Component c)
        {
            return c.gameObject.activeInHierarchy && InView(c.transform.position);
        }

        /// <summary>
        /// Texts and buttons a player sees, the world objects a player acts on and the river's
        /// centre line (the tiles' police path) with their screen positions, then the game's status.
        /// </summary>
        private static void Screen()
        {
            Console.Out.WriteLine("-- screen at " + Time.time.ToString("F1", CultureInfo.InvariantCulture) + " s");
            Dictionary<string, int> seen = new Dictionary<string, int>();
            // A button gets an index only when another visible button shares its name. seen counts
            // in the same order Click uses, so "[2]" matches "click NAME 2".
            ILookup<string, Button> shared = VisibleButtons().ToLookup(BaseName);
            foreach (UIBehaviour element in All<UIBehaviour>().Where(e => (e is Text || e is Button) && Visible(e)))
            {
                if (element is Button button)
                {
                    string name = BaseName(button);
                    seen[name] = seen.TryGetValue(name, out int count) ? count + 1 : 1;
                    Text label = button.GetComponentInChildren<Text>();
                    Image icon = button.GetComponent<Image>();
                    Console.Out.WriteLine("button " + name + (shared[name].Count() > 1 ? " [" + seen[name] + "]" : "")
                        + (label != null && Visible(label) ? " \"" + OneLine(label.text) + "\"" : "")
                        + (icon != null && icon.sprite != null && icon.sprite.name != "" ? " (" + icon.sprite.name + ")" : "")
                        + (Reacts(button) ? "" : " - does not react"));
                }
                else if (element.GetComponentInParent<Button>() == null)
                {
                    Console.Out.WriteLine("text " + BaseName(element) + ": " + OneLine(((Text)element).text));
                }
            }

            GameController game = GameController.Instance;
            // With no GameController the game scene has not been built yet.
            if (game == null)
            {
                Console.Out.WriteLine("status loading");
                return;
            }
            PlayerController player = game.CurrentPlayer;
            if (player != null && InView(player))
            {
                // The heading is read from the collider object, which turns with the ship sprite.
                // RoundToInt can give 360 (for example from 359.6), and % 360 maps that to 0.
                float heading = player.GetComponentInChildren<PlayerCollider>().transform.eulerAngles.z;
                Console.Out.WriteLine("boat " + At(player.transform.position) + " heading " + Mathf.RoundToInt(heading) % 360);
            }
            foreach (BarrelController barrel in All<BarrelController>().Where(b => b.CurrentAmountOfHealth > 0 && InView(b)))
                Console.Out.WriteLine("barrel " + At(barrel.transform.position) + " health " + barrel.CurrentAmountOfHealth + "/" + barrel.ClicksToDestroy);
            foreach (ShieldBonus shield in All<ShieldBonus>().Where(InView))
                Console.Out.WriteLine("shield " + At(shield.transform.position));
            foreach (AnchorBonus anchor in All<AnchorBonus>().Where(InView))
                Console.Out.WriteLine("anchor " + At(anchor.transform.position));
            foreach (PoliceBoatController police in All<PoliceBoatController>().Where(InView))
                Console.Out.WriteLine("police boat " + At(police.transform.position));
            // Sorted bottom to top. Distinct runs on the formatted text, so points from adjoining
            // tiles that round to the same pixel print once.
            foreach (string point in All<Tail>().SelectMany(t => t.GetPoliceMovementPoints()).Where(InView).OrderBy(p => p.y).Select(At).Distinct())
                Console.Out.WriteLine("river centre " + point);
            // The score is rounded. The best score is printed as stored.
            Console.Out.WriteLine("status " + game.CurrentGameStatus + ", score " + Mathf.RoundToInt(game.CurrentAmountOfPoints)
                + ", best " + game.BestAmountOfPoints + ", anchors " + game.CurrentAmountOfCurrency);
        }

        private static string OneLine(string text)
        {
            return text.Replace("\n", " / ");
        }
    }
}
