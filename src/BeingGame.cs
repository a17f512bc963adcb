using System;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace Being
{
    /// <summary>
    /// The game: a 1280x720 window whose screens the ScreenManager runs, starting at the start
    /// screen.
    /// </summary>
    public class BeingGame : Game
    {
        GraphicsDeviceManager graphics;
        ScreenManager screenManager;
        WaveBank waveBank;

        public BeingGame()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            Content.RootDirectory = "Content";

            screenManager = new ScreenManager(this);
            // The pad is read by the screens, so it is updated before them.
            Components.Add(new VirtualGamePad(this));
            Components.Add(screenManager);
        }

        protected override void Initialize()
        {
            BeingGlobals.ContentManager = Content;
            BeingGlobals.Random = new Random();
            BeingGlobals.playerIndex = PlayerIndex.One;

            // Both the options and the save data read the device, so it is chosen first.
            BeingGlobals.storageDevice = Guide.EndShowStorageDeviceSelector(Guide.BeginShowStorageDeviceSelector(null, null));
            BeingGlobals.gameOptions = new GameOptions();
            BeingGlobals.saveGameData = new SaveGameData();

            BeingGlobals.audioEngine = new AudioEngine("Content/Audio/Being.xgs");
            waveBank = new WaveBank(BeingGlobals.audioEngine, "Content/Audio/Being.xwb");
            BeingGlobals.soundBank = new SoundBank(BeingGlobals.audioEngine, "Content/Audio/Being.xsb");
            GameOptions options = BeingGlobals.gameOptions;
            BeingGlobals.audioEngine.GetCategory("Sound").SetVolume(options.SoundEnabled ? options.SoundVolume / 5.0f : 0.0f);
            BeingGlobals.audioEngine.GetCategory("Music").SetVolume(options.MusicEnabled ? options.MusicVolume / 5.0f : 0.0f);

            base.Initialize();

            screenManager.AddScreen(new StartScreen());
        }

        protected override void LoadContent()
        {
            BeingGlobals.spriteBatch = new SpriteBatch(GraphicsDevice);
        }

        protected override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            BeingGlobals.audioEngine.Update();
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            base.Draw(gameTime);
        }

        /// <summary>
        /// The worker threads keep the process alive until they are told to end.
        /// </summary>
        protected override void OnExiting(object sender, ExitingEventArgs args)
        {
            BeingGlobals.gameOptions.Exit();
            BeingGlobals.saveGameData.Exit();
            base.OnExiting(sender, args);
        }

        /// <summary>
        /// Breaks text into lines no wider than width in the given font, at spaces and at the
        /// line breaks it already has.
        /// </summary>
        public static string ProcessText(string text, int width, SpriteFont font)
        {
            StringBuilder result = new StringBuilder();
            string[] paragraphs = text.Split('\n');
            for (int p = 0; p < paragraphs.Length; p++)
            {
                if (p > 0)
                    result.Append('\n');
                string line = "";
                foreach (string word in paragraphs[p].Split(' '))
                {
                    string candidate = line.Length == 0 ? word : line + " " + word;
                    if (line.Length > 0 && font.MeasureString(candidate).X > width)
                    {
                        result.Append(line).Append('\n');
                        line = word;
                    }
                    else
                    {
                        line = candidate;
                    }
                }
                result.Append(line);
            }
            return result.ToString();
        }
    }
}
