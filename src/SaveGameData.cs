/*
 * Holds one save slot: a level name, an entry point name and a set of string flags, stored as a
 * text file named after the slot number in the game's storage container. Load reads the file, or
 * falls back to a starting level when it is absent, and remembers the slot so later saves go to
 * the same file. Save only sets a flag and signals an auto-reset event; a worker thread started by
 * the constructor does the write, taking the same lock on the flag list that the indexer's setter
 * takes. Exit stops and joins that worker, and every storage failure clears the shared
 * BeingGlobals.storageDevice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using System.IO;
using System.Threading;

namespace Being
{
    /// <summary>
    /// SaveGameData class.
    /// </summary>
    public class SaveGameData
    {
        /// <summary>
        /// Slot whose file SaveData writes; set by Load, and 0 until then.
        /// </summary>
        private int slotNumber;

        private string level;

        private string entryPoint;

        /// <summary>
        /// Set flags, one per line in the file; the indexer keeps them unique and locks on this
        /// list.
        /// </summary>
        private List<string> data = new List<string>();

        private bool exit;

        /// <summary>
        /// Raised by Save and cleared by the worker just before writing.
        /// </summary>
        private bool save;

        private Thread saveThread;

        /// <summary>
        /// Auto-reset, so several saves signalled before the worker waits produce one write.
        /// </summary>
        EventWaitHandle waitHandle = new AutoResetEvent(false);

        /// <summary>
        /// Starts the save worker at once; nothing is read until Load is called with a slot.
        /// </summary>
        public SaveGameData()
        {
            saveThread = new Thread(new ThreadStart(this.ThreadFunction));
            saveThread.Start();
        }

        /// <summary>
        /// Blocks until the worker ends; an exit signalled together with a pending save ends the
        /// loop without writing.
        /// </summary>
        public void Exit()
        {
            exit = true;
            waitHandle.Set();
            saveThread.Join();
        }
        /// <summary>
        /// Gets and Sets the level.
        /// </summary>
        public string Level
        {
            get { return level; }
            // Changes memory only; the file follows on the next Save.
            set { level = value; }
        }
        public string EntryPoint
        {
            get
            {
                return entryPoint;
            }
            set
            {
                entryPoint = value;
            }
        }
        /// <summary>
        /// Checks for the existance of a list item.
        /// </summary>
        public bool this[string flag]
        {
            get
            {
                return data.Contains(flag);
            }
            set
            {
                // Locked, as the worker thread may be writing the flags out.
                lock (data)
                {
                    // True adds the flag once, so repeated sets keep a single copy; false removes
                    // it if present. Both change memory only until Save.
                    if (value == true)
                    {
                        if (!data.Contains(flag))
                        {
                            data.Add(flag);
                        }
                    }
                    else
                    {
                        if (data.Contains(flag))
                        {
                            data.Remove(flag);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns false when no device is connected or any storage step throws; a missing file
        /// still returns true, with defaults.
        /// </summary>
        public bool Load(int slotNumber)
        {
            try
            {
                if (!BeingGlobals.storageDevice.IsConnected)
                {
                    return false;
                }
                // Recorded before the file is opened, so later Save calls target this slot even
                // while its file does not exist yet.
                this.slotNumber = slotNumber;
                using (StorageContainer container = BeingGlobals.storageDevice.OpenContainer("Being"))
                {
                    // Flags from any previously loaded slot are dropped first, so a missing file
                    // leaves the set empty.
                    data.Clear();
                    // Get the path of the save game.
                    string filename = Path.Combine(container.Path, slotNumber.ToString() + ".save");

                    // Check to see whether the save exists.
                    if (!File.Exists(filename))
                    {
                        // UH OH. Make some defaults.
                        this.level = "tutorial";
                        // With the level above, this is the start position for a slot that has no
                        // file.
                        this.entryPoint = "GameStart";
                    }
                    else
                    {
                        // Open the file.
                        using (StreamReader reader = new StreamReader(filename))
                        {
                            // First line is the level, second the entry point, and every remaining
                            // line one flag, matching SaveData's write order.
                            level = reader.ReadLine();
                            entryPoint = reader.ReadLine();
                            while (reader.EndOfStream == false)
                            {
                                data.Add(reader.ReadLine());
                            }
                            reader.Close();
                        }
                    }
                }
                return true;
            }
            catch
            {
                // Any failure clears the shared device reference and reports the load as failed.
                BeingGlobals.storageDevice = null;
                return false;
            }
        }

        /// <summary>
        /// Threading code, stop reading when exiting is set.
        /// </summary>
        private void ThreadFunction()
        {
            // Pins the worker to the hardware thread given in the array.
            Thread.CurrentThread.SetProcessorAffinity(new int[] { 5 });
            while (true)
            {
                waitHandle.WaitOne();
                if (exit)
                {
                    break;
                }
                else if (save)
                {
                    // Clearing before writing lets a Save that arrives during the write cause one
                    // more write with the newer data.
                    save = false;
                    SaveData();
                }
            }
        }

        /// <summary>
        /// Returns at once; the write happens later on the worker, into the file of the slot last
        /// loaded.
        /// </summary>
        public void Save()
        {
            save = true;
            waitHandle.Set();
        }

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
                    string filename = Path.Combine(container.Path, slotNumber.ToString() + ".save");

                    // Replaces the slot file entirely.
                    using (StreamWriter writer = new StreamWriter(filename))
                    {
                        // Write the data to the stream.
                        writer.WriteLine(level);
                        writer.WriteLine(entryPoint);
                        // Held while flags are written so the indexer's setter cannot change the
                        // list during enumeration; the level and entry point are written outside
                        // the lock.
                        lock (data)
                        {
                            foreach (string d in data)
                            {
                                writer.WriteLine(d);
                            }
                        }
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

        /// <summary>
        /// Checks for the slot file without loading it; returns false also when no device is
        /// connected or storage throws.
        /// </summary>
        public bool Exists(int slotNumber)
        {
            try
            {
                if (!BeingGlobals.storageDevice.IsConnected)
                {
                    return false;
                }
                using (StorageContainer container =
                BeingGlobals.storageDevice.OpenContainer("Being"))
                {
                    // Get the path of the save game.
                    string filename =
                            Path.Combine(container.Path, slotNumber.ToString() + ".save");

                    // Check to see whether the save exists.
                    return File.Exists(filename);
                }
            }
            catch
            {
                BeingGlobals.storageDevice = null;
                return false;
            }
        }

        /// <summary>
        /// Deletes the slot file, and File.Delete does not throw when the file is already gone; the
        /// loaded data and slotNumber stay as they are.
        /// </summary>
        public void Erase(int slotNumber)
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
                            Path.Combine(container.Path, slotNumber.ToString() + ".save");

                    File.Delete(filename);
                }
            }
            catch
            {
                // Any failure clears the shared device reference.
                BeingGlobals.storageDevice = null;
            }

        }
    }
}
