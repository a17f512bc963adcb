/*
 * This is the closing story screen. LoadContent counts the saved coin flags and builds a
 * three-line dialogue that reports the count out of 14. While the screen is active, Update
 * advances the dialogue. When the dialogue finishes, the screen exits and adds the credits screen.
 * Draw fades the picture in through white and out through black.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Being
{
    /// <summary>
    /// Something nice happens at the end of the game
    /// </summary>
    public class EndingScreen2 : GameScreen
    {
        Texture2D background;
        Dialogue dialogue;

        public EndingScreen2()
        {
            TransitionOnTime = TimeSpan.FromSeconds(4.0);
            TransitionOffTime = TimeSpan.FromSeconds(2.0);
        }

        public override void LoadContent()
        {
            // Counted first because the last dialogue line embeds the number.
            int coins = CountCoins();
            background = ScreenManager.Game.Content.Load<Texture2D>("Graphics/background_friends");
            dialogue = new Dialogue();
            dialogue.AddData("Being", "Now that the star pieces are restored, Zargon is once again trapped where he can't hurt anyone.");
            dialogue.AddData("Being", "Peace has returned to the land.  We are free to follow our dreams once more.");
            dialogue.AddData("Being", "You collected " + coins.ToString() + " out of 14 coins.  Thank you for playing!");
        }

        /// <summary>
        /// Reads the fourteen flags Coin0 to Coin13, the keys Coin.Reset also uses, and adds one
        /// for each set flag; if flags 0, 3 and 9 are set, the result is 3.
        /// </summary>
        private int CountCoins()
        {
            int coins = 0;
            if (BeingGlobals.saveGameData["Coin0"])
                coins++;
            if (BeingGlobals.saveGameData["Coin1"])
                coins++;
            if (BeingGlobals.saveGameData["Coin2"])
                coins++;
            if (BeingGlobals.saveGameData["Coin3"])
                coins++;
            if (BeingGlobals.saveGameData["Coin4"])
                coins++;
            if (BeingGlobals.saveGameData["Coin5"])
                coins++;
            if (BeingGlobals.saveGameData["Coin6"])
                coins++;
            if (BeingGlobals.saveGameData["Coin7"])
                coins++;
            if (BeingGlobals.saveGameData["Coin8"])
                coins++;
            if (BeingGlobals.saveGameData["Coin9"])
                coins++;
            if (BeingGlobals.saveGameData["Coin10"])
                coins++;
            if (BeingGlobals.saveGameData["Coin11"])
                coins++;
            if (BeingGlobals.saveGameData["Coin12"])
                coins++;
            if (BeingGlobals.saveGameData["Coin13"])
                coins++;
            return coins;
        }

        public override void Draw(GameTime gameTime)
        {
            // Blank for the first half of the transition-on; after that a white overlay clears as
            // the position moves to 0.
            if (ScreenState == ScreenState.TransitionOn && TransitionPosition > .5) return;

            ScreenManager.SpriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            ScreenManager.SpriteBatch.Draw(background, Vector2.Zero, Color.White);
            dialogue.Draw(ScreenManager.SpriteBatch);
            // Entry fades through a white overlay and exit through a black one; the two branches
            // differ only in that color and in the doubled position.
            if (ScreenState == ScreenState.TransitionOn)
                ScreenManager.SpriteBatch.Draw(ScreenManager.BlankTexture, new Rectangle(0, 0, 1280, 720), new Color(255, 255, 255, (int)(byte)(MathHelper.SmoothStep(0.0f, 255f, 2.0f * TransitionPosition))));
            else if (ScreenState == ScreenState.TransitionOff)
                ScreenManager.SpriteBatch.Draw(ScreenManager.BlankTexture, new Rectangle(0, 0, 1280, 720), new Color(0, 0, 0, (int)(byte)(MathHelper.SmoothStep(0.0f, 255f, TransitionPosition))));
            ScreenManager.SpriteBatch.End();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            if (IsActive)
            {
                // A false result from Dialogue.Update is taken as the end of the text.
                if (!dialogue.Update(gameTime))
                {
                    ExitScreen();
                    // The exit and the new credits screen are both requested in the same update.
                    ScreenManager.AddScreen(new CreditsScreen());
                }
            }
        }

        /// <summary>
        /// This screen ignores input itself.
        /// </summary>
        public override void HandleInput(InputState input)
        {
        }
    }
}
