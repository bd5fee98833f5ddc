/*
 * Checks rules the screen tests lean on: speed and difficulty against points, police chases,
 * shields, ad pacing, missions, daily bonus, currency, barrel streaks, store limits, localization
 * fallbacks, persistence and cleanup after a scene reload. Each test opens a Session, reaches into
 * game objects or singletons directly and advances time with "wait" lines so timing rules can be
 * measured. Persistence tests share one preferences file across several sessions in turn, and the
 * reload test uses reflection to inspect every static delegate left behind.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The rules the jobs rest on, where a fault would hide.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// Measures speed over one 1/60-second frame: distance times 60 gives units per second, so
        /// a boat at 3.5 moves about 0.058 per frame.
        /// </summary>
        private static float SpeedNow(Session session)
        {
            Vector3 before = session.Game.CurrentPlayer.transform.position;
            session.Run("wait 0.0167");
            return Vector3.Distance(before, session.Game.CurrentPlayer.transform.position) * 60;
        }

        [Fact]
        public void SpeedRampsAndTileDifficultyAndBarrelsFollowThePoints()
        {
            using Session session = new Session();
            session.Play();
            // The Equal precision 1 compares after rounding to one decimal.
            Assert.Equal(3.5f, SpeedNow(session), 1);
            Assert.All(Session.FindAll<Tail>(), t => Assert.Equal(Difficulty.Easy, t.Difficulty));

            session.Steer(22);
            // Speed grows by 1 per 500 points: 250 points would give 3.5 + 0.5 = 4.0.
            float ramped = 3.5f + session.Game.CurrentAmountOfPoints / 500;
            Assert.InRange(SpeedNow(session), ramped - 0.05f, ramped + 0.05f);
            Assert.Contains(Session.FindAll<Tail>(), t => t.Difficulty == Difficulty.Normal);

            // Past 530 points the ramp would exceed 4.56, so the speed is expected to stay at a
            // top of 4.5.
            session.Steer(31);
            Assert.True(session.Game.CurrentAmountOfPoints > 530);
            Assert.Equal(4.5f, SpeedNow(session), 1);
            // The tile placed furthest up the river is the newest one, so it reflects the current
            // difficulty.
            Tail newest = Session.FindAll<Tail>().OrderBy(t => t.transform.position.y).Last();
            Assert.Equal(Difficulty.Hard, newest.Difficulty);
            Assert.InRange(newest.barrelObjs.Count, 3, 4);
        }

        [Fact]
        public void GoingBackwardsAddsUpToThePoliceUnlessTwoSecondsForwardDrainIt()
        {
            using Session session = new Session();
            session.Play();
            Transform ship = session.Game.CurrentPlayer.GetComponentInChildren<PlayerCollider>().transform.parent;
            // Sets the heading directly instead of steering; Invariant keeps the decimal point in
            // "1.1" whatever the culture.
            void Go(float heading, float seconds)
            {
                ship.eulerAngles = new Vector3(0, 0, heading);
                session.Run(FormattableString.Invariant($"wait {seconds}"));
            }
            Go(180, 2);
            // Four seconds forward is more than the two needed to drain the two seconds spent
            // going backwards.
            Go(0, 4);
            Go(180, 2);
            Assert.Equal(GameStatus.Game, session.Game.CurrentGameStatus);
            // One second forward does not fully drain the earlier two seconds, so 1.1 more seconds
            // backwards tips the run into the police chase.
            Go(0, 1);
            Go(180, 1.1f);
            Assert.Equal(GameStatus.Police, session.Game.CurrentGameStatus);
        }

        [Fact]
        public void AShieldedBoatIsHeldAtTheBankAndCrashesOnceTheShieldIsGone()
        {
            using Session session = new Session();
            session.Play();
            Transform boat = session.Game.CurrentPlayer.transform;
            // The Alpha1 key is pressed before a drag toward the bank, and the heavy haptic marks
            // the hit.
            string hit = session.Run("key Alpha1", "wait 0.3", "touch 540 600", "move 790 350", "release", "wait 1.5");
            Assert.Contains("Haptic: HeavyImpact", hit);
            Vector3 held = boat.position;
            session.Run("wait 0.3");
            Assert.Equal(GameStatus.Game, session.Game.CurrentGameStatus);
            // While the shield lasts, the boat is pinned within 0.1 of where it hit and the run
            // goes on; once it is gone, the same contact ends the run.
            Assert.True(Vector3.Distance(held, boat.position) < 0.1f);
            Assert.Contains("Game Over Reason=CrashedOnCoast", session.Run("wait 1"));
        }

        [Fact]
        public void InterstitialShowsEveryThreeRunsOrNinetySecondsAndNotAfterAWatchedVideo()
        {
            using Session session = new Session();
            AdManager ads = AdManager.Instance;
            // Asks for an interstitial as between runs and counts the ones actually shown in the
            // next 0.1 seconds.
            int Shown()
            {
                ads.ShowInterstitialBetweenGameSessions();
                return Regex.Matches(session.Run("wait 0.1"), "show INTERSTITIAL").Count;
            }
            Assert.Equal(1, Shown());
            // The second and third requests are skipped, so one request in three shows an ad.
            Assert.Equal(0, Shown() + Shown());
            Assert.Equal(1, Shown());
            // After more than 90 seconds a request shows an ad even though it falls between the
            // every-third ones.
            session.Run("wait 91");
            Assert.Equal(1, Shown());

            bool watched = false;
            ads.RewardedAdWatched.AddListener(finished => watched = finished);
            ads.ShowRewardedVideo();
            session.Run("wait 0.1");
            Assert.True(watched);
            // After a fully watched rewarded video, none of the next three requests shows an
            // interstitial.
            Assert.Equal(0, Shown() + Shown() + Shown());
        }

        [Fact]
        public void TheLastMissionCompletesFromPlayTimeAndLeavesNoCurrentMission()
        {
            using Session session = new Session(prefs: () =>
            {
                PlayerPrefs.SetInt("CurrentMission", 7);
                // 3598 seconds are two short of one hour, so 2.5 seconds of play completes the
                // last mission.
                PlayerPrefs.SetInt("SpendTimeInGame7", 3598);
            });
            session.Play();
            session.Run("wait 2.5");
            Assert.True(MissionManager.Instance.GetMissionById(7).IsDone);
            Assert.Equal(8, PlayerPrefs.GetInt("CurrentMission"));
            Assert.Contains("text Mission Done Text: Spend 1 hour on the river", session.Run("screen"));
            // Completing the last mission must not mark earlier ones done.
            Assert.False(MissionManager.Instance.GetMissionById(6).IsDone);
        }

        [Fact]
        public void DailyBonusIsDueOnANewDayUpToTheLastDay()
        {
            using Session session = new Session();
            DailyBonusManager daily = DailyBonusManager.Instance;
            Assert.False(daily.NeedGetReward);
            // A last bonus from the day before makes it due again.
            daily.LastDailyBonusDatetime = DateTime.Now.AddDays(-1);
            Assert.True(daily.NeedGetReward);
            daily.CurrentDailyBonusNumber = 7;
            Assert.True(daily.NeedGetReward);
            // A day past 7 is held at 7.
            daily.CurrentDailyBonusNumber = 8;
            Assert.Equal(7, daily.CurrentDailyBonusNumber);
        }

        [Fact]
        public void WithdrawingMoreAnchorsThanOwnedIsRefused()
        {
            using Session session = new Session();
            session.Game.AddCurrency(50);
            Assert.False(session.Game.IsEnoughtCurrency(60));
            // The refused withdrawal throws a plain Exception; Assert.Throws requires that exact
            // type.
            Assert.Throws<Exception>(() => session.Game.WithdrawCurrency(60));
            session.Game.WithdrawCurrency(50);
            Assert.Equal(0, session.Game.CurrentAmountOfCurrency);
        }

        [Fact]
        public void BarrelHealthStopsAtZeroAndTheStreakCountsBarrelsBrokenInHeightOrder()
        {
            using Session session = new Session();
            session.Play();
            List<int> streak = new List<int>();
            StatisticManager.OnDestroyedAnyObstaclesInRow += streak.Add;
            BarrelController[] barrels = Session.FindAll<BarrelController>().OrderBy(b => b.transform.position.y).ToArray();
            Assert.True(barrels.Length >= 3);
            // 100 damage ends at zero health, not below it.
            barrels[1].PlayerClicked(100);
            Assert.Equal(0, barrels[1].CurrentAmountOfHealth);
            barrels[2].PlayerClicked(100);
            barrels[0].PlayerClicked(100);
            // Barrels 1 and then 2 count up the streak in height order; breaking the lower barrel
            // 0 afterwards restarts it at 1.
            Assert.Equal(new[] { 1, 2, 1 }, streak);
        }

        [Fact]
        public void StoreSwipesStopAtTheFirstAndTheLastBoat()
        {
            using Session session = new Session();
            session.Run("click Store", "wait 2");
            RectTransform strip = Session.Named<RectTransform>("Boats");
            // A long right swipe stops at the first boat, leaving the strip at -100.
            session.Run("touch 200 1160", "move 2200 1160", "release", "wait 1");
            Assert.Equal(-100, strip.anchoredPosition.x, 1);
            session.Run("touch 900 1160", "move -5000 1160", "release", "wait 1");
            // A long left swipe stops at the last boat, 20 steps of 170 past the first: -3400 -
            // 100 = -3500.
            Assert.Equal(-170 * 20 - 100, strip.anchoredPosition.x, 1);
        }

        [Fact]
        public void LocalizationFallsBackForUnknownEmptyAndNumberIdsAndUnknownLanguages()
        {
            using Session session = new Session(menu: false);
            // Unknown ids come back tagged rather than empty, and an empty id gets its own marker.
            Assert.Equal("[not_find] x", LocalizationManager.GetText("x"));
            Assert.Equal("[null/empty]", LocalizationManager.GetText(""));
            Assert.Equal("Steer the boat\nup the river", LocalizationManager.GetText(2));
            LocalizationManager.Instance.SelectLanguage("MS_Settings_Languages_russian");
            Assert.Equal("Рекорд: {0}", LocalizationManager.GetText("GUI_Results_Best"));
            // An unknown language falls back to the English texts.
            LocalizationManager.Instance.SelectLanguage("klingon");
            Assert.Equal("Best: {0}", LocalizationManager.GetText("GUI_Results_Best"));
        }

        [Fact]
        public void EachTileHidesOnlyTheObjectsPlacedOnIt()
        {
            using Session session = new Session();
            session.Play();
            // Only tiles carrying barrels are used, so both tiles have objects to check.
            Tail[] tiles = Session.FindAll<Tail>().Where(t => t.barrelObjs.Count > 0).ToArray();
            tiles[0].HideAll();
            Assert.All(tiles[0].barrelObjs, b => Assert.False(b.gameObject.activeSelf));
            Assert.All(tiles[1].barrelObjs, b => Assert.True(b.gameObject.activeSelf));
        }

        [Fact]
        public void CurrencyAndBestScoreAreKeptInThePreferencesFile()
        {
            string file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "prefs.json");
            using (Session first = new Session(prefsPath: file))
            {
                first.Game.AddCurrency(30);
                first.Game.BestAmountOfPoints = 77;
                // The host is stopped inside the using so the next session reads the values from
                // the same file.
                GameHost.Stop();
            }
            using Session second = new Session(prefsPath: file);
            Assert.Equal(30, second.Game.CurrentAmountOfCurrency);
            Assert.Equal(77, second.Game.BestAmountOfPoints);
        }

        [Fact]
        public void AVkSignInIsKeptBetweenStartsUntilLoggingOut()
        {
            string file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "prefs.json");
            using (Session first = new Session(prefsPath: file))
                first.Run("click Vk", "wait 3", "click Log In", "wait 1");
            using (Session second = new Session(prefsPath: file))
            {
                string shown = second.Run("click Vk", "wait 3", "screen");
                Assert.Contains("text User Name: Ivan Petrov", shown);
                Assert.Contains("button Log Out", shown);
                second.Run("click Log Out", "wait 1");
            }
            using Session third = new Session(prefsPath: file);
            Assert.Contains("button Log In", third.Run("click Vk", "wait 3", "screen"));
        }

        [Fact]
        public void AReloadedGameSceneLeavesNoHandlersOnItsDestroyedObjects()
        {
            using Session session = new Session();
            session.Run("click Vk", "wait 3");
            AudioSource oldMusic = SoundController.Instance.GetComponent<AudioSource>();
            Text oldUserName = EngineHost.Roots().SelectMany(r => r.GetComponentsInChildren<Text>(true)).First(t => t.name == "User Name");
            SceneManager.LoadScene(1);
            session.Run("wait 4");

            // Gathers the target of every handler held in a static field; types with open generic
            // parameters are skipped because their static fields cannot be read.
            IEnumerable<object> handlers = typeof(GameController).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
                .SelectMany(t => t.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public))
                .Select(f => f.GetValue(null)).OfType<Delegate>().SelectMany(d => d.GetInvocationList()).Select(d => d.Target);
            // Unity's overloaded != treats destroyed objects as null, so a handler left on the old
            // scene's objects fails with its type name.
            Assert.All(handlers.OfType<UnityEngine.Object>(), target => Assert.True(target != null, target.GetType().Name));
            session.Run("click Sound");
            // The music source from before the reload keeps volume 1 when sound is switched off in
            // the new scene.
            Assert.Equal(1, oldMusic.volume);
            session.Run("wait 3", "click Vk", "wait 3", "click Log In", "wait 1");
            Assert.Equal("", oldUserName.text);
        }

        [Fact]
        public void AGradeBelowFourClosesTheRatePromptWithoutTheStorePage()
        {
            using Session session = new Session();
            // The prompt is private to RateManager, so reflection fetches it to open it without
            // playing five runs.
            GuiRateScreen rate = (GuiRateScreen)typeof(RateManager).GetField("guiRateScreen", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(RateManager.Instance);
            rate.SetActive(true);
            session.Run("wait 0.5");
            // With game time stopped, the prompt must still take the grade and close.
            Time.timeScale = 0;
            string graded = session.Run("click Star 3", "wait 1");
            Assert.Contains("User Grade Grade=3", graded);
            // A grade of 3 is below four, so no store page opens.
            Assert.DoesNotContain("open URL", graded);
            Assert.False(rate.gameObject.activeSelf);
        }
    }
}
