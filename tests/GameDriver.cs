using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Being.Tests
{
    /// <summary>
    /// Runs the real game in its own loop, with a script that acts between frames: it presses keys
    /// as SDL keyboard events (the gamepad stand-in turns them into pad buttons) and yields the
    /// number of frames to wait. The game's data folder is a fresh one per test, or the one given.
    /// </summary>
    public class GameDriver : DrawableGameComponent
    {
        [DllImport("libSDL2-2.0.so.0")] static extern int SDL_PushEvent(byte[] sdlEvent);

        // SDL key codes of the keys the scripts press.
        public const int Enter = 13, Escape = 27, Space = 32, Back = 8, X = 'x', C = 'c', Q = 'q',
            Trigger1 = '1', Trigger2 = '2', Right = 0x4000004F, Left = 0x40000050, Down = 0x40000051, Up = 0x40000052;

        readonly IEnumerator<int> script;
        int wait;
        // The script acts once a frame at most, so SDL reads each key event before the next.
        bool drawn;

        public BeingGame BeingGame { get; private set; }
        public bool ScriptDone { get; private set; }

        GameDriver(BeingGame game, Func<GameDriver, IEnumerable<int>> script) : base(game)
        {
            BeingGame = game;
            UpdateOrder = -1;
            this.script = script(this).GetEnumerator();
        }

        public static string NewDataFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "being-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Starts the game, runs the script to its end, then closes the game the player's way out
        /// is not needed for. Returns the driver for checks after the game has ended.
        /// </summary>
        public static GameDriver Play(Func<GameDriver, IEnumerable<int>> script, string dataFolder = null)
        {
            GameDriver driver = null;
            ExceptionDispatchInfo failure = null;
            // SDL and GL want every game on the thread that made the first.
            GameThread.Add(() =>
            {
                try
                {
                    Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataFolder ?? NewDataFolder());
                    // A new process would start with no tune playing.
                    BeingGlobals.backgroundMusic = null;
                    BeingGame game = new BeingGame();
                    Finished.Add(game);
                    driver = new GameDriver(game, script);
                    game.Components.Add(driver);
                    try
                    {
                        game.Run();
                    }
                    finally
                    {
                        // The game is left undisposed: SDL and GL fail on the next game after
                        // they have been shut down once. Only the gamepad goes, for the next.
                        foreach (IDisposable pad in game.Components.OfType<VirtualGamePad>().ToList())
                            pad.Dispose();
                    }
                }
                catch (Exception e)
                {
                    failure = ExceptionDispatchInfo.Capture(e);
                }
            });
            GameThreadDone.Take();
            failure?.Throw();
            return driver;
        }

        // Finished games are kept from the collector, whose finalizer would close them.
        static readonly List<BeingGame> Finished = new List<BeingGame>();
        static readonly BlockingCollection<Action> GameThread = StartGameThread();
        static readonly BlockingCollection<bool> GameThreadDone = new BlockingCollection<bool>();

        static BlockingCollection<Action> StartGameThread()
        {
            BlockingCollection<Action> work = new BlockingCollection<Action>();
            Thread thread = new Thread(() =>
            {
                foreach (Action action in work.GetConsumingEnumerable())
                {
                    action();
                    GameThreadDone.Add(true);
                }
            });
            thread.IsBackground = true;
            thread.Start();
            return work;
        }

        public override void Update(GameTime gameTime)
        {
            if (ScriptDone || wait-- > 0 || !drawn)
                return;
            drawn = false;
            if (script.MoveNext())
                wait = script.Current;
            else
            {
                ScriptDone = true;
                Game.Exit();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            drawn = true;
        }

        static void Key(int sym, bool down)
        {
            byte[] e = new byte[56];
            BitConverter.GetBytes(down ? 0x300 : 0x301).CopyTo(e, 0);
            e[12] = (byte)(down ? 1 : 0);
            BitConverter.GetBytes(sym).CopyTo(e, 20);
            SDL_PushEvent(e);
        }

        public void KeyDown(int sym) { Key(sym, true); }

        public void KeyUp(int sym) { Key(sym, false); }

        /// <summary>
        /// A tap: down for three frames, then up for three.
        /// </summary>
        public IEnumerable<int> Press(int sym)
        {
            KeyDown(sym);
            yield return 3;
            KeyUp(sym);
            yield return 3;
        }

        /// <summary>
        /// Holds a key for the given number of frames.
        /// </summary>
        public IEnumerable<int> Hold(int sym, int frames)
        {
            KeyDown(sym);
            yield return frames;
            KeyUp(sym);
            yield return 1;
        }

        public GameScreen[] Screens
        {
            get { return Manager.GetScreens(); }
        }

        public ScreenManager Manager
        {
            get { return BeingGame.Components.OfType<ScreenManager>().Single(); }
        }

        public T Screen<T>() where T : GameScreen
        {
            return Screens.OfType<T>().LastOrDefault();
        }

        public GameScreen Top
        {
            get { return Screens.Last(); }
        }

        /// <summary>
        /// The level the gameplay screen is playing.
        /// </summary>
        public GameLevel Level
        {
            get
            {
                GameplayScreen gameplay = Screen<GameplayScreen>();
                return gameplay == null ? null : (GameLevel)typeof(GameplayScreen)
                    .GetField("gameLevel", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(gameplay);
            }
        }

        /// <summary>
        /// From the start screen: New Game (or Load Game) in the given slot, waiting until play.
        /// </summary>
        public IEnumerable<int> StartGame(int slot, bool load = false)
        {
            foreach (int f in Press(Enter)) yield return f;
            yield return 30;
            if (load)
                foreach (int f in Press(Down)) yield return f;
            foreach (int f in Press(Enter)) yield return f;
            yield return 40;
            for (int i = 0; i < slot; i++)
                foreach (int f in Press(Down)) yield return f;
            foreach (int f in Press(Enter)) yield return f;
            yield return 90;
        }

        /// <summary>
        /// Starts the game with a save in slot 0 at the given level and entry point, with the given
        /// flags, and loads it.
        /// </summary>
        public static GameDriver PlayFrom(string level, string entry, string[] flags, Func<GameDriver, IEnumerable<int>> script)
        {
            string data = NewDataFolder();
            Directory.CreateDirectory(Path.Combine(data, "Being"));
            File.WriteAllLines(Path.Combine(data, "Being", "0.save"), new[] { level, entry }.Concat(flags));
            return Play(d => d.LoadSlot0Then(script), data);
        }

        IEnumerable<int> LoadSlot0Then(Func<GameDriver, IEnumerable<int>> script)
        {
            foreach (int f in StartGame(0, true)) yield return f;
            Assert.IsType<GameplayScreen>(Top);
            foreach (int f in script(this)) yield return f;
        }

        /// <summary>
        /// A field the game keeps to itself, read or written for a check.
        /// </summary>
        public static T Get<T>(object target, string field)
        {
            return (T)Field(target, field).GetValue(target);
        }

        public static void Set(object target, string field, object value)
        {
            Field(target, field).SetValue(target, value);
        }

        static FieldInfo Field(object target, string field)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                if (info != null)
                    return info;
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        /// <summary>
        /// Waits until the condition holds, a frame at a time, failing after the given frames.
        /// </summary>
        public IEnumerable<int> Until(Func<bool> condition, int frames, string what)
        {
            for (int i = 0; !condition(); i++)
            {
                Assert.True(i < frames, "timed out waiting for " + what);
                yield return 0;
            }
        }
    }
}
