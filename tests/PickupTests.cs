/*
 * Starts easy4 from its hub entry with no flags and moves the player onto pickups by setting
 * Position directly. Each pickup is checked in two places, the actor's IsActive and the save. Key
 * counts are private fields on the player, so they are read and written by name through
 * GameDriver.Get and Set.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Xunit;

namespace Being.Tests
{
    public class PickupTests
    {
        [Fact]
        public void CoinsAndPowerUpsArePickedUpAndTheSaveKeepsThem()
        {
            GameDriver.PlayFrom("easy4", "hub", new string[0], d => Script(d));

            IEnumerable<int> Script(GameDriver d)
            {
                Player player = d.Level.Player;
                Coin coin = d.Level.Actors.OfType<Coin>().First(c => c.Number == 4);
                player.Position = coin.Position;
                yield return 5;
                Assert.False(coin.IsActive);
                Assert.True(BeingGlobals.saveGameData["Coin4"]);

                Powerup powerup = d.Level.Actors.OfType<Powerup>().Single();
                player.Position = powerup.Position;
                yield return 30;
                Assert.False(powerup.IsActive);
                Assert.True(BeingGlobals.saveGameData["PowerUp1"]);
                // A power-up is saved at once, the coin with it.
                string save = Path.Combine(System.Environment.GetEnvironmentVariable("XDG_DATA_HOME"), "Being", "0.save");
                Assert.Contains("PowerUp1", File.ReadAllLines(save));
                Assert.Contains("Coin4", File.ReadAllLines(save));

                // A reset does not bring picked things back.
                d.Level.ResetLevel();
                // The coin and power-up objects stay inactive after the reset.
                Assert.False(coin.IsActive);
                Assert.False(powerup.IsActive);
            }
        }

        [Fact]
        public void KeysOpenLocksOfTheirOwnColourOnly()
        {
            GameDriver.PlayFrom("easy4", "hub", new string[0], d => Script(d));

            IEnumerable<int> Script(GameDriver d)
            {
                Player player = d.Level.Player;
                Lock redLock = d.Level.Actors.OfType<Lock>().Single();
                // With no key the lock stands like a wall.
                player.Position = redLock.Position + new Vector2(-40, 10);
                foreach (int f in d.Hold(GameDriver.Right, 40)) yield return f;
                Assert.True(player.Position.X < redLock.Position.X - 20, "walked through the lock");
                Assert.True(redLock.IsActive);

                // A key of another colour does not open it.
                GameDriver.Set(player, "blueKeys", 1);
                foreach (int f in d.Hold(GameDriver.Right, 20)) yield return f;
                Assert.False(redLock.Unlocking);
                Assert.True(redLock.IsActive);

                Key redKey = d.Level.Actors.OfType<Key>().Single();
                player.Position = redKey.Position;
                yield return 5;
                Assert.False(redKey.IsActive);
                Assert.Equal(1, GameDriver.Get<int>(player, "redKeys"));

                player.Position = redLock.Position + new Vector2(-40, 10);
                foreach (int f in d.Hold(GameDriver.Right, 30)) yield return f;
                // Opening takes time, so the test waits up to 120 steps for the lock to go
                // inactive. The red key is used up.
                foreach (int f in d.Until(() => !redLock.IsActive, 120, "the lock to open")) yield return f;
                Assert.Equal(0, GameDriver.Get<int>(player, "redKeys"));
                foreach (int f in d.Hold(GameDriver.Right, 30)) yield return f;
                // Once the lock is open, walking right carries the player more than 20 past its x.
                Assert.True(player.Position.X > redLock.Position.X + 20, "the lock still blocks");

                // A reset closes it again.
                d.Level.ResetLevel();
                Assert.True(redLock.IsActive);
                Assert.False(redLock.Unlocking);
            }
        }
    }
}
