using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Starts the game through the host, as a new process would: the game's and the plug-ins'
    /// static state back to its initial values, empty preferences, output captured.
    /// </summary>
    public sealed class Session : IDisposable
    {
        private readonly StringWriter output = new StringWriter();
        private readonly TextWriter console = Console.Out;
        private int read;

        /// <summary>
        /// With menu, waits out the loading screen and the menu's opening; the daily bonus is not
        /// due unless asked.
        /// </summary>
        public Session(bool menu = true, bool dailyDue = false, Action prefs = null, string prefsPath = null)
        {
            Console.SetOut(output);
            foreach ((FieldInfo field, object value) in initialStatics) field.SetValue(null, value);
            GameHost.Start(prefsPath, () =>
            {
                if (!dailyDue) PlayerPrefs.SetString("LastDailyBonusTime", DateTime.Now.ToBinary().ToString());
                prefs?.Invoke();
            });
            if (menu) Run("wait 4");
        }

        static Session()
        {
            Environment.SetEnvironmentVariable("LANGUAGE", "en");
        }

        /// <summary>
        /// Every static field of the game and the plug-ins as it was before any game ran.
        /// </summary>
        private static readonly List<(FieldInfo field, object value)> initialStatics = new[] { typeof(GameController).Assembly, typeof(AppsFlyer).Assembly }
            .SelectMany(assembly => assembly.GetTypes())
            .Where(type => !type.IsDefined(typeof(CompilerGeneratedAttribute)) && !type.ContainsGenericParameters)
            .SelectMany(type =>
            {
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                return type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            })
            .Where(field => !field.IsLiteral && !field.IsInitOnly)
            .Select(field => (field, field.GetValue(null)))
            .ToList();

        /// <summary>
        /// Runs typed commands and returns what they printed.
        /// </summary>
        public string Run(params string[] commands)
        {
            foreach (string command in commands) GameHost.Execute(command);
            string all = output.ToString();
            string printed = all.Substring(read);
            read = all.Length;
            return printed;
        }

        public string Output
        {
            get { return output.ToString(); }
        }

        public GameController Game
        {
            get { return GameController.Instance; }
        }

        public static T Find<T>() where T : UnityEngine.Object
        {
            return UnityEngine.Object.FindObjectOfType<T>();
        }

        public static T[] FindAll<T>()
        {
            return EngineHost.Roots().SelectMany(root => root.GetComponentsInChildren<T>()).ToArray();
        }

        /// <summary>
        /// The component on the active object of that name.
        /// </summary>
        public static T Named<T>(string name)
        {
            return FindAll<T>().First(c => ((Component)(object)c).name == name);
        }

        /// <summary>
        /// Taps the barrel nearest the boat ahead of it.
        /// </summary>
        public BarrelController TapBarrel()
        {
            float boat = Game.CurrentPlayer.transform.position.y;
            BarrelController barrel = FindAll<BarrelController>().Where(b => b.transform.position.y > boat && b.CurrentAmountOfHealth > 0)
                .OrderBy(b => b.transform.position.y).First();
            Run(Tap(barrel));
            return barrel;
        }

        /// <summary>
        /// The command that taps where the object is on the screen.
        /// </summary>
        public static string Tap(Component target)
        {
            Vector3 at = Camera.main.WorldToScreenPoint(target.transform.position);
            return FormattableString.Invariant($"tap {at.x:F0} {at.y:F0}");
        }

        /// <summary>
        /// Clicks Play and waits out the 3 s preparation.
        /// </summary>
        public void Play()
        {
            Run("click Play", "wait 3.2");
            Assert.Equal(GameStatus.Game, Game.CurrentGameStatus);
        }

        /// <summary>
        /// Steers as a typed player would, only by what screen prints: the wheel turned in steps of
        /// at most 45 degrees toward the river centre ahead of the boat, for up to that many
        /// seconds of the run, then let go.
        /// </summary>
        public void Steer(float seconds)
        {
            double finger = 90;
            Run("touch 540 600");
            for (float end = Time.time + seconds; Time.time < end && Game.CurrentGameStatus == GameStatus.Game;)
            {
                string shown = Run("screen");
                int[] boat = Numbers(Regex.Match(shown, @"boat at \((-?\d+), (-?\d+)\) heading (\d+)"));
                int[] ahead = Regex.Matches(shown, @"river centre at \((-?\d+), (-?\d+)\)").Select(Numbers).FirstOrDefault(p => p[1] > boat[1] + 250);
                if (ahead != null)
                {
                    double wanted = Math.Atan2(boat[0] - ahead[0], ahead[1] - boat[1]) * 180 / Math.PI;
                    double error = ((wanted - boat[2]) % 360 + 540) % 360 - 180;
                    finger += Math.Clamp(error / 0.6, -45, 45);
                }
                double radians = finger * Math.PI / 180;
                Run(FormattableString.Invariant($"move {540 + 250 * Math.Cos(radians):F0} {350 + 250 * Math.Sin(radians):F0}"), "wait 0.05");
            }
            Run("release");
        }

        private static int[] Numbers(Match match)
        {
            return match.Groups.Cast<Group>().Skip(1).Select(g => int.Parse(g.Value)).ToArray();
        }

        /// <summary>
        /// Turns the wheel a quarter to the right and lets the boat run into the bank.
        /// </summary>
        public string Crash()
        {
            return Run("touch 540 600", "move 790 350", "release", "wait 2");
        }

        public void Dispose()
        {
            Console.SetOut(console);
        }
    }
}
