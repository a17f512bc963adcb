/*
 * Drives the game through its menus from a new data folder and checks what ends up on disk and in
 * the shared BeingGlobals state. Each test passes GameDriver.Play a local iterator script, and
 * GameDriver consumes the numbers it yields between steps. As a result, the asserts inside a
 * script run while the game is playing, and the asserts after Play read the files the run left
 * behind. Save slots are files named by slot number in a Being folder inside the data folder, and
 * the settings go to beingsettings.txt in that same folder. WriteSave seeds a slot before play
 * starts, so a test can begin from a used slot.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Xunit;

namespace Being.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Builds the folder the tests expect saves in, the data folder plus Being. Both the slot
        /// files and beingsettings.txt are read from there.
        /// </summary>
        static string SaveFolder(string dataFolder)
        {
            return Path.Combine(dataFolder, "Being");
        }

        /// <summary>
        /// Seeds a slot before play. It creates the folder if it is absent and writes each line as
        /// given. The tests treat the first line as the level, the second as the entry point and
        /// the rest as flags that are set. For example, slot 1 with hub, easy4 and Coin2 becomes
        /// 1.save.
        /// </summary>
        static void WriteSave(string dataFolder, int slot, params string[] lines)
        {
            Directory.CreateDirectory(SaveFolder(dataFolder));
            File.WriteAllLines(Path.Combine(SaveFolder(dataFolder), slot + ".save"), lines);
        }

        /// <summary>
        /// Slot 0 is empty here, so New game needs no confirmation and goes straight into the
        /// tutorial.
        /// </summary>
        [Fact]
        public void NewGameInAnEmptySlotStartsTheTutorialAndSavesIt()
        {
            string data = GameDriver.NewDataFolder();
            GameDriver.Play(d => Script(d), data);
            string[] saved = File.ReadAllLines(Path.Combine(SaveFolder(data), "0.save"));
            // The file is expected to start with the level, then the entry point, then the flags
            // in order. A flag last written as false must not appear, which is why Coin0 has to be
            // missing while Coin1 is present.
            Assert.Equal(new[] { "tutorial", "GameStart", "_tutorial" }, saved.Take(3));
            Assert.Contains("Coin1", saved);
            Assert.DoesNotContain("Coin0", saved);

            IEnumerable<int> Script(GameDriver d)
            {
                foreach (int f in d.StartGame(0)) yield return f;
                Assert.IsType<GameplayScreen>(d.Top);
                Assert.Equal("tutorial", BeingGlobals.saveGameData.Level);
                Assert.Equal("GameStart", BeingGlobals.saveGameData.EntryPoint);
                // The tutorial's GameStart entry is expected to place the player at 200, 618.
                Assert.Equal(new Vector2(200, 618), d.Level.Player.Position);
                // Flags now in memory reach the file at the next save.
                BeingGlobals.saveGameData["_tutorial"] = true;
                BeingGlobals.saveGameData.Save();
                yield return 10;
                // Flags set and cleared while the worker writes them out: the save goes on.
                Stopwatch time = Stopwatch.StartNew();
                // This loop runs for 300 ms of wall time rather than a fixed count, so the number
                // of saves differs from machine to machine. i % 10 cycles through Coin0 to Coin9,
                // and i % 3 != 0 makes every third write false. For example, i = 3 sets Coin3
                // false and i = 4 sets Coin4 true.
                for (int i = 0; time.ElapsedMilliseconds < 300; i++)
                {
                    BeingGlobals.saveGameData["Coin" + i % 10] = i % 3 != 0;
                    BeingGlobals.saveGameData.Save();
                }
                // These last values are what the file must end with, whatever order the earlier
                // writes finished in.
                BeingGlobals.saveGameData["Coin0"] = false;
                BeingGlobals.saveGameData["Coin1"] = true;
                BeingGlobals.saveGameData.Save();
                yield return 10;
                // A storage device must be set by the time a save has run.
                Assert.NotNull(BeingGlobals.storageDevice);
            }
        }

        [Fact]
        public void LoadGameResumesTheSavedLevelAndEntryWithItsFlagsAndSkipsEmptySlots()
        {
            string data = GameDriver.NewDataFolder();
            WriteSave(data, 1, "hub", "easy4", "Coin2");
            GameDriver.Play(d => Script(d), data);

            IEnumerable<int> Script(GameDriver d)
            {
                // The first Enter gets past the opening screen to the main menu, as in every menu
                // test here. Down then Enter picks the second main menu entry, which opens the
                // slot list for loading.
                foreach (int f in d.Press(GameDriver.Enter)) yield return f;
                yield return 30;
                foreach (int f in d.Press(GameDriver.Down)) yield return f;
                foreach (int f in d.Press(GameDriver.Enter)) yield return f;
                yield return 40;
                SaveSlotMenuScreen slots = d.Screen<SaveSlotMenuScreen>();
                // Only slot 1 has a file, so only one of the five entries is enabled.
                Assert.Equal(new[] { false, true, false, false, false }, slots.MenuEntries.Select(e => e.Enabled));
                // The selection skips the empty slot 0 to slot 1.
                foreach (int f in d.Press(GameDriver.Enter)) yield return f;
                yield return 90;
                Assert.IsType<GameplayScreen>(d.Top);
                Assert.Equal("hub", BeingGlobals.saveGameData.Level);
                // The hub's easy4 entry is expected at x 600. y is checked against a 4-pixel
                // window rather than a single value.
                Assert.Equal(600, d.Level.Player.Position.X);
                Assert.InRange(d.Level.Player.Position.Y, 1000, 1004);
                Assert.True(BeingGlobals.saveGameData["Coin2"]);
                // A collected coin is not made again.
                Assert.DoesNotContain(d.Level.Actors, a => a is Coin && ((Coin)a).Number == 2);
                // Coin 3 was not in the save, so it is still made, which shows the filter works
                // per coin number.
                Assert.Contains(d.Level.Actors, a => a is Coin && ((Coin)a).Number == 3);
            }
        }

        /// <summary>
        /// Slot 0 holds _friend1, so starting afresh must clear that flag.
        /// </summary>
        [Fact]
        public void NewGameOverAUsedSlotAsksFirstThenStartsAfresh()
        {
            string data = GameDriver.NewDataFolder();
            WriteSave(data, 0, "hub", "easy4", "Coin2", "_friend1");
            GameDriver.Play(d => Script(d), data);

            IEnumerable<int> Script(GameDriver d)
            {
                foreach (int f in d.Press(GameDriver.Enter)) yield return f;
                yield return 30;
                foreach (int f in d.Press(GameDriver.Enter)) yield return f;
                yield return 40;
                // Enter on the used slot asks first. A message box is up and the old file still
                // exists, so nothing has been overwritten before the answer.
                foreach (int f in d.Press(GameDriver.Enter)) yield return f;
                yield return 30;
                Assert.IsType<MessageBoxScreen>(d.Top);
                Assert.True(File.Exists(Path.Combine(SaveFolder(data), "0.save")));
                // Confirming starts the tutorial with a new save in which _friend1 reads false.
                foreach (int f in d.Press(GameDriver.Enter)) yield return f;
                yield return 90;
                Assert.IsType<GameplayScreen>(d.Top);
                Assert.Equal("tutorial", BeingGlobals.saveGameData.Level);
                Assert.False(BeingGlobals.saveGameData["_friend1"]);
            }
        }

        [Fact]
        public void SettingsAreAppliedSavedAndLoadedAtTheNextStart()
        {
            string data = GameDriver.NewDataFolder();
            GameDriver.Play(d => Change(d), data);
            // The file's contents after the change are pinned line by line.
            Assert.Equal(new[] { "True", "8", "False", "7", "False", "9" },
                File.ReadAllLines(Path.Combine(SaveFolder(data), "beingsettings.txt")));
            // A second run on the same data folder must read those values back at start-up.
            GameDriver.Play(d => Reload(d), data);
            // With no storage device the settings keep their defaults.
            StorageDevice device = BeingGlobals.storageDevice;
            // The device is cleared only around the new GameOptions and its Exit call, then put
            // back so later code sees it again. Defaults are 7 for both volumes and 9 for
            // brightness.
            BeingGlobals.storageDevice = null;
            GameOptions defaults = new GameOptions();
            defaults.Exit();
            BeingGlobals.storageDevice = device;
            Assert.Equal(new object[] { true, 7, true, 7, 9 },
                new object[] { defaults.SoundEnabled, defaults.SoundVolume, defaults.MusicEnabled, defaults.MusicVolume, defaults.Brightness });

            IEnumerable<int> Change(GameDriver d)
            {
                foreach (int f in d.Press(GameDriver.Enter)) yield return f;
                yield return 30;
                foreach (int f in d.Press(GameDriver.Down)) yield return f;
                foreach (int f in d.Press(GameDriver.Down)) yield return f;
                foreach (int f in d.Press(GameDriver.Enter)) yield return f;
                yield return 60;
                OptionsMenuScreen options = d.Screen<OptionsMenuScreen>();
                // Entry 0 is Back to main menu, so two presses of Down land on entry 2, sound
                // volume, and the next Down lands on entry 3, music.
                Assert.Equal("Back to main menu", ((TextMenuEntry)options.MenuEntries[0]).Text);
                // Sound volume 7 to 8, then music off.
                foreach (int f in d.Press(GameDriver.Down)) yield return f;
                foreach (int f in d.Press(GameDriver.Down)) yield return f;
                foreach (int f in d.Press(GameDriver.Enter)) yield return f;
                // Audio volume is the setting divided by 5, so 8 gives 1.6.
                Assert.Equal(8 / 5.0f, AudioTests.Volume("Sound"));
                foreach (int f in d.Press(GameDriver.Down)) yield return f;
                foreach (int f in d.Press(GameDriver.Enter)) yield return f;
                Assert.Equal(0.0f, AudioTests.Volume("Music"));
                Assert.Equal("Music: Disabled", ((TextMenuEntry)options.MenuEntries[3]).Text);
                // With music off, its volume entry at index 4 is disabled.
                Assert.False(options.MenuEntries[4].Enabled);
                yield return 30;
            }

            IEnumerable<int> Reload(GameDriver d)
            {
                // Reload only waits a few steps, then checks that start-up loaded the saved values
                // and passed them on to audio.
                yield return 5;
                Assert.Equal(8, BeingGlobals.gameOptions.SoundVolume);
                Assert.False(BeingGlobals.gameOptions.MusicEnabled);
                Assert.Equal(8 / 5.0f, AudioTests.Volume("Sound"));
                Assert.Equal(0.0f, AudioTests.Volume("Music"));
            }
        }

        /// <summary>
        /// Sound volume starts at 7, and four Enters step it to 8, 9, 10 and then wrap it to 0,
        /// which silences sound.
        /// </summary>
        [Fact]
        public void VolumesWrapFromTenToZero()
        {
            GameDriver.Play(d => Script(d));

            IEnumerable<int> Script(GameDriver d)
            {
                foreach (int f in d.Press(GameDriver.Enter)) yield return f;
                yield return 30;
                // Opens options by adding the screen directly rather than through the main menu.
                d.Manager.AddScreen(new OptionsMenuScreen());
                yield return 60;
                // Two presses of Down reach the sound volume entry.
                foreach (int f in d.Press(GameDriver.Down)) yield return f;
                foreach (int f in d.Press(GameDriver.Down)) yield return f;
                for (int i = 0; i < 4; i++)
                    foreach (int f in d.Press(GameDriver.Enter)) yield return f;
                Assert.Equal(0, BeingGlobals.gameOptions.SoundVolume);
                Assert.Equal(0.0f, AudioTests.Volume("Sound"));
            }
        }

        /// <summary>
        /// Pause menu entries run from resume at the top, through reset, settings and quit to main
        /// menu, down to exit.
        /// </summary>
        [Fact]
        public void PauseMenuResumesResetsTheLevelOpensSettingsAndQuitsToTheMainMenuAfterAsking()
        {
            GameDriver.Play(d => Script(d));

            IEnumerable<int> Script(GameDriver d)
            {
                foreach (int f in d.StartGame(0)) yield return f;
                foreach (int f in d.Press(GameDriver.Escape)) yield return f;
                yield return 60;
                Assert.IsType<PauseMenuScreen>(d.Top);
                // Resume
                foreach (int f in d.Press(GameDriver.Enter)) yield return f;
                yield return 40;
                Assert.IsType<GameplayScreen>(d.Top);
                // Reset current level: back at the level's entry.
                Vector2 entry = d.Level.Player.Position;
                // Moves the player 300 to the right so that a reset shows up as a change in x.
                d.Level.Player.Position = entry + new Vector2(300, 0);
                foreach (int f in d.Press(GameDriver.Escape)) yield return f;
                yield return 60;
                // One Down selects the second entry, which resets the level.
                foreach (int f in d.Press(GameDriver.Down)) yield return f;
                foreach (int f in d.Press(GameDriver.Enter)) yield return f;
                yield return 40;
                Assert.IsType<GameplayScreen>(d.Top);
                Assert.Equal(entry.X, d.Level.Player.Position.X);
                // Settings
                foreach (int f in d.Press(GameDriver.Escape)) yield return f;
                yield return 60;
                // Two presses of Down reach settings. Escape from options returns to the pause
                // menu, not to the game.
                for (int i = 0; i < 2; i++)
                    foreach (int f in d.Press(GameDriver.Down)) yield return f;
                foreach (int f in d.Press(GameDriver.Enter)) yield return f;
                yield return 60;
                Assert.IsType<OptionsMenuScreen>(d.Top);
                foreach (int f in d.Press(GameDriver.Escape)) yield return f;
                yield return 40;
                Assert.IsType<PauseMenuScreen>(d.Top);
                // Quit to the main menu, cancelled, then confirmed.
                foreach (int f in d.Press(GameDriver.Down)) yield return f;
                foreach (int f in d.Press(GameDriver.Enter)) yield return f;
                yield return 30;
                Assert.IsType<MessageBoxScreen>(d.Top);
                // Escape cancels the question. The next Enter asks again from the same entry, and
                // the Enter after that confirms.
                foreach (int f in d.Press(GameDriver.Escape)) yield return f;
                yield return 30;
                Assert.IsType<PauseMenuScreen>(d.Top);
                foreach (int f in d.Press(GameDriver.Enter)) yield return f;
                yield return 30;
                foreach (int f in d.Press(GameDriver.Enter)) yield return f;
                yield return 90;
                Assert.IsType<MainMenuScreen>(d.Top);
                // The gameplay screen must be gone from the stack, not just covered by the menu.
                Assert.Null(d.Screen<GameplayScreen>());
            }
        }

        /// <summary>
        /// Four presses of Down reach exit.
        /// </summary>
        [Fact]
        public void ExitFromThePauseMenuAsksThenEndsTheGame()
        {
            GameDriver driver = GameDriver.Play(d => Script(d));
            // ScriptDone is false because the game ended during the script's final 600-step wait,
            // so the script never reached its end.
            Assert.False(driver.ScriptDone);

            IEnumerable<int> Script(GameDriver d)
            {
                foreach (int f in d.StartGame(0)) yield return f;
                foreach (int f in d.Press(GameDriver.Escape)) yield return f;
                yield return 60;
                for (int i = 0; i < 4; i++)
                    foreach (int f in d.Press(GameDriver.Down)) yield return f;
                foreach (int f in d.Press(GameDriver.Enter)) yield return f;
                yield return 30;
                Assert.IsType<MessageBoxScreen>(d.Top);
                foreach (int f in d.Press(GameDriver.Enter)) yield return f;
                yield return 600;
            }
        }

        /// <summary>
        /// Up from the first main menu entry reaches exit, and confirming ends the run before the
        /// script's last wait finishes.
        /// </summary>
        [Fact]
        public void ExitFromTheMainMenuAsksFirst()
        {
            GameDriver driver = GameDriver.Play(d => Script(d));
            Assert.False(driver.ScriptDone);

            IEnumerable<int> Script(GameDriver d)
            {
                foreach (int f in d.Press(GameDriver.Enter)) yield return f;
                yield return 30;
                foreach (int f in d.Press(GameDriver.Up)) yield return f;
                foreach (int f in d.Press(GameDriver.Enter)) yield return f;
                yield return 30;
                Assert.IsType<MessageBoxScreen>(d.Top);
                foreach (int f in d.Press(GameDriver.Enter)) yield return f;
                yield return 600;
            }
        }
    }
}
