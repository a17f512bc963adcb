/*
 * Runs the real game through GameDriver to check two things: that the start screen plays its tune
 * at the settings' starting volume, and that every cue the game names can be played from the sound
 * bank.
 */
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework.Audio;
using Xunit;

namespace Being.Tests
{
    public class AudioTests
    {
        /// <summary>
        /// The volume a category plays at (MonoGame keeps it internal).
        /// </summary>
        public static float Volume(string category)
        {
            AudioCategory audioCategory = BeingGlobals.audioEngine.GetCategory(category);
            // The category keeps its volume in element 0 of a private array. GetField returns null
            // if MonoGame renames that field, and this line then throws.
            return ((float[])typeof(AudioCategory).GetField("_volume", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(audioCategory))[0];
        }

        [Fact]
        public void StartScreenPlaysItsMusicAndEveryCueTheGameNamesExists()
        {
            GameDriver.Play(d => Script(d));

            // This is a local iterator. Each number it yields is how many frames the driver lets
            // pass before it resumes the script.
            IEnumerable<int> Script(GameDriver d)
            {
                // Five frames give the start screen time to begin its tune before the checks run.
                yield return 5;
                Assert.Equal("bumblebee1", BeingGlobals.backgroundMusic.Name);
                Assert.True(BeingGlobals.backgroundMusic.IsPlaying);
                // Settings start at 7 of 10.
                Assert.Equal(7 / 5.0f, Volume("Music"));
                foreach (string cue in new[] { "netherworld_shanty", "sovereign", "funky_paradise", "radio_martini",
                    "tall_ships", "igor", "dead_circus", "exotic_battle", "monster_promenade",
                    "ouch", "shimmer", "pop", "awman", "door", "footsteps", "key", "lock" })
                {
                    // These calls carry no assertion. The test passes only if every PlayCue call
                    // returns without throwing.
                    BeingGlobals.soundBank.PlayCue(cue);
                }
            }
        }
    }
}
