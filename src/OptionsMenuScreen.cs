/*
 * Shows a popup menu that edits the shared BeingGlobals.gameOptions directly. Each entry's
 * Selected handler toggles a flag or steps a volume and then calls UpdateOptions. UpdateOptions
 * rewrites every label, enables a volume entry only while its sound or music flag is on, pushes
 * both volumes to the Sound and Music audio categories and queues a save of the options. Draw dims
 * the screens behind toward black and slides the entries sideways according to the screen's
 * transition position, alternating sides by index.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Being
{
   /// <summary>
    /// The options screen is brought up over the top of the main menu
    /// screen, and gives the user a chance to configure the game
    /// in various hopefully useful ways.
    /// </summary>
    public class OptionsMenuScreen : MenuScreen
    {
        #region Fields
        TextMenuEntry back;
        TextMenuEntry soundEnabled;
        TextMenuEntry soundVolume;
        TextMenuEntry musicEnabled;
        TextMenuEntry musicVolume;
        TextMenuEntry boundariesEnabled;
        SpriteFont font;
        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public OptionsMenuScreen()
            : base()
        {
            IsPopup = true;
            // Anchor used by Draw: entries are centred on X 640 and stacked downward from Y 320.
            Position = new Vector2(640, 320);
            TransitionOnTime = TimeSpan.FromSeconds(1.0);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            font = ScreenManager.Game.Content.Load<SpriteFont>("Fonts/menu");
	
			back = new TextMenuEntry("Back to main menu", font, Alignment.Center);
			soundEnabled = new TextMenuEntry("Sound Effects", font, Alignment.Center);
			soundVolume = new TextMenuEntry("Sound Effects Volume", font, Alignment.Center);
			musicEnabled = new TextMenuEntry("Music", font, Alignment.Center);
			musicVolume = new TextMenuEntry("Music Volume", font, Alignment.Center);
			boundariesEnabled = new TextMenuEntry("Boundaries", font, Alignment.Center);
			// Runs before any handler is attached, so merely opening the screen applies the stored
			// volumes to the audio categories and queues a save.
			UpdateOptions();
            // Hook up menu event handlers.
            back.Selected += delegate
            { 
                ExitScreen(); 
            };

            soundEnabled.Selected += delegate
            {
                BeingGlobals.gameOptions.SoundEnabled =
                    !BeingGlobals.gameOptions.SoundEnabled;
                UpdateOptions();
            };

            soundVolume.Selected += delegate
            {
                BeingGlobals.gameOptions.SoundVolume++;
                // Cycles 0 to 10 and wraps: from 10 the increment gives 11, which is reset to 0.
                if (BeingGlobals.gameOptions.SoundVolume > 10)
                {
                    BeingGlobals.gameOptions.SoundVolume = 0;
                }
                UpdateOptions();
            };

            musicEnabled.Selected += delegate
            {
                BeingGlobals.gameOptions.MusicEnabled =
                    !BeingGlobals.gameOptions.MusicEnabled;
                UpdateOptions();
            };

            musicVolume.Selected += delegate
            {
                // Same 0 to 10 wrap as the sound volume.
                BeingGlobals.gameOptions.MusicVolume++;
                if (BeingGlobals.gameOptions.MusicVolume > 10)
                {
                    BeingGlobals.gameOptions.MusicVolume = 0;
                }
                UpdateOptions();
            };

            boundariesEnabled.Selected += delegate
            {
                BeingGlobals.gameOptions.BoundariesEnabled =
                    !BeingGlobals.gameOptions.BoundariesEnabled;
                UpdateOptions();
            };

            // The order of addition is each entry's index i in Draw, which decides its slide side
            // and its delay.
            MenuEntries.Add(back);
			MenuEntries.Add(soundEnabled);
			MenuEntries.Add(soundVolume);
			MenuEntries.Add(musicEnabled);
			MenuEntries.Add(musicVolume);
        }

        /// <summary>
        /// Recomputes every label and volume from the stored options rather than from the change
        /// just made, so the result is the same on first display and after each selection.
        /// </summary>
        private void UpdateOptions()
        {
            if (BeingGlobals.gameOptions.SoundEnabled)
            {
                soundEnabled.Text = "Sound Effects: Enabled";
                // The volume entry is enabled only while its sound is on.
                soundVolume.Enabled = true;
            }
            else
            {
                soundEnabled.Text = "Sound Effects: Disabled";
                soundVolume.Enabled = false;
            }

            if (BeingGlobals.gameOptions.MusicEnabled)
            {
                musicEnabled.Text = "Music: Enabled";
                musicVolume.Enabled = true;
            }
            else
            {
                musicEnabled.Text = "Music: Disabled";
                musicVolume.Enabled = false;
            }

            if (BeingGlobals.gameOptions.BoundariesEnabled)
            {
                boundariesEnabled.Text = "Boundaries: Enabled";
            }
            else
            {
                boundariesEnabled.Text = "Boundaries: Disabled";
            }

            soundVolume.Text = "Sound Effects Volume: " +
                BeingGlobals.gameOptions.SoundVolume;
            musicVolume.Text = "Music Volume: " +
                BeingGlobals.gameOptions.MusicVolume;

            if (BeingGlobals.gameOptions.SoundEnabled)
            {
                AudioCategory soundCategory = BeingGlobals.audioEngine.GetCategory("Sound");
                // Volume divided by 5: 10 gives 2.0, 5 gives 1.0 and the default 7 gives 1.4.
                // Disabling sets 0 without touching the stored volume, so enabling again restores
                // it.
                soundCategory.SetVolume(BeingGlobals.gameOptions.SoundVolume / 5.0f);
            }
            else
            {
                AudioCategory soundCategory = BeingGlobals.audioEngine.GetCategory("Sound");
                soundCategory.SetVolume(0.0f);
            }

            if (BeingGlobals.gameOptions.MusicEnabled)
            {
                AudioCategory musicCategory = BeingGlobals.audioEngine.GetCategory("Music");
                musicCategory.SetVolume(BeingGlobals.gameOptions.MusicVolume / 5.0f);
            }
            else
            {
                AudioCategory musicCategory = BeingGlobals.audioEngine.GetCategory("Music");
                musicCategory.SetVolume(0.0f);
            }
            
            // Each call wakes the options save worker, so every selection writes the settings file
            // in the background.
            BeingGlobals.gameOptions.Save();
        }
        #endregion
        #region Draw

        /// <summary>
        /// Draws the options menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Dims what lies behind to seven eighths of this screen's transition alpha.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 7/8);

			Vector2 position = Position;
			ScreenManager.SpriteBatch.Begin();

            for (int i = 0; i < MenuEntries.Count; i++)
            {
                // With the five entries added here, entry 4 begins sliding as soon as
                // TransitionPosition rises above 0 and is fully out at 0.5, while entry 0 stays
                // centred until 0.4 and is fully out only at 0.9.
                float transitionOffset = MathHelper.Clamp(
					(TransitionPosition - 0.5f*(MenuEntries.Count - i - 1) / MenuEntries.Count)/0.5f, 0.0f, 1.0f);
						// Even indices head for X -200 and odd ones for 1480, 200 pixels past each
						// edge of a 1280-wide screen; at offset 0 an entry sits at Position.X.
						position.X = MathHelper.Lerp(Position.X, i % 2 == 0 ? -200 : 1280 + 200, transitionOffset);
                MenuEntry menuEntry = MenuEntries[i];

                // Check if the menu entry is selected
                bool isSelected = IsActive && (i == selectedEntry);

                menuEntry.Draw(ScreenManager.SpriteBatch, position, isSelected, gameTime);
				// Y grows by each entry's own height, so the rows stack without fixed spacing.
				position.Y += menuEntry.Height;
            }

			ScreenManager.SpriteBatch.End();
        }
        #endregion


        #region Handle Input
        /// <summary>
        /// button cancels.
        /// </summary>
        protected override void OnCancel()
        {
            // Cancel behaves like the back entry and closes only this popup.
            ExitScreen();
        }

        #endregion
    }
}
