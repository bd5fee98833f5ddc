/*
 * Checks pick-ups, barrel collisions and scenery animation by placing objects relative to the boat
 * through Session, waiting and then reading component state and printed output. Positions are set
 * directly on transforms after Play, so the wait lengths decide which object the boat has reached
 * when each assertion runs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Pick-ups, crashes and the scenery in the river, from the start through the host.
    /// </summary>
    public class WorldJobTests
    {
        [Fact]
        public void AShieldBreaksTheBarrelItMeetsAndWithoutOneABarrelEndsTheRun()
        {
            using Session session = new Session();
            session.Play();
            Transform boat = session.Game.CurrentPlayer.transform;
            // The shield is 1.5 units ahead, the first barrel 3.5 and the second 9, so within 1.2
            // s the boat takes the shield and meets the first barrel, and it reaches the second
            // only later.
            ShitHolder.Instance.GetShieldObject().transform.position = boat.position + Vector3.up * 1.5f;
            BarrelController[] barrels = Session.FindAll<BarrelController>().Take(2).ToArray();
            barrels[0].transform.position = boat.position + Vector3.up * 3.5f;
            barrels[1].transform.position = boat.position + Vector3.up * 9;

            // The shielded hit breaks the barrel with a heavy haptic and the run goes on; the
            // second barrel still ends the run, so the shield does not cover it.
            string shielded = session.Run("wait 1.2");
            Assert.Equal(0, barrels[0].CurrentAmountOfHealth);
            Assert.Contains("Haptic: HeavyImpact", shielded);
            Assert.Equal(GameStatus.Game, session.Game.CurrentGameStatus);

            Assert.Contains("Game Over Reason=CrashedOnBarrel", session.Run("wait 2"));
            Assert.Equal(GameStatus.NotInGame, session.Game.CurrentGameStatus);
        }

        [Fact]
        public void CloudsLiliesRocksBarrelsAndHealthBarsAnimate()
        {
            using Session session = new Session();
            // Menu scenery animates on its own: within 1.5 s the cloud moves, at least one lily
            // shifts and the first animated rock's child moves.
            Transform cloud = Session.FindAll<Cloud>()[0].transform;
            Transform[] lilies = Session.FindAll<LilyController>().Select(l => l.transform).ToArray();
            Transform stone = Session.FindAll<EnvironmentObjectAnimation>()[0].transform.GetChild(0);
            Vector3 cloudAt = cloud.position, stoneAt = stone.localPosition;
            Vector3[] liliesAt = lilies.Select(l => l.localPosition).ToArray();
            session.Run("wait 1.5");
            Assert.NotEqual(cloudAt, cloud.position);
            Assert.Contains(lilies, l => l.localPosition != liliesAt[System.Array.IndexOf(lilies, l)]);
            Assert.NotEqual(stoneAt, stone.localPosition);

            session.Play();
            BarrelController barrel = Session.FindAll<BarrelController>()[0];
            // Child 1 of the barrel is the bobbing sprite, and its local y must change within 0.2
            // s.
            Transform sprite = barrel.transform.GetChild(1);
            float bobbing = sprite.localPosition.y;
            // Reactivating after setting three clicks gives the barrel three health.
            barrel.ClicksToDestroy = 3;
            barrel.gameObject.SetActive(false);
            barrel.gameObject.SetActive(true);
            session.Run("wait 0.2");
            Assert.NotEqual(bobbing, sprite.localPosition.y);

            // The health bar fill stays hidden at alpha 0 until the barrel is hit.
            SpriteRenderer hp = barrel.GetComponentInChildren<BarrelHealthBar>().transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>();
            Assert.Equal(0, hp.color.a);
            // One tap of three shows the fill at full alpha and scales it to 2/3, checked to three
            // decimals; 1.5 s later it fades back to alpha 0.
            session.Run(Session.Tap(barrel), "wait 0.4");
            Assert.Equal(1, hp.color.a);
            Assert.Equal(2 / 3f, hp.transform.localScale.x, 3);
            session.Run("wait 1.5");
            Assert.Equal(0, hp.color.a);
        }
    }
}
