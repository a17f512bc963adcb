using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Media;

namespace Being
{
    /// <summary>
    /// This screen shows the start prompt of the game.
    /// </summary>
    public class StartScreen : GameScreen
    {
        /// <summary>
        /// Sprite font for the game.
        /// </summary>
        SpriteFont font;

    public override void LoadContent()
        {
            font = ScreenManager.Game.Content.Load<SpriteFont>("Fonts/menu");
        }

        public override void Draw(GameTime gameTime)
        {
            // t goes from 0 to 2, at 6 radians a second, which is about once a second.
            float t = (float)Math.Sin(gameTime.TotalGameTime.TotalSeconds * 6f) + 1f;

            // Pulses the prompt between 1.0 and 1.1 of its size.
            float scale = 1 + t * 0.05f;

            ScreenManager.GraphicsDevice.Clear(Color.Black);

            ScreenManager.SpriteBatch.Begin();

            // The origin at half the measured text centres the prompt on the 1280 by 720 screen.
            ScreenManager.SpriteBatch.DrawString(font, "Press Start", new Vector2(640, 360), Color.White,
                                                 0, font.MeasureString("Press Start") / 2, scale, SpriteEffects.None, 0);

            ScreenManager.SpriteBatch.End();
        }
        /// <summary>
        /// Override for the update, starts the background music.
        /// </summary>
        /// <param name="gameTime">Current game time.</param>
        /// <param name="otherScreenHasFocus">True if the screen is in focus.</param>
        /// <param name="coveredByOtherScreen">True if the screen is covered.</param>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Only when this screen has focus, so menus above it keep their own music.
            if (otherScreenHasFocus == false)
            {
                // Starts the tune only when no tune is set or a different one is playing, so it is
                // not restarted every frame.
                if (BeingGlobals.backgroundMusic == null ||
                    BeingGlobals.backgroundMusic.Name != "bumblebee1")
                {
                    // The tune playing before is stopped, so only one plays at a time.
                    if (BeingGlobals.backgroundMusic != null)
                        BeingGlobals.backgroundMusic.Stop(AudioStopOptions.Immediate);
                    BeingGlobals.backgroundMusic = BeingGlobals.soundBank.GetCue("bumblebee1");
                    BeingGlobals.backgroundMusic.Play();
                }
            }
        }
        /// <summary>
        /// Handles input regarding exiting and starting controller.
        /// </summary>
        /// <param name="input">Game input state.</param>
        public override void HandleInput(InputState input)
        {
            // B from any pad, or Escape, quits the game.
            if (input.IsNewButtonPress(Buttons.B) ||
                input.IsNewKeyPress(Keys.Escape, PlayerIndex.One))
            {
                ScreenManager.Game.Exit();
            }
            if (input.IsNewButtonPress(Buttons.Start, PlayerIndex.One) ||
                input.IsNewKeyPress(Keys.Enter, PlayerIndex.One))
            {
                // The pad that pressed Start becomes the controlling player for the rest of the
                // game.
                BeingGlobals.playerIndex = PlayerIndex.One;
                this.ScreenManager.AddScreen(new MainMenuScreen());
            }
            if (input.IsNewButtonPress(Buttons.Start, PlayerIndex.Two))
            {
                BeingGlobals.playerIndex = PlayerIndex.Two;
                this.ScreenManager.AddScreen(new MainMenuScreen());
            }
            if (input.IsNewButtonPress(Buttons.Start, PlayerIndex.Three))
            {
                BeingGlobals.playerIndex = PlayerIndex.Three;
                this.ScreenManager.AddScreen(new MainMenuScreen());
            }
            if (input.IsNewButtonPress(Buttons.Start, PlayerIndex.Four))
            {
                BeingGlobals.playerIndex = PlayerIndex.Four;
                this.ScreenManager.AddScreen(new MainMenuScreen());
            }
        }
    }
}
