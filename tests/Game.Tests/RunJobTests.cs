/*
 * Drives the game end to end through Session, which restarts the host with reset statics and empty
 * preferences, types the commands a player would and returns what each batch printed. Each test
 * reads game state from GameController.Instance and scene lookups, and reads side effects such as
 * ad, haptic and game-over calls from the printed text. Time advances only through wait commands
 * and Session helpers, so the order and length of the waits decide which phase the game is in when
 * each assertion runs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The loading screen, the menu demo and the run, driven from the start through the host.
    /// </summary>
    public class RunJobTests
    {
        /// <summary>
        /// The wheel is first touched at (540, 600), 250 pixels above its centre (540, 350), which
        /// is angle 90 in Session.Steer's formula; (790, 350) is angle 0, a quarter turn clockwise.
        /// </summary>
        private const string SteerRight = "move 790 350";

        [Fact]
        public void LoadingScreenOpensTheGameSceneAfterThreeSeconds()
        {
            using Session session = new Session(menu: false);
            AdManager ads = AdManager.Instance;
            // The loading scene switches between 2.9 and 3.1 seconds: there is no GameController
            // at 2.9 and there is one after 0.2 more.
            session.Run("wait 2.9");
            Assert.Null(GameController.Instance);
            string printed = session.Run("wait 0.2");
            Assert.NotNull(GameController.Instance);
            // The ad manager captured in the loading scene is still the live instance after the
            // switch, and the other two managers exist.
            Assert.True(ads == AdManager.Instance && VkManager.Instance != null && AnalyticsManager.Instance != null);
            Assert.Contains("Appodeal: show BANNER_BOTTOM", printed);

            // Turning ads off hides the banner at once, and continuing the banner afterwards must
            // not bring it back within eight seconds.
            ads.TurnOffAds();
            Assert.Contains("Appodeal: hide BANNER_BOTTOM", session.Run("wait 0.1"));
            ads.ContinueBanner();
            Assert.DoesNotContain("show BANNER_BOTTOM", session.Run("wait 8"));

            // Reloading the first scene must leave exactly one LocalizationFontController.
            SceneManager.LoadScene(0);
            session.Run("wait 0.1");
            Assert.Single(Session.FindAll<LocalizationFontController>());
        }

        [Fact]
        public void MainMenuShowsTheDemoBoatFollowingTheDemoRiver()
        {
            using Session session = new Session();
            // Before Play the menu runs a demo in which the boat moves on its own and climbs more
            // than 30 units in 10 seconds.
            Assert.Equal(GameStatus.Demo, session.Game.CurrentGameStatus);
            Assert.Contains("button Play \"Play\"", session.Run("screen"));
            Vector3 start = session.Game.CurrentPlayer.transform.position;
            DemoTail first = Session.FindAll<DemoTail>()[0];
            session.Run("wait 10");
            Assert.True(session.Game.CurrentPlayer.transform.position.y - start.y > 30);
            // Demo tiles are recycled, so three remain and the first is destroyed; == null uses
            // Unity's overloaded equality, which reports destroyed objects as null.
            Assert.Equal(3, Session.FindAll<DemoTail>().Length);
            Assert.True(first == null);
        }

        [Fact]
        public void ARunScoresTenPointsASecondOnChainedRecycledTiles()
        {
            using Session session = new Session();
            // Play starts a three-second Preparation phase, so 3.2 seconds is enough to reach
            // Game.
            session.Run("click Play");
            Assert.Equal(GameStatus.Preparation, session.Game.CurrentGameStatus);
            session.Run("wait 3.2");
            Assert.Equal(GameStatus.Game, session.Game.CurrentGameStatus);
            Tail first = Session.FindAll<Tail>().First(t => t.name.StartsWith("Start"));
            float boat = session.Game.CurrentPlayer.transform.position.y;
            // Every anchor and shield point on the start tile lies more than one unit above the
            // boat, so none sits on the boat when the run begins.
            Assert.All(first.GetComponentsInChildren<AnchorPoint>().Concat<Component>(first.GetComponentsInChildren<ShieldPoint>()),
                point => Assert.True(point.transform.position.y > boat + 1));
            TutorialBarrelHandController hand = Session.Find<TutorialBarrelHandController>();
            // Hiding the hand and showing it again at a fixed point must leave it active half a
            // second later.
            hand.Hide();
            session.Run("wait 0.2");
            hand.Show(new Vector3(0, 1.4f, 0));
            session.Run("wait 0.5");
            Assert.True(hand.gameObject.activeSelf);
            // Play time is about 0.2 s left over from preparation, 0.7 s of waits and 12 s of
            // steering, roughly 12.9 s; at ten points a second that is about 129, inside 126 to
            // 130.
            session.Steer(12);
            Assert.InRange(session.Game.CurrentAmountOfPoints, 126, 130);
            // The score text shows the points rounded to the nearest whole number.
            Assert.Contains("text Score: " + Mathf.RoundToInt(session.Game.CurrentAmountOfPoints), session.Run("screen"));
            // By now the start tile has been destroyed, three recycled tiles each carry barrels,
            // and the camera has followed the boat past y = 40.
            Assert.True(first == null);
            Tail[] tiles = Session.FindAll<Tail>();
            Assert.Equal(3, tiles.Length);
            Assert.All(tiles, t => Assert.NotEmpty(t.barrelObjs));
            Assert.True(Camera.main.transform.position.y > 40);
        }

        [Fact]
        public void SteeringWithTheWheelTurnsTheBoat()
        {
            using Session session = new Session();
            session.Play();
            // The heading is read from the collider's transform, not from the player root.
            Transform ship = session.Game.CurrentPlayer.GetComponentInChildren<PlayerCollider>().transform;
            session.Run("touch 540 600", SteerRight, "wait 0.4");
            // eulerAngles wraps to 0..360, so a clockwise turn of 30 to 80 degrees reads 280 to
            // 330.
            Assert.InRange(ship.eulerAngles.z, 280, 330);
            // Bringing the finger back to the top of the wheel straightens the boat to within five
            // degrees of zero on either side of the wrap.
            session.Run("move 540 600", "wait 0.4", "release");
            Assert.True(ship.eulerAngles.z < 5 || ship.eulerAngles.z > 355);
        }

        [Fact]
        public void TappingABarrelTakesHealthUntilItBreaks()
        {
            using Session session = new Session();
            session.Play();
            session.Steer(2);
            BarrelController barrel = Session.FindAll<BarrelController>().First();
            // Toggling the object makes the barrel take its health from the new ClicksToDestroy,
            // as the health of 1 after one tap shows.
            barrel.ClicksToDestroy = 2;
            barrel.gameObject.SetActive(false);
            barrel.gameObject.SetActive(true);
            // A tap that leaves health prints a medium haptic, and the tap that breaks the barrel
            // prints a heavy one and spawns the destroy effect.
            Assert.Contains("Haptic: MediumImpact", session.Run(Session.Tap(barrel)));
            Assert.Equal(1, barrel.CurrentAmountOfHealth);
            Assert.Contains("Haptic: HeavyImpact", session.Run(Session.Tap(barrel)));
            Assert.Equal(0, barrel.CurrentAmountOfHealth);
            Assert.Contains(Session.FindAll<ParticleSystem>(), p => p.name == "EasyBarrelDestroy(Clone)");
            // A tap on open water near the bottom of the screen spawns the water click effect
            // instead.
            session.Run("tap 100 1800");
            Assert.Contains(Session.FindAll<ParticleSystem>(), p => p.name == "UserClickOnWater(Clone)");
        }

        [Fact]
        public void CrashOnTheCoastEndsTheRunWithResultsAndKeepsTheBest()
        {
            using Session session = new Session();
            session.Play();
            // Crash turns the wheel a quarter right and waits two seconds, so the boat hits the
            // bank on the start tile.
            string crash = session.Crash();
            Assert.Equal(GameStatus.NotInGame, session.Game.CurrentGameStatus);
            Assert.Contains("Game Over Reason=CrashedOnCoast, Tail=Start", crash);
            // Preferences start empty, so this first score is also the best, shown on the results
            // after one second and saved under BestPointsAmount.
            int score = Mathf.RoundToInt(session.Game.CurrentAmountOfPoints);
            string results = session.Run("wait 1", "screen");
            Assert.Contains("text Results Points: " + score, results);
            Assert.Contains("text Best Points: Best: " + score, results);
            Assert.Contains("Appodeal: show INTERSTITIAL", session.Output);
            Assert.Equal(score, PlayerPrefs.GetInt("BestPointsAmount"));
        }

        [Fact]
        public void ContinueOfferGoesOnAfterAVideoOrEndsAfterFiveSeconds()
        {
            // Builds a separate session that reaches the offer: a 10.5-second steered run, a
            // crash, then results with a Continue button.
            Session Offer()
            {
                Session offered = new Session();
                offered.Play();
                offered.Steer(10.5f);
                offered.Crash();
                Assert.Contains("button Continue", offered.Run("wait 1", "screen"));
                return offered;
            }
            using Session session = Offer();
            // Watching the video resumes through Preparation and uses up the continue, so the next
            // crash goes straight to results.
            Assert.Contains("Appodeal: show REWARDED_VIDEO", session.Run("click Continue", "wait 0.5"));
            Assert.Equal(GameStatus.Preparation, session.Game.CurrentGameStatus);
            Assert.False(session.Game.IsContinueAvailable);

            session.Run("wait 3");
            session.Crash();
            Assert.Contains("text Results Points", session.Run("wait 1", "screen"));

            using Session declined = Offer();
            // Without a click the offer times out after five seconds, reports that no ad was
            // watched and falls through to results.
            Assert.Contains("Continue Offer Is Ad Watched=False", declined.Run("wait 5"));
            Assert.Contains("text Results Points", declined.Run("wait 1", "screen"));
        }

        [Fact]
        public void PoliceStopABoatGoingBackwardsAndAVideoLetsItGoOn()
        {
            using Session session = new Session();
            session.Play();
            // The finger goes round the wheel through top, right (0 degrees), bottom, left (180
            // degrees) and on to about 150 degrees, turning the boat to head back down the river.
            string[] turnAround = { "touch 540 600", SteerRight, "wait 0.3", "move 540 100", "wait 0.3", "move 290 350", "wait 0.3", "move 324 475", "wait 0.3", "release" };
            session.Run(turnAround);
            // Six seconds of going backwards lets the police catch the boat, ending the run and
            // hiding the banner.
            string caught = session.Run("wait 6");
            Assert.Contains("Game Over Reason=CatchedByPoliceman", caught);
            Assert.Contains("Appodeal: hide BANNER_BOTTOM", caught);
            string dialog = session.Run("screen");
            Assert.Contains("police boat at", dialog);
            Assert.Contains("button Escape For Video", dialog);
            // Index 3 is the fourth AudioSource on the sound controller; it must be playing while
            // the dialog is up.
            Assert.True(SoundController.Instance.GetComponents<AudioSource>()[3].isPlaying);
            PoliceBoatController police = Session.Find<PoliceBoatController>();

            // Escaping through a rewarded video removes the police boat and resumes through
            // Preparation.
            Assert.Contains("Appodeal: show REWARDED_VIDEO", session.Run("click Escape For Video", "wait 1"));
            Assert.True(police == null);
            Assert.Equal(GameStatus.Preparation, session.Game.CurrentGameStatus);

            session.Run("wait 3");
            session.Run(turnAround);
            session.Run("wait 6");
            // Once the escape has been used, a second catch offers only Give Up, which leads to
            // results.
            Assert.DoesNotContain("button Escape For Video", session.Run("screen"));
            Assert.Contains("text Results Points", session.Run("click Give Up", "wait 1.5", "screen"));
        }

        [Fact]
        public void PickingUpAnAnchorAddsOneThatFliesToTheBalance()
        {
            using Session session = new Session();
            session.Play();
            Transform boat = session.Game.CurrentPlayer.transform;
            // Takes the lowest anchor bonus still above the boat and moves it two units ahead, so
            // the boat reaches it within a second.
            AnchorBonus anchor = Session.FindAll<AnchorBonus>().OrderBy(a => a.transform.position.y).First(a => a.transform.position.y > boat.position.y);
            anchor.transform.position = boat.position + Vector3.up * 2;
            session.Run("wait 1");
            Assert.False(anchor.gameObject.activeSelf);
            Assert.Equal(1, session.Game.CurrentAmountOfCurrency);
            // The pickup disables the bonus and adds one to currency at once, while a GUI anchor
            // flies to the balance, which reads 1 after another 1.5 seconds.
            Assert.Contains(Session.FindAll<GuiFlyingAnchor>(), a => a.gameObject.activeInHierarchy);
            Assert.Contains("text Game Balance Text: 1", session.Run("wait 1.5", "screen"));
        }
    }
}
