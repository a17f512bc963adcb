/*
 * Checks the scripted parts of levels: the tutorial cutscene, the hub's stars and final door, a
 * friend's star, the plant men in hard4, and final1. A level's private script field and that
 * object's private state field are read by name, and the state is compared as a string such as
 * Discussion, ItsOn or None, so these names are pinned by the tests. Some tests build a second
 * GameLevel from the shared content manager and save data. This shows how a level is set up from
 * the save without playing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Xunit;

namespace Being.Tests
{
    public class ScriptTests
    {
        static object Script(GameLevel level)
        {
            return GameDriver.Get<object>(level, "script");
        }

        [Fact]
        public void TheTutorialCutsceneHoldsPlayRunsToItsEndAndOnlyOncePerSave()
        {
            GameDriver.Play(d => Script(d));

            IEnumerable<int> Script(GameDriver d)
            {
                foreach (int f in d.StartGame(0)) yield return f;
                Player player = d.Level.Player;
                float x = player.Position.X;
                // Holding right at the start leaves x unchanged, because the cutscene holds play.
                foreach (int f in d.Hold(GameDriver.Right, 20)) yield return f;
                Assert.Equal(x, player.Position.X);
                // Zargon walks on and talks; each A shows the next line.
                object tutorial = ScriptTests.Script(d.Level);
                foreach (int f in d.Until(() => GameDriver.Get<object>(tutorial, "state").ToString() == "Discussion", 600, "the talk")) yield return f;
                // Four presses of Space get through the talk.
                for (int i = 0; i < 4; i++)
                    foreach (int f in d.Press(GameDriver.Space)) yield return f;
                // The end of the cutscene is detected by the _tutorial flag being set in the save.
                foreach (int f in d.Until(() => BeingGlobals.saveGameData["_tutorial"], 600, "the cutscene to end")) yield return f;
                yield return 5;
                foreach (int f in d.Hold(GameDriver.Right, 20)) yield return f;
                Assert.True(player.Position.X > x + 30, "play did not resume");

                // Back in the tutorial with the same save: no cutscene.
                GameLevel again = new GameLevel("tutorial", BeingGlobals.ContentManager, BeingGlobals.saveGameData, PlayerIndex.One, "hub", false);
                Assert.Equal("None", GameDriver.Get<object>(ScriptTests.Script(again), "state").ToString());
            }
        }

        [Fact]
        public void HubLightsAStarPerFreedFriendAndOpensFinal1OnlyForAllThree()
        {
            // Friends 1 and 3 are freed here. The stars sorted by x read true, false, true, so the
            // nth star from the left stands for friend n, and final1's door stays locked.
            GameDriver.PlayFrom("hub", "easy4", new[] { "_tutorial", "_friend1", "_friend3" }, d => Some(d));
            GameDriver.PlayFrom("hub", "hard4", new[] { "_tutorial", "_friend1", "_friend2", "_friend3" }, d => All(d));

            IEnumerable<int> Some(GameDriver d)
            {
                Assert.Equal(new[] { true, false, true }, d.Level.Actors.OfType<Star>().OrderBy(s => s.Position.X).Select(s => s.Lit));
                Assert.True(d.Level.Actors.OfType<Door>().Single(door => door.ExitPoint == "final1").Locked);
                yield return 1;
            }

            IEnumerable<int> All(GameDriver d)
            {
                Door final1 = d.Level.Actors.OfType<Door>().Single(door => door.ExitPoint == "final1");
                Assert.False(final1.Locked);
                // Stands the player 39 pixels below the door's position, in front of it, and X
                // goes through the door.
                d.Level.Player.Position = final1.Position + new Vector2(0, 39);
                yield return 5;
                foreach (int f in d.Press(GameDriver.X)) yield return f;
                GameLevel hub = d.Level;
                // Going through the door replaces d.Level with a new GameLevel object.
                foreach (int f in d.Until(() => d.Level != hub, 200, "final1")) yield return f;
                Assert.Equal("final1", BeingGlobals.saveGameData.Level);
            }
        }

        [Fact]
        public void AFriendsStarFreesTheFriendAndReturnsToTheHubWithItsStarLit()
        {
            GameDriver.PlayFrom("easy4", "hub", new[] { "_tutorial" }, d => Script(d));

            IEnumerable<int> Script(GameDriver d)
            {
                GameLevel easy4 = d.Level;
                Star star = easy4.Actors.OfType<Star>().Single();
                Assert.Single(easy4.Actors.OfType<Friend>());
                easy4.Player.Position = star.Position;
                yield return 3;
                // Touching the star sets _friend1 and StarExit within 3 steps.
                Assert.True(BeingGlobals.saveGameData["_friend1"]);
                Assert.True(easy4.StarExit);
                // Half-way out, the level shows through a white veil.
                GameplayScreen gameplay = d.Screen<GameplayScreen>();
                TransitionManager fade = GameDriver.Get<TransitionManager>(gameplay, "transitionManager");
                // Waits until the fade is past a quarter, then draws one frame and reads back the
                // 1280 by 720 back buffer.
                foreach (int f in d.Until(() => fade.TransitionPosition > .25f, 100, "half-way to white")) yield return f;
                gameplay.Draw(new GameTime());
                Color[] screen = new Color[1280 * 720];
                gameplay.ScreenManager.GraphicsDevice.GetBackBufferData(screen);
                // The darkest channel on screen: 255 if all is white, under 100 if the level is
                // drawn unchanged.
                Assert.InRange(screen.Min(p => Math.Min(p.R, Math.Min(p.G, p.B))), 100, 250);
                foreach (int f in d.Until(() => d.Level != easy4, 200, "the hub")) yield return f;
                Assert.Equal("hub", BeingGlobals.saveGameData.Level);
                Assert.Equal("easy4", BeingGlobals.saveGameData.EntryPoint);
                // The leftmost star, friend 1's, is lit on return.
                Assert.True(d.Level.Actors.OfType<Star>().OrderBy(s => s.Position.X).First().Lit);

                // The friend is free: easy4 no longer holds it or its star.
                GameLevel again = new GameLevel("easy4", BeingGlobals.ContentManager, BeingGlobals.saveGameData, PlayerIndex.One, "hub", false);
                Assert.Empty(again.Actors.OfType<Friend>());
                Assert.Empty(again.Actors.OfType<Star>());
            }
        }

        [Fact]
        public void Hard4sPlantMenThrowWhereverThePlayerIs()
        {
            GameDriver.PlayFrom("hard4", "hub", new[] { "_tutorial" }, d => Script(d));

            IEnumerable<int> Script(GameDriver d)
            {
                PlantMan plantMan = d.Level.Actors.OfType<PlantMan>().Single();
                // FreeThrow is set on hard4's plant man.
                Assert.True(plantMan.FreeThrow);
                // The player is far off at the start, and grenades fly all the same.
                foreach (int f in d.Until(() => d.Level.Actors.OfType<Grenade>().Any(), 200, "a grenade")) yield return f;
            }
        }

        [Fact]
        public void Final1ZargonTalksTheSwitchRaisesTheLiftAndDeathReturnsToTheHub()
        {
            GameDriver.PlayFrom("final1", "hub", new[] { "_tutorial" }, d => Script(d));

            IEnumerable<int> Script(GameDriver d)
            {
                GameLevel final1 = d.Level;
                DinoGuy zargon = final1.Actors.OfType<DinoGuy>().Single();
                object script = ScriptTests.Script(final1);
                foreach (int f in d.Until(() => GameDriver.Get<object>(script, "state").ToString() == "Discussion", 300, "Zargon")) yield return f;
                // Zargon has stopped at x 1024 by the time the talk starts.
                Assert.Equal(1024, zargon.Position.X);
                // Three presses of Space end the talk, and the script moves on to ItsOn.
                for (int i = 0; i < 3; i++)
                    foreach (int f in d.Press(GameDriver.Space)) yield return f;
                yield return 3;
                Assert.Equal("ItsOn", GameDriver.Get<object>(script, "state").ToString());

                Switch lever = final1.Actors.OfType<Switch>().Single();
                MovingPlatform lift = final1.Actors.OfType<MovingPlatform>().Single();
                // The switch has fallen onto its floor.
                Assert.Equal(1737, lever.Position.Y, 0);
                Vector2 bottom = lift.Position;
                // Standing on the switch and pressing X starts the lift. Sixty steps later it must
                // be more than 40 pixels higher, having moved straight up.
                final1.Player.Position = lever.Position;
                yield return 5;
                foreach (int f in d.Press(GameDriver.X)) yield return f;
                yield return 60;
                Assert.True(lift.Position.Y < bottom.Y - 40, "the lift did not rise");
                Assert.Equal(bottom.X, lift.Position.X);

                // Dying here sends the player back to the hub.
                final1.Player.Position = new Vector2(200, 3000);
                foreach (int f in d.Until(() => d.Level != final1, 400, "the hub")) yield return f;
                Assert.Equal("hub", BeingGlobals.saveGameData.Level);
                Assert.Equal("final1", BeingGlobals.saveGameData.EntryPoint);
            }
        }
    }
}
