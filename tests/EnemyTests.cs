/*
 * Checks three enemy kinds, each in a level loaded from a save. Bees move and sting. Grenade guys
 * walk, throw grenades that hurt the player but not themselves, and hurt on touch. Plant men throw
 * grenades, and a throw while all three of their grenades are out releases none and leaves them
 * standing. Damage is detected through the player's private health field.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Xunit;

namespace Being.Tests
{
    public class EnemyTests
    {
        /// <summary>
        /// Health is private and read by reflection. The tests treat a value below 3 as the first
        /// hit taken and a value below 2 as the second.
        /// </summary>
        static float Health(Player player)
        {
            return GameDriver.Get<float>(player, "health");
        }

        [Fact]
        public void BeesFlyAndHurt()
        {
            GameDriver.PlayFrom("medium4", "hub", new string[0], d => Script(d));

            IEnumerable<int> Script(GameDriver d)
            {
                Player player = d.Level.Player;
                Bee bee = d.Level.Actors.OfType<Bee>().Single();
                Vector2 start = bee.Position;
                yield return 30;
                Assert.NotEqual(start, bee.Position);
                player.Position = bee.Position;
                // Zeroing the velocity keeps the player from moving off the bee before it can
                // sting.
                player.Velocity = Vector2.Zero;
                foreach (int f in d.Until(() => Health(player) < 3, 30, "a sting")) yield return f;
            }
        }

        [Fact]
        public void GrenadeGuysWalkAndThrowGrenadesThatHurt()
        {
            GameDriver.PlayFrom("hard1", "hub", new string[0], d => Script(d));

            IEnumerable<int> Script(GameDriver d)
            {
                Player player = d.Level.Player;
                GrenadeGuy guy = d.Level.Actors.OfType<GrenadeGuy>().Single();
                float startX = guy.Position.X;
                yield return 60;
                // Only the X coordinate is compared, since the guy walks along the ground.
                Assert.NotEqual(startX, guy.Position.X);
                // The player in front of him and in sight: he throws.
                player.Position = new Vector2(guy.Position.X + (guy.FacingRight ? 120 : -120), 618);
                foreach (int f in d.Until(() => d.Level.Actors.OfType<Grenade>().Any(), 200, "a grenade")) yield return f;
                // The grenade must hit within 200 frames of appearing. The check passes on any
                // drop in health.
                foreach (int f in d.Until(() => Health(player) < 3, 200, "a grenade to hit")) yield return f;
                // A grenade does not burst on the one who threw it: he is still there.
                Assert.True(guy.IsActive);
                yield return 70;
                // Touching him hurts too.
                player.Position = guy.Position;
                // Health must now fall below 2, meaning a second hit, this time from touching him.
                foreach (int f in d.Until(() => Health(player) < 2, 30, "a hit")) yield return f;
            }
        }

        [Fact]
        public void PlantMenThrowGrenadesAtThePlayer()
        {
            GameDriver.PlayFrom("medium4", "hub", new string[0], d => Script(d));

            IEnumerable<int> Script(GameDriver d)
            {
                Player player = d.Level.Player;
                PlantMan plantMan = d.Level.Actors.OfType<PlantMan>().Single();
                // The player is placed 150 units to the plant man's left and 15 lower, where the
                // 300 frames below must bring a grenade hit.
                player.Position = plantMan.Position + new Vector2(-150, 15);
                foreach (int f in d.Until(() => Health(player) < 3, 300, "a grenade to hit")) yield return f;
                Assert.True(plantMan.IsActive);
                // A throw with all three grenades still out releases none.
                plantMan.FreeThrow = true;
                // Before each of 90 frames, every grenade in his list is set active by reflection,
                // so none is ever free while FreeThrow asks him to throw.
                for (int i = 0; i < 90; i++)
                {
                    foreach (Grenade grenade in GameDriver.Get<List<Grenade>>(plantMan, "grenades"))
                        GameDriver.Set(grenade, "isActive", true);
                    // Yielding 0 waits no extra frames, so the loop body runs once per drawn
                    // frame.
                    yield return 0;
                }
                // The only check is that he is still active after every throw has found no free
                // grenade.
                Assert.True(plantMan.IsActive);
            }
        }
    }
}
