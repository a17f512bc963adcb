/*
 * Runs one level at a time, advancing it in fixed steps of about 16.67 ms and moving between
 * levels with a fade through white or black. Update steps the current GameLevel; when it reports
 * an exit, the next level is built at once into nextLevel and the TransitionManager is started,
 * and gameLevel is replaced only when the transition finishes. Draw shows the old level during the
 * first half of the transition and nextLevel during the second, under an overlay whose opacity
 * peaks at the midpoint. HandleInput opens a pause menu whose events reset input, reset the level
 * or close this screen.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Being
{
   /// <summary>
    /// This screen implements the actual game logic.
    /// </summary>
    internal class GameplayScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// Real time accumulated and not yet consumed by fixed steps.
        /// </summary>
        double updateMilliseconds;

        protected SpriteBatch spriteBatch;

        protected ContentManager contentManager;

		/// <summary>
		/// Name of the level being played; when a level exits it is handed to the next level as
		/// that level's entry point.
		/// </summary>
		protected string currentLevel;

		protected string entryPoint;

		protected SaveGameData saveGameData;

        protected PlayerIndex playerIndex;

		protected GameLevel gameLevel;

		/// <summary>
		/// Built as soon as a level exits; it is drawn during the second half of the fade and
		/// becomes gameLevel only when the transition ends.
		/// </summary>
		protected GameLevel nextLevel;

        protected TransitionManager transitionManager;

        /// <summary>
        /// Picks a white overlay for transitions that start from a star exit and a black one
        /// otherwise.
        /// </summary>
        protected bool brightTransition;
        #endregion

        /// <summary>
        /// Reads the global save data, so that data must be loaded before this screen is
        /// constructed.
        /// </summary>
        public GameplayScreen(PlayerIndex playerIndex)
        {
			currentLevel = BeingGlobals.saveGameData.Level;
			entryPoint = BeingGlobals.saveGameData.EntryPoint;
			saveGameData = BeingGlobals.saveGameData;
            this.playerIndex = playerIndex;
        }

        public override void LoadContent()
        {
            BeingGlobals.GraphicsDevice = ScreenManager.Game.GraphicsDevice;
            spriteBatch = ScreenManager.SpriteBatch;
            // A content manager of its own lets UnloadContent release this screen's assets without
            // touching the game's shared content.
            contentManager = new ContentManager(ScreenManager.Game.Services, "Content");

            gameLevel = new GameLevel(saveGameData.Level, contentManager, saveGameData, playerIndex, saveGameData.EntryPoint, true);
            transitionManager = new TransitionManager(ScreenManager.GraphicsDevice, contentManager, spriteBatch);
        }

        public override void UnloadContent()
        {
            contentManager.Unload();
        }


        #region Update

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            updateMilliseconds += gameTime.ElapsedGameTime.TotalMilliseconds;

            // At most one step runs per call: with 10 ms frames a step runs roughly every second
            // call, and after 40 ms one step runs and 23.33 ms carry over, so the next call steps
            // again.
            if (updateMilliseconds < 16.6666)
            {
                return;
            }

            updateMilliseconds -= 16.6666;

            if (IsActive)
            {
                // Adds the ending screen and begins closing this one, but the rest of this step
                // still runs.
                if (gameLevel.Player.GameCompleted)
                {
                    ScreenManager.AddScreen(new EndingScreen1());

                    this.TransitionOffTime = TimeSpan.FromSeconds(2);

                    ExitScreen();
                }

                if (transitionManager.InTransition)
                {
                    // When Update returns false the prepared level is swapped in; no level is
                    // stepped while a transition runs.
                    if (!transitionManager.Update(gameTime))
                    {
                        gameLevel = nextLevel;
                    }
                }
				else
				{
					gameLevel.Update(gameTime);
					if (gameLevel.LevelExited)
					{
						if (gameLevel.StarExit)
						{
							brightTransition = true;
						}
						else
						{
							brightTransition = false;
						}
						// currentLevel is passed before it is overwritten, so leaving level a for
						// level b loads b at the entry point named a.
						nextLevel = new GameLevel(gameLevel.NextLevelName, contentManager, saveGameData, playerIndex, currentLevel, true);
						currentLevel = gameLevel.NextLevelName;
						transitionManager.StartTransition(2);
						
					}
				}
            }
        }
        #endregion

        #region Handle Input
        public override void HandleInput(InputState input)
        {
            // Unplugging the pad opens the pause menu.
            bool controllerDisconnected = !input.CurrentGamePadStates[(int)BeingGlobals.playerIndex].IsConnected;

            // Back, Start or Escape for this screen's player, or a lost controller, all open the
            // same pause menu.
            if (input.IsNewButtonPress(Buttons.Back,
													playerIndex) ||
				input.IsNewButtonPress(Buttons.Start,
													playerIndex) ||
				input.IsNewKeyPress(Keys.Escape,
													playerIndex) ||
													controllerDisconnected)
            {
                PauseMenuScreen pauseMenuScreen = new PauseMenuScreen();
                // Each handler reads gameLevel only when it fires, so it acts on whichever level
                // is current then, not the one current when the menu opened.
                pauseMenuScreen.Resume += delegate(object sender, EventArgs e) { gameLevel.Player.ResetInput(); };
                pauseMenuScreen.Quit += delegate(object sender, EventArgs e) { ExitScreen(); };
                pauseMenuScreen.Reset += delegate(object sender, EventArgs e) { gameLevel.ResetLevel(); gameLevel.Player.ResetInput(); };
                this.ScreenManager.AddScreen(pauseMenuScreen);
            }
        }
        #endregion

        #region Draw
        public override void Draw(GameTime gameTime)
        {
            if (transitionManager.InTransition)
            {
                // Before the halfway point the old level is drawn under a rising overlay, after it
                // nextLevel under a falling one; the overlay is fully opaque at 0.5, which hides
                // the swap.
                if (transitionManager.TransitionPosition < .5f)
                {
                    gameLevel.Draw(spriteBatch, gameTime);

                    spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                    if (this.brightTransition)
                    {
                        // At TransitionPosition 0.25 the SmoothStep input is 0.5, giving 127.5,
                        // which the byte cast turns into 127.
                        spriteBatch.Draw(ScreenManager.BlankTexture, new Rectangle(0, 0, 1280, 720), new Color(255, 255, 255, (int)(byte)MathHelper.SmoothStep(0, 255, transitionManager.TransitionPosition * 2)));
                    }
                    else
                    {
                        spriteBatch.Draw(ScreenManager.BlankTexture, new Rectangle(0, 0, 1280, 720), new Color(0, 0, 0, (int)(byte)MathHelper.SmoothStep(0, 255, transitionManager.TransitionPosition * 2)));
                    }
                    spriteBatch.End();
                }
                else
                {
                    nextLevel.Draw(spriteBatch, gameTime);

                    spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                    if (this.brightTransition)
                    {
                        // Subtracting 0.5 and doubling maps 0.5 to 1 onto 0 to 1, so at 0.75 the
                        // alpha is back to 127.
                        spriteBatch.Draw(ScreenManager.BlankTexture, new Rectangle(0, 0, 1280, 720), new Color(255, 255, 255, (int)(byte)MathHelper.SmoothStep(255, 0, (transitionManager.TransitionPosition - .5f) * 2)));
                    }
                    else
                    {
                        spriteBatch.Draw(ScreenManager.BlankTexture, new Rectangle(0, 0, 1280, 720), new Color(0, 0, 0, (int)(byte)MathHelper.SmoothStep(255, 0, (transitionManager.TransitionPosition - .5f) * 2)));
                    }
                    spriteBatch.End();
                }
            }
            else
            {
                gameLevel.Draw(spriteBatch, gameTime);
            }

            // While this screen is itself closing, as after the game is completed, a white overlay
            // grows with TransitionPosition over the whole 1280 by 720 view.
            if (ScreenState == ScreenState.TransitionOff)
            {
				spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
				spriteBatch.Draw(ScreenManager.BlankTexture, new Rectangle(0, 0, 1280, 720), new Color(255, 255, 255, (int)(byte)MathHelper.SmoothStep(0, 255, TransitionPosition)));
				spriteBatch.End();
            }
        }
        #endregion
    }
}
