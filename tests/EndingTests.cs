/*
 * Plays the ending from a save at final1. Touching the star completes the game, both ending
 * screens run with their tune and coin tally, and the credits follow. A second test opens the
 * credits from the main menu. It measures how far they scroll in 10 frames with no trigger, with
 * each trigger held, and checks that a press leaves them.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Xunit;

namespace Being.Tests
{
    public class EndingTests
    {
        [Fact]
        public void Final1sStarEndsTheGameThroughBothEndingsIntoTheCredits()
        {
            // The three Coin flags in the save become the "3 out of 14" that the closing talk
            // reports further down.
            GameDriver.PlayFrom("final1", "hub", new[] { "_tutorial", "Coin0", "Coin5", "Coin13" }, d => Script(d));

            IEnumerable<int> Script(GameDriver d)
            {
                object script = GameDriver.Get<object>(d.Level, "script");
                foreach (int f in d.Until(() => GameDriver.Get<object>(script, "state").ToString() == "Discussion", 300, "Zargon")) yield return f;
                // Three taps of Space, which is pad button A, step through Zargon's talk before
                // the player reaches the star.
                for (int i = 0; i < 3; i++)
                    foreach (int f in d.Press(GameDriver.Space)) yield return f;
                Star star = d.Level.Actors.OfType<Star>().Single();
                // The player is set onto the star rather than walked there. Three frames are
                // enough for the level to register the touch.
                d.Level.Player.Position = star.Position;
                yield return 3;
                Assert.True(d.Level.Player.GameCompleted);
                foreach (int f in d.Until(() => d.Top is EndingScreen1, 30, "the star animation")) yield return f;
                yield return 10;
                Assert.Equal("sovereign", BeingGlobals.backgroundMusic.Name);
                // The ending animation is long, so the closing talk gets up to 1700 frames to
                // appear.
                foreach (int f in d.Until(() => d.Screen<EndingScreen2>() != null, 1700, "the closing talk")) yield return f;
                EndingScreen2 talk = d.Screen<EndingScreen2>();
                Dialogue dialogue = GameDriver.Get<Dialogue>(talk, "dialogue");
                // The coin tally is on the talk's third line. Its line breaks are turned into
                // spaces before the comparison.
                Assert.Equal("You collected 3 out of 14 coins.  Thank you for playing!",
                    GameDriver.Get<List<DialogueData>>(dialogue, "data")[2].text.Replace("\n", " "));
                // The talk gets 250 frames before it is tapped through to the credits.
                yield return 250;
                for (int i = 0; i < 3; i++)
                    foreach (int f in d.Press(GameDriver.Space)) yield return f;
                foreach (int f in d.Until(() => d.Screen<CreditsScreen>() != null, 60, "the credits")) yield return f;
            }
        }

        [Fact]
        public void CreditsScrollTheTriggersSpeedOrReverseThemAndAnyButtonLeaves()
        {
            GameDriver.Play(d => Script(d));

            IEnumerable<int> Script(GameDriver d)
            {
                foreach (int f in d.Press(GameDriver.Enter)) yield return f;
                yield return 30;
                // Three Downs move from the first menu entry to the one that opens the credits.
                for (int i = 0; i < 3; i++)
                    foreach (int f in d.Press(GameDriver.Down)) yield return f;
                // The placeholder tunes last a second: the menu tune starts again, as a whole one
                // would still be playing, and the credits stop it.
                Cue menuTune = BeingGlobals.backgroundMusic;
                menuTune.Play();
                foreach (int f in d.Press(GameDriver.Enter)) yield return f;
                CreditsScreen credits = d.Screen<CreditsScreen>();
                yield return 10;
                Assert.Equal("netherworld_shanty", BeingGlobals.backgroundMusic.Name);
                Assert.False(menuTune.IsPlaying);
                // The credits keep their scroll offset in the private position field, which is
                // read here by reflection.
                float start = GameDriver.Get<float>(credits, "position");
                yield return 10;
                float slow = GameDriver.Get<float>(credits, "position") - start;
                // With no trigger held, 10 frames move the credits by 9 to 12 units, about one
                // unit a frame.
                Assert.InRange(slow, 9, 12);
                // Key 2 drives the right trigger axis. The two frames let the axis change take
                // effect before the new start position is read.
                d.KeyDown(GameDriver.Trigger2);
                yield return 2;
                start = GameDriver.Get<float>(credits, "position");
                yield return 10;
                // With the right trigger held, the same 10 frames cover 90 to 120 units, about ten
                // times the plain speed.
                Assert.InRange(GameDriver.Get<float>(credits, "position") - start, 90, 120);
                d.KeyUp(GameDriver.Trigger2);
                d.KeyDown(GameDriver.Trigger1);
                yield return 2;
                start = GameDriver.Get<float>(credits, "position");
                yield return 10;
                // With the left trigger held, the scroll runs backwards at the fast speed, so the
                // difference is negative.
                Assert.InRange(GameDriver.Get<float>(credits, "position") - start, -120, -90);
                d.KeyUp(GameDriver.Trigger1);
                yield return 2;
                // Q is the left shoulder button. Leaving on it shows that a button other than B or
                // Back also closes the credits.
                foreach (int f in d.Press(GameDriver.Q)) yield return f;
                yield return 5;
                Assert.Null(d.Screen<CreditsScreen>());
                Assert.IsType<MainMenuScreen>(d.Top);
            }
        }
    }
}
