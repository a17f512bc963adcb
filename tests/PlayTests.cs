/*
 * Checks movement, damage and power-ups in real levels, starting each run at a chosen level and
 * entry with a given set of save flags. TutorialSeen marks the tutorial cutscene as already seen
 * so it does not hold play. Health and Dying read private player fields by name, so renaming those
 * fields breaks these tests. Input comes through KeyDown, KeyUp, Hold and Until, and positions are
 * set directly to skip the walking.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Xunit;

namespace Being.Tests
{
    public class PlayTests
    {
        static readonly string[] TutorialSeen = { "_tutorial" };

        /// <summary>
        /// Full health is 3 and one bite takes 1, as the tests below expect.
        /// </summary>
        static float Health(Player player)
        {
            return GameDriver.Get<float>(player, "health");
        }

        static bool Dying(Player player)
        {
            return GameDriver.Get<bool>(player, "dying");
        }

        [Fact]
        public void PlayerRunsJumpsAndLandsOnTheTiles()
        {
            GameDriver.PlayFrom("tutorial", "GameStart", TutorialSeen, d => Script(d));

            IEnumerable<int> Script(GameDriver d)
            {
                Player player = d.Level.Player;
                float startX = player.Position.X;
                float groundY = player.Position.Y;
                // Pixel-perfect collisions read the frame of the animation playing: Idle is 26
                // wide, Running's first frame 32.
                Assert.Equal(26, player.CollisionInfo.Width);
                d.KeyDown(GameDriver.Right);
                yield return 4;
                Assert.Equal(32, player.CollisionInfo.Width);
                foreach (int f in d.Hold(GameDriver.Right, 40)) yield return f;
                // Holding right for 40 steps must cover more than 100 pixels.
                Assert.True(player.Position.X > startX + 100, "did not run");
                Assert.True(player.FacingRight);
                yield return 30;
                d.KeyDown(GameDriver.Space);
                float top = groundY;
                // Tracks the smallest y over 20 steps while jump is held. y grows downward, so
                // that minimum is the top of the jump.
                for (int i = 0; i < 20; i++) { top = System.Math.Min(top, player.Position.Y); yield return 0; }
                d.KeyUp(GameDriver.Space);
                // Waits up to 120 steps for y to come within half a pixel of the ground.
                foreach (int f in d.Until(() => player.Position.Y >= groundY - 0.5f, 120, "landing")) yield return f;
                Assert.True(top < groundY - 50, "did not jump");
                yield return 10;
                // After landing, y matches the start to one decimal, so the player rests at the
                // same height again.
                Assert.Equal(groundY, player.Position.Y, 1);
            }
        }

        [Fact]
        public void FallingOffTheLevelKillsAndResetLevelRespawnsAtTheEntry()
        {
            GameDriver.PlayFrom("hard3", "hub", new string[0], d => Script(d));

            IEnumerable<int> Script(GameDriver d)
            {
                Player player = d.Level.Player;
                Vector2 entry = player.Position;
                // The test relies on this spot in hard3 having nothing to land on.
                player.Position = new Vector2(2400, 400);
                foreach (int f in d.Until(() => Dying(player), 300, "dying")) yield return f;
                foreach (int f in d.Until(() => !Dying(player), 200, "the respawn")) yield return f;
                yield return 10;
                Assert.Equal(entry.X, player.Position.X);
                // Respawn puts the player back at the entry x with health restored to 3.
                Assert.Equal(3, Health(player));
            }
        }

        [Fact]
        public void EnemyTouchHurtsAndKnocksBackAndHealthBelowZeroKills()
        {
            GameDriver.PlayFrom("tutorial", "GameStart", TutorialSeen, d => Script(d));

            IEnumerable<int> Script(GameDriver d)
            {
                Player player = d.Level.Player;
                Hound hound = d.Level.Actors.OfType<Hound>().Single();
                // Places the player 20 pixels left of the hound and 5 above it, so they touch.
                player.Position = hound.Position + new Vector2(-20, -5);
                foreach (int f in d.Until(() => Health(player) < 3, 60, "a bite")) yield return f;
                Assert.Equal(2, Health(player));
                // Knock-back pushes the player away from the hound, which is to the left here.
                Assert.True(player.Velocity.X < 0, "no knock-back");
                // Invulnerable for a second: no second bite at once.
                player.Position = hound.Position + new Vector2(-20, -5);
                yield return 5;
                Assert.Equal(2, Health(player));
                // Waits 70 more steps, then sets health to 0 so that the next bite takes it below
                // zero.
                yield return 70;
                GameDriver.Set(player, "health", 0f);
                player.Position = hound.Position + new Vector2(-20, -5);
                foreach (int f in d.Until(() => Dying(player), 100, "dying")) yield return f;
                foreach (int f in d.Until(() => !Dying(player), 200, "the respawn")) yield return f;
                Assert.Equal(3, Health(player));
            }
        }

        [Fact]
        public void DoubleJumpAndSlowFallNeedTheirPowerUps()
        {
            // The iterators cannot return values, so each one hands its result back through a
            // callback that writes these locals.
            float single = 0, withDouble = 0, fall = 0, slowFall = 0;
            GameDriver.PlayFrom("tutorial", "GameStart", TutorialSeen, d => Jumps(d, r => single = r));
            GameDriver.PlayFrom("tutorial", "GameStart", new[] { "_tutorial", "PowerUp1" }, d => Jumps(d, r => withDouble = r));
            GameDriver.PlayFrom("tutorial", "GameStart", TutorialSeen, d => Falls(d, r => fall = r));
            GameDriver.PlayFrom("tutorial", "GameStart", new[] { "_tutorial", "PowerUp0" }, d => Falls(d, r => slowFall = r));
            // A double jump must rise more than 40 pixels higher than a single jump. Without
            // PowerUp0, the fall speed is above 5. With it, the fall speed is held at 1.5.
            Assert.True(withDouble > single + 40, "double jump " + withDouble + " vs " + single);
            Assert.True(fall > 5, "fall speed " + fall);
            Assert.Equal(1.5f, slowFall, 2);

            // Jumps, then presses jump again in the air; the rise above the ground.
            IEnumerable<int> Jumps(GameDriver d, System.Action<float> result)
            {
                Player player = d.Level.Player;
                float groundY = player.Position.Y, top = groundY;
                d.KeyDown(GameDriver.Space);
                // Holds jump for 12 steps, releases for 2, then presses again in the air. Without
                // PowerUp1, the second press should add no height.
                for (int i = 0; i < 12; i++) { yield return 0; }
                d.KeyUp(GameDriver.Space);
                yield return 2;
                d.KeyDown(GameDriver.Space);
                for (int i = 0; i < 60; i++) { top = System.Math.Min(top, player.Position.Y); yield return 0; }
                d.KeyUp(GameDriver.Space);
                result(groundY - top);
            }

            // Falls from high up holding X (the slow fall button); the speed after a while.
            IEnumerable<int> Falls(GameDriver d, System.Action<float> result)
            {
                Player player = d.Level.Player;
                d.KeyDown(GameDriver.C);
                yield return 2;
                // The key is already held when the player is moved high up, so it is down from the
                // start of the drop. Vertical velocity is read 20 steps later.
                player.Position = new Vector2(300, 100);
                yield return 20;
                result(player.Velocity.Y);
                d.KeyUp(GameDriver.C);
            }
        }
    }
}
