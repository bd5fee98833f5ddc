/*
 * Drives the game's screens end to end: each test opens a Session, optionally seeding preferences
 * or a due daily bonus, and feeds it script lines such as clicks, touches, keys and waits. Run
 * returns the host's output, whose log lines and screen dumps ("text Name: value", "button Name")
 * the tests search, while singletons such as MissionManager and VkManager are read directly for
 * state. Waits between clicks give screen transitions time to finish before the next input.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The screens around the run, driven from the start through the host.
    /// </summary>
    public class MenuJobTests
    {
        /// <summary>
        /// Starts with 150 anchors so one 100-anchor purchase fits and the next does not.
        /// </summary>
        [Fact]
        public void StoreBrowsesBuysChoosesAndUnlocksVideoBoats()
        {
            using Session session = new Session(prefs: () => PlayerPrefs.SetInt("PlayerCurrency", 150));
            session.Run("click Store", "wait 2");
            // A 170-pixel swipe to the left moves the strip so the next boats can be clicked.
            session.Run("touch 800 1160", "move 630 1160", "release", "wait 1");
            Assert.Contains("Analytics: Boat Bought Boat Number=3", session.Run("click Boat 3"));
            // The purchase costs 100 here: 150 - 100 leaves 50.
            Assert.Equal(50, session.Game.CurrentAmountOfCurrency);

            // Clicking a boat that is already owned selects it instead, and both the ship's sprite
            // and the handwheel image switch to that boat.
            session.Run("click Boat 3");
            Assert.Equal(3, session.Game.GetPlayerBoat().Number);
            Sprite boat3 = new Boat(3).BoatSprite;
            Assert.Same(boat3, session.Game.CurrentPlayer.GetComponentInChildren<PlayerCollider>().transform.parent.GetComponent<SpriteRenderer>().sprite);
            Assert.Same(new Boat(3).HandwheelSprite, Handwheel.Instance.GetComponent<Image>().sprite);

            // With only 50 anchors left, neither click buys boat 4 or spends anything.
            session.Run("click Boat 4", "wait 1", "click Boat 4");
            Assert.Equal(50, session.Game.CurrentAmountOfCurrency);
            Assert.False(new Boat(4).IsUnlocked());

            Assert.True(new Boat(17).ForAdvertizing);
            session.Run("click Boat 17", "wait 1");
            // After the first click, each of four more clicks shows a watched rewarded ad, and the
            // boat stays locked until the fourth has been counted.
            for (int video = 1; video <= 4; video++)
            {
                Assert.False(new Boat(17).IsUnlocked());
                Assert.Contains("Boat Rewarded Ad Watched Boat Number=17", session.Run("click Boat 17", "wait 0.5"));
            }
            Assert.True(new Boat(17).IsUnlocked());
        }

        [Fact]
        public void MissionsProgressFromTheRunAndPayTheirRewardOnce()
        {
            using Session session = new Session();
            // 5.5 seconds of steering earns the 50 points the first mission asks for, which moves
            // the current mission on to 2.
            session.Play();
            session.Steer(5.5f);
            string done = session.Run("screen");
            Assert.Contains("text Mission Done Text: Score 50 points in one run", done);
            Assert.True(MissionManager.Instance.IsThereClaimedMissions);
            Assert.Equal(2, MissionManager.Instance.CurrentMission.ID);

            session.Crash();
            // After the crash the results screen links to the missions screen, which shows the
            // next mission's description.
            session.Run("wait 2", "click Results Missions", "wait 2");
            Assert.Contains("text Mission Description: Break 3 barrels", session.Run("screen"));
            int anchors = session.Game.CurrentAmountOfCurrency;
            // The reward is paid once: the Claim button then disappears, and the balance stays at
            // the old amount plus 50.
            session.Run("click Claim");
            Assert.Equal(anchors + 50, session.Game.CurrentAmountOfCurrency);
            Assert.Contains("no button Claim", session.Run("click Claim"));
            Assert.Equal(anchors + 50, session.Game.CurrentAmountOfCurrency);
            Assert.True(MissionManager.Instance.GetMissionById(1).IsClaimed);

            using Session allClaimed = new Session(prefs: () =>
            {
                // Mission 8 lies past the seven missions seeded below, all marked done and
                // claimed, so the screen shows the finished mark.
                PlayerPrefs.SetInt("CurrentMission", 8);
                for (int id = 1; id <= 7; id++)
                {
                    PlayerPrefs.SetInt("Mission is done " + id, 1);
                    PlayerPrefs.SetInt("Mission is claimed " + id, 1);
                }
            });
            Assert.Contains("text Mission Done Mark: Done", allClaimed.Run("click Missions", "wait 2", "screen"));
        }

        [Fact]
        public void DailyBonusPopsUpWhenDueAndPaysAnchorsOrTheDailyBoat()
        {
            using Session session = new Session(dailyDue: true);
            // Opens with the daily bonus popup already on day 1.
            Assert.Contains("text Day Number: Day 1", session.Run("screen"));
            // Another day's page can be viewed, but only the current day offers a Claim button.
            string page = session.Run("click Page 3", "wait 0.5", "screen");
            Assert.Contains("text Day Number: Day 3", page);
            Assert.DoesNotContain("button Claim Bonus", page);
            session.Run("click Page 1", "wait 0.5");
            // Day 1 pays 10 anchors, moves the counter to day 2 and closes the popup.
            Assert.Contains("Daily Completed Number=1", session.Run("click Claim Bonus", "wait 1"));
            Assert.Equal(10, session.Game.CurrentAmountOfCurrency);
            Assert.Equal(2, DailyBonusManager.Instance.CurrentDailyBonusNumber);
            Assert.DoesNotContain("Day Number", session.Run("screen"));

            using Session lastDay = new Session(dailyDue: true, prefs: () => PlayerPrefs.SetInt("DailyBonusDay", 7));
            Assert.False(new Boat(1).IsUnlocked());
            lastDay.Run("click Claim Bonus", "wait 1");
            Assert.True(new Boat(1).IsUnlocked());
            Assert.Equal(0, lastDay.Game.CurrentAmountOfCurrency);
        }

        [Fact]
        public void VkLogsInJoinsTheGameGroupListsAndInvitesFriends()
        {
            using Session session = new Session();
            // The waits let the social screen open and the sign-in finish before the screen is
            // read.
            session.Run("click Vk", "wait 3", "click Log In", "wait 1");
            Assert.Contains("text User Name: Ivan Petrov", session.Run("screen"));
            Assert.True(VkManager.Instance.IsUserJoinedGameGroup);
            Assert.True(VkManager.Instance.IsUserJoinedVkGames);
            Assert.NotNull(VkManager.Instance.UserPhoto);
            // The photo shown on screen is the same sprite object the manager holds.
            Assert.Same(VkManager.Instance.UserPhoto, Session.Named<Image>("User Photo").sprite);

            Assert.Contains("open URL https://vk.com/club163590019", session.Run("wait 3", "click Game Group"));
            string friends = session.Run("wait 3", "click Invite Friends", "wait 1", "screen");
            Assert.Contains("text Friend Name: Oleg Sokolov", friends);
            Assert.Equal(3, VkManager.Instance.FriendsList.Count);
            Assert.Contains("VK: apps.sendRequest", session.Run("click Invite 2"));
            // The dump indexes the friends' Invite buttons, and none exists past [2] for three
            // friends.
            Assert.Contains("button Invite [2]", session.Run("screen"));
            Assert.DoesNotContain("button Invite [3]", session.Run("screen"));

            session.Run("click Friends Close", "wait 3", "click Log Out", "wait 0.5");
            Assert.False(VkManager.Instance.IsLoggedIn());
            // After logging out the user name text is cleared.
            Assert.Contains("text User Name: \n", session.Run("screen"));
        }

        [Fact]
        public void SoundAndVibrationSwitchOffAndOn()
        {
            using Session session = new Session();
            AudioSource[] sources = SoundController.Instance.GetComponents<AudioSource>();
            // The first source on the sound object is the one that plays right away; the second is
            // stopped by hand so the next click can prove it stays silent.
            Assert.True(sources[0].isPlaying);
            session.Run("click Sound");
            Assert.False(SettingsController.TurnSound);
            Assert.Equal(0, sources[0].volume);
            // With sound off, the Store click must not start this source again.
            sources[1].Stop();
            session.Run("wait 3", "click Store");
            Assert.False(sources[1].isPlaying);

            // Escape returns to the menu so the Sound button can turn sound back on, restoring
            // volume 1.
            session.Run("wait 3", "key Escape", "wait 3", "click Sound");
            Assert.True(SettingsController.TurnSound);
            Assert.Equal(1, sources[0].volume);

            session.Run("wait 3", "click Vibration", "wait 3");
            Assert.False(SettingsController.TurnVibro);
            session.Play();
            // The tap must still do damage, so the missing haptic line comes from the vibration
            // setting and not from a missed tap.
            BarrelController barrel = session.TapBarrel();
            Assert.True(barrel.CurrentAmountOfHealth < barrel.ClicksToDestroy);
            Assert.DoesNotContain("Haptic", session.Output);
        }

        [Fact]
        public void RatePromptAfterFiveRunsAndTwoHundredFiftyPoints()
        {
            using Session session = new Session(prefs: () => PlayerPrefs.SetInt("GamesCountInAllTime", 4));
            session.Play();
            session.Steer(25.5f);
            session.Crash();
            session.Run("wait 7");
            string prompt = session.Run("screen");
            Assert.Contains("text Rate Title: Do you like the game?", prompt);
            // Five stars is a high grade: it is logged and the store page opens.
            string graded = session.Run("click Star 5", "wait 0.5");
            Assert.Contains("Analytics: User Grade Grade=5", graded);
            Assert.Contains("open URL https://play.google.com/store/apps/details", graded);
            Assert.DoesNotContain("Rate Title", session.Run("wait 1", "screen"));
            // The flag is kept so the prompt is not shown again.
            Assert.Equal(1, PlayerPrefs.GetInt("IsRateScreenShowed"));
        }

        [Fact]
        public void TwentyAnchorsForARewardedVideoFromTheMenu()
        {
            using Session session = new Session();
            // A watched video pays 20 anchors from a zero balance, and the balance text follows.
            string watched = session.Run("click Anchors For Video Button", "wait 0.5");
            Assert.Contains("Appodeal: show REWARDED_VIDEO", watched);
            Assert.Contains("Analytics: Ad Watched For Anchors", watched);
            Assert.Equal(20, session.Game.CurrentAmountOfCurrency);
            Assert.Contains("text Balance: 20", session.Run("screen"));
        }

        [Fact]
        public void EscapeGoesBackToThePreviousScreenButNotDuringARun()
        {
            using Session session = new Session();
            // Outside a run, Escape goes back from the store to the menu.
            session.Run("click Store", "wait 2", "key Escape", "wait 2");
            Assert.Contains("button Play", session.Run("screen"));
            session.Play();
            // During a run Escape is ignored: the score stays on screen and the status stays Game.
            session.Run("key Escape", "wait 1");
            Assert.Contains("text Score", session.Run("screen"));
            Assert.Equal(GameStatus.Game, session.Game.CurrentGameStatus);

            session.Steer(10.5f);
            session.Crash();
            // Escape on the continue offer declines it without an ad, and the results show the
            // run's points; on this first run the best equals them.
            string declined = session.Run("wait 1.5", "key Escape", "wait 1", "screen");
            int score = Mathf.RoundToInt(session.Game.CurrentAmountOfPoints);
            Assert.Contains("Continue Offer Is Ad Watched=False", declined);
            Assert.Contains("text Results Points: " + score, declined);
            Assert.Contains("text Best Points: Best: " + score, declined);
            session.Run("key Escape", "wait 1");
            Vector3 demo = session.Game.CurrentPlayer.transform.position;
            Assert.Contains("button Play", session.Run("wait 1", "screen"));
            Assert.Equal(GameStatus.Demo, session.Game.CurrentGameStatus);
            // Escape from the results returns to the menu in demo status, where the boat keeps
            // moving by itself.
            Assert.NotEqual(demo, session.Game.CurrentPlayer.transform.position);
        }

        [Fact]
        public void TextsComeFromTheTableInTheSystemLanguageAndSwitchWithTheLanguage()
        {
            // The environment variable is shared by the whole process, so it is saved here and
            // restored in finally for tests that run later.
            string language = Environment.GetEnvironmentVariable("LANGUAGE");
            try
            {
                Environment.SetEnvironmentVariable("LANGUAGE", "en_GB");
                using (Session english = new Session())
                {
                    // The screen dump writes a line break as " / ", the same title the table holds
                    // as two lines.
                    Assert.Contains("text Title: Steer the boat / up the river", english.Run("screen"));
                    // Switching the language redraws the shown texts at once and swaps their font.
                    LocalizationManager.Instance.SelectLanguage("MS_Settings_Languages_russian");
                    Assert.Contains("text Title: Веди лодку / вверх по реке", english.Run("screen"));
                    Assert.Equal("Cyrillic", Session.Named<Text>("Title").font.name);
                }
                // A session started with a Russian system language picks Russian texts from the
                // start.
                Environment.SetEnvironmentVariable("LANGUAGE", "ru_RU");
                using Session russian = new Session();
                Assert.Contains("button Play \"Играть\"", russian.Run("screen"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("LANGUAGE", language);
            }
        }

        [Fact]
        public void DebugPanelShowsAndChangesTuningAndShowsAds()
        {
            using Session session = new Session();
            // The debug panel starts at rotation power 5; each + or - click moves a value by one
            // step.
            Assert.Contains("text Rotation Value: 5", session.Run("screen"));
            session.Run("click Rotation +", "click Delay -");
            Assert.Equal(6, session.Game.BoatRotationPower);
            string shown = session.Run("screen");
            Assert.Contains("text Rotation Value: 6", shown);
            Assert.Contains("text Delay Value: 0.15", shown);
            Assert.Contains("Appodeal: show INTERSTITIAL", session.Run("click Show Interstitial"));
            Assert.Contains("Appodeal: show REWARDED_VIDEO", session.Run("click Show Rewarded"));

            // Without a filled rewarded video the manager reports it as not ready, and the button
            // is dumped as not reacting.
            AppodealAds.Unity.Api.Appodeal.RewardedVideoFill = false;
            Assert.False(AdManager.Instance.IsRewardedVideoReady());
            Assert.Contains("button Show Rewarded - does not react", session.Run("wait 0.1", "screen"));
        }
    }
}
