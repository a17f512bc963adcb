/*
 * Keeps six player settings in memory and persists them as six text lines in beingsettings.txt
 * inside the game's storage container. The constructor starts a worker thread and then calls Load
 * on the caller's thread. Save only raises a flag and signals an auto-reset event, and the worker
 * does the write, so Save itself does not wait on storage. Exit signals the same event with the
 * exit flag set and joins the worker. Any storage failure, reading or writing, clears the shared
 * BeingGlobals.storageDevice.
 */
using System;
using System.Linq;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using System.Threading;

namespace Being
{
    public class GameOptions
    {
        #region Properties
        private bool soundEnabled = true;

        public bool SoundEnabled
        {
            get { return soundEnabled; }
            set { soundEnabled = value; }
        }

        /// <summary>
        /// Volume on the 0 to 10 scale the options menu cycles through; that menu divides it by 5
        /// for its audio category, so the default 7 gives 1.4.
        /// </summary>
        private int soundVolume = 7;

        public int SoundVolume
        {
            get { return soundVolume; }
            set { soundVolume = value; }
        }

        private bool musicEnabled = true;

        public bool MusicEnabled
        {
            get { return musicEnabled; }
            set { musicEnabled = value; }
        }

        private int musicVolume = 7;

        public int MusicVolume
        {
            get { return musicVolume; }
            set { musicVolume = value; }
        }

        /// <summary>
        /// Defaults to false, which is also what Load assigns when no settings file exists.
        /// </summary>
        private bool boundariesEnabled;

        public bool BoundariesEnabled
        {
            get { return boundariesEnabled; }
            set { boundariesEnabled = value; }
        }

        private int brightness = 9;

        public int Brightness
        {
            get { return brightness; }
            set { brightness = value; }
        }
        #endregion

        /// <summary>
        /// Set only by Exit; the worker tests it before the save flag, so an exit and a pending
        /// save signalled together end the loop without writing.
        /// </summary>
        private bool exit;

        /// <summary>
        /// Raised by Save and cleared by the worker just before it writes.
        /// </summary>
        private bool save;

        private Thread saveThread;
        /// <summary>
        /// Auto-reset, so several Set calls made before the worker waits wake it only once, and a
        /// single write then covers all of them.
        /// </summary>
        EventWaitHandle waitHandle = new AutoResetEvent(false);
        /// <summary>
        /// Creates a GameOptions object.
        /// </summary>
        public GameOptions()
        {
            // Started before Load, so a Save made right after construction already has a worker to
            // wake.
            saveThread = new Thread(new ThreadStart(this.ThreadFunction));
            saveThread.Start();
            Load();
        }
        /// <summary>
        /// Blocks the caller until the worker leaves its loop, including any write already under
        /// way; the worker only ends through this call.
        /// </summary>
        public void Exit()
        {
            exit = true;
            waitHandle.Set();
            saveThread.Join();
        }
        /// <summary>
        /// Loads the game options.
        /// </summary>
        public void Load()
        {
            try
            {
                // With no connected device the fields keep the defaults they are declared with.
                if (!BeingGlobals.storageDevice.IsConnected)
                {
                    return;
                }
                // The container and the reader are disposed when their blocks end, also when a
                // parse throws.
                using (StorageContainer container =
                BeingGlobals.storageDevice.OpenContainer("Being"))
                {
                    // Get the path of the save game.
                    string filename =
                        Path.Combine(container.Path, "beingsettings.txt");

                    // Check to see whether the save exists.
                    if (!File.Exists(filename))
                    {
                        // UH OH. Make some defaults.
                        soundEnabled = true;
                        soundVolume = 7;
                        musicEnabled = true;
                        musicVolume = 7;
                        boundariesEnabled = false;
                        brightness = 9;
                    }
                    else
                    {
                        // Open the file.
                        using (StreamReader reader = new StreamReader(filename))
                        {
                            // One value per line, in the same order SaveData writes them; a
                            // missing or malformed line throws into the catch, and fields read
                            // before it keep their new values.
                            soundEnabled = Boolean.Parse(reader.ReadLine());
                            soundVolume = Int32.Parse(reader.ReadLine());
                            musicEnabled = Boolean.Parse(reader.ReadLine());
                            musicVolume = Int32.Parse(reader.ReadLine());
                            boundariesEnabled = Boolean.Parse(reader.ReadLine());
                            brightness = Int32.Parse(reader.ReadLine());

                            reader.Close();
                        }
                    }
                }
            }
            catch
            {
                // Clearing the shared device reference, also used by SaveGameData, marks storage
                // as gone after any open or read failure.
                BeingGlobals.storageDevice = null;
            }
        }
        /// <summary>
        /// Threading code, stop reading when exiting is set.
        /// </summary>
        private void ThreadFunction()
        {
            // Pins the worker to the hardware thread given in the array.
            Thread.CurrentThread.SetProcessorAffinity(new int[] { 4 });
            // Each wake performs at most one write, and only the exit flag ends the loop.
            while (true)
            {
                // Sleeps until Save or Exit signals the event.
                waitHandle.WaitOne();
                if (exit)
                {
                    break;
                }
                else if (save)
                {
                    // Clearing before writing means a Save that arrives during the write raises
                    // the flag again, so the next wake writes the newer values.
                    save = false;
                    SaveData();
                }
            }
        }
        /// <summary>
        /// Saves the game options to the device.
        /// </summary>
        public void Save()
        {
            // The flag is set before the signal so the woken worker sees it; this returns before
            // anything is written.
            save = true;
            waitHandle.Set();
        }

        /// <summary>
        /// Runs only on the worker thread and reads the option fields without a lock, writing
        /// whatever values they hold at that moment.
        /// </summary>
        private void SaveData()
        {
            try
            {
                if (!BeingGlobals.storageDevice.IsConnected)
                {
                    return;
                }
                using (StorageContainer container =
                BeingGlobals.storageDevice.OpenContainer("Being"))
                {
                    // Get the path of the save game.
                    string filename =
                        Path.Combine(container.Path, "beingsettings.txt");

                    // Replaces the whole file with six lines: sound on, sound volume, music on,
                    // music volume, boundaries on, brightness, matching Load's read order.
                    using (StreamWriter writer = new StreamWriter(filename))
                    {
                        // Write the data to the stream.
                        writer.WriteLine(soundEnabled.ToString());
                        writer.WriteLine(soundVolume.ToString());
                        writer.WriteLine(musicEnabled.ToString());
                        writer.WriteLine(musicVolume.ToString());
                        writer.WriteLine(boundariesEnabled.ToString());
                        writer.WriteLine(brightness.ToString());

                        writer.Close();
                    }
                }
            }
            catch
            {
                // A failed open or write clears the shared device the same way Load does.
                BeingGlobals.storageDevice = null;
            }
        }
    }
}
