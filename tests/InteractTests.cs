/*
 * Checks the player's interactions with doors, signs, friends and switches. Doors move the player
 * between levels through the fade, swap the tune and save the new level with its entry point.
 * Locked doors and trial mode keep a door shut and show a message instead. A help sign shows its
 * text only while the player is near, and a friend's talk opens and closes. A switch starts and
 * stops a moving platform that carries its rider. The Use helper places the player at an actor and
 * presses the interact button.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

namespace Being.Tests
{
    public class InteractTests
    {
        static Door DoorTo(GameLevel level, string exit)
        {
            // Single throws if no door, or more than one door, leads to the given exit.
            return level.Actors.OfType<Door>().Single(door => door.ExitPoint == exit);
        }

        /// <summary>
        /// Stands the player at the actor and presses B.
        /// </summary>
        static IEnumerable<int> Use(GameDriver d, Actor actor, float yOffset)
        {
            // yOffset moves the player below (positive) or above (negative) the actor's origin.
            // The tests use 26 for doors, 39 for final1, -2 for the friend and 0 for the switch.
            d.Level.Player.Position = new Vector2(actor.Position.X, actor.Position.Y + yOffset);
            yield return 5;
            // Five frames let the level notice the overlap. The assertion fails here, rather than
            // later, if that spot offers nothing.
            Assert.True(d.Level.Player.InteractionAvailable, "no interaction offered");
            foreach (int f in d.Press(GameDriver.X)) yield return f;
        }

        [Fact]
        public void DoorsLeadToTheirLevelThroughTheFadeAndSaveOnEntering()
        {
            GameDriver.PlayFrom("tutorial", "GameStart", new[] { "_tutorial" }, d => Script(d));

            IEnumerable<int> Script(GameDriver d)
            {
                GameLevel tutorial = d.Level;
                // The placeholder tunes last a second: the level's tune starts again, as a whole
                // one would still be playing, and the next level's tune replaces it.
                Cue tutorialTune = BeingGlobals.backgroundMusic;
                tutorialTune.Play();
                foreach (int f in Use(d, DoorTo(tutorial, "hub"), 26)) yield return f;
                // The exit is already flagged once the press is done. The new level only arrives
                // after the fade, which the wait below allows up to 200 frames.
                Assert.True(tutorial.LevelExited);
                Assert.Equal("radio_martini", BeingGlobals.backgroundMusic.Name);
                // The next level's tune, radio_martini, has replaced the restarted tutorial tune,
                // which has stopped.
                Assert.False(tutorialTune.IsPlaying);
                foreach (int f in d.Until(() => d.Level != tutorial, 200, "the hub")) yield return f;
                Assert.Equal("hub", BeingGlobals.saveGameData.Level);
                // The save records the level entered and, as its entry point, the level just left.
                Assert.Equal("tutorial", BeingGlobals.saveGameData.EntryPoint);
                // Arrived at the hub's door back to the tutorial.
                Assert.Equal(DoorTo(d.Level, "tutorial").Position.X, d.Level.Player.Position.X);
                yield return 20;

                GameLevel hub = d.Level;
                foreach (int f in Use(d, DoorTo(hub, "easy4"), 26)) yield return f;
                foreach (int f in d.Until(() => d.Level != hub, 200, "easy4")) yield return f;
                Assert.Equal("easy4", BeingGlobals.saveGameData.Level);
                yield return 20;
                GameLevel easy4 = d.Level;
                foreach (int f in Use(d, DoorTo(easy4, "hub"), 26)) yield return f;
                foreach (int f in d.Until(() => d.Level != easy4, 200, "the hub")) yield return f;
                // Coming back from easy4 places the player at the hub door that leads to easy4.
                Assert.Equal(DoorTo(d.Level, "easy4").Position.X, d.Level.Player.Position.X);
            }
        }

        [Fact]
        public void ALockedDoorSaysSoAndTheTrialKeepsHard1Shut()
        {
            GameDriver.PlayFrom("hub", "tutorial", new string[0], d => Script(d));

            IEnumerable<int> Script(GameDriver d)
            {
                Door final1 = DoorTo(d.Level, "final1");
                Assert.True(final1.Locked);
                foreach (int f in Use(d, final1, 39)) yield return f;
                Assert.False(d.Level.LevelExited);
                // The door's message is the first line of the private data list of the dialogue
                // now open.
                Assert.Equal("This door seems to be locked.", GameDriver.Get<List<DialogueData>>(d.Level.ActiveDialogue, "data")[0].text);
                foreach (int f in d.Press(GameDriver.Space)) yield return f;
                // One tap of A closes a one-line message.
                Assert.Null(d.Level.ActiveDialogue);

                // The tests run the game in trial mode, so the hard1 door refuses to open.
                Assert.True(Guide.IsTrialMode);
                foreach (int f in Use(d, DoorTo(d.Level, "hard1"), 26)) yield return f;
                Assert.False(d.Level.LevelExited);
                Assert.StartsWith("Sorry, this door cannot be opened in trial mode.",
                    GameDriver.Get<List<DialogueData>>(d.Level.ActiveDialogue, "data")[0].text);
                foreach (int f in d.Press(GameDriver.Space)) yield return f;

                // Bought: the door opens.
                Guide.SimulateTrialMode = false;
                try
                {
                    foreach (int f in Use(d, DoorTo(d.Level, "hard1"), 26)) yield return f;
                    Assert.True(d.Level.LevelExited);
                    // Once the game is bought, the press exits toward hard1 rather than showing
                    // the message.
                    Assert.Equal("hard1", d.Level.NextLevelName);
                }
                finally
                {
                    Guide.SimulateTrialMode = true;
                }
            }
        }

        [Fact]
        public void HelpSignsShowTheirTextAndFriendsTalk()
        {
            GameDriver.PlayFrom("tutorial", "GameStart", new[] { "_tutorial" }, d => Script(d));
            // Two games run one after the other in one test, each from its own save.
            GameDriver.PlayFrom("easy4", "hub", new string[0], d => Friend(d));

            IEnumerable<int> Script(GameDriver d)
            {
                Help help = d.Level.Actors.OfType<Help>().Single();
                // The sign's display count is 0 while the player is away from it.
                Assert.Equal(0, GameDriver.Get<int>(help, "displayUpdateCount"));
                d.Level.Player.Position = help.Position;
                yield return 3;
                Assert.True(GameDriver.Get<int>(help, "displayUpdateCount") > 0);
                Assert.Contains("A to jump", GameDriver.Get<string>(help, "text"));
                d.Level.Player.Position = help.Position + new Vector2(300, 0);
                yield return 20;
                // Twenty frames after the player moves 300 units to the right, the count is back
                // to 0 and the text is hidden.
                Assert.Equal(0, GameDriver.Get<int>(help, "displayUpdateCount"));
            }

            IEnumerable<int> Friend(GameDriver d)
            {
                Friend friend = d.Level.Actors.OfType<Friend>().Single();
                foreach (int f in Use(d, friend, -2)) yield return f;
                // Using the friend opens that friend's own dialogue as the level's active one.
                Assert.Same(friend.Dialogue, d.Level.ActiveDialogue);
                foreach (int f in d.Press(GameDriver.Space)) yield return f;
                Assert.Null(d.Level.ActiveDialogue);
            }
        }

        [Fact]
        public void SwitchesDriveTheMovingPlatforms()
        {
            GameDriver.PlayFrom("hard3", "hub", new string[0], d => Script(d));

            IEnumerable<int> Script(GameDriver d)
            {
                // The switch and platform on the left.
                Switch lever = d.Level.Actors.OfType<Switch>().OrderBy(a => a.Position.X).First();
                MovingPlatform platform = d.Level.Actors.OfType<MovingPlatform>().OrderBy(a => a.Position.X).First();
                Vector2 start = platform.Position;
                yield return 30;
                // The platform does not move during the 30 frames before the switch is used.
                Assert.Equal(start, platform.Position);
                foreach (int f in Use(d, lever, 0)) yield return f;
                yield return 150;
                // After 150 frames the platform has moved more than 250 units to the right.
                Assert.True(platform.Position.X > start.X + 250, "the platform did not move");
                // Ridden, once out from under the ground: the platform carries the player.
                d.Level.Player.Position = platform.Position - new Vector2(0, 40);
                // Twenty frames let the player land on the platform before the starting X is
                // taken.
                yield return 20;
                float x = d.Level.Player.Position.X;
                yield return 30;
                // Carried for 30 frames, the player has moved more than 40 units to the right.
                Assert.True(d.Level.Player.Position.X > x + 40, "the player was not carried");
                // Back to the left: it stops.
                d.Level.Player.Position = lever.Position;
                yield return 5;
                // X is pressed directly rather than through Use, so no check is made that an
                // interaction is offered.
                foreach (int f in d.Press(GameDriver.X)) yield return f;
                Vector2 stopped = platform.Position;
                yield return 20;
                // The platform is in the same place 20 frames after the press, so it has stopped.
                Assert.Equal(stopped, platform.Position);
            }
        }
    }
}
