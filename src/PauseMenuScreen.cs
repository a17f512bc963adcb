#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace Being
{
    /// <summary>
    /// The pause menu comes up over the top of the game,
    /// giving the player options to resume or quit.
    /// </summary>
    public class PauseMenuScreen : MenuScreen
    {
        /// <summary>
        /// Event raised when the quit menu entry is selected.
        /// </summary>
        public event EventHandler Quit;

        /// <summary>
        /// Event raised when the reset option is selected
        /// </summary>
        public event EventHandler Reset;

        /// <summary>
        /// Event raised when the user chose resume or otherwise cancelled the menu.
        /// </summary>
        public event EventHandler Resume;

        private SpriteFont font;
        /// <summary>
        /// Constructor.
        /// </summary>
        public PauseMenuScreen()
            : base()
        {
            // Flag that there is no need for the game to transition
            // off when the pause menu is on top of it.
            IsPopup = true;

            // Position the menu in the middle of the screen
            this.Position = new Vector2(640, 320);

            TransitionOnTime = TimeSpan.FromSeconds(1.0);
            TransitionOffTime = TimeSpan.FromSeconds(.5);
        }

        public override void LoadContent()
        {
            // The font must be loaded before the entries are built, since each TextMenuEntry keeps
            // the font it is given.
            this.font = ScreenManager.Game.Content.Load<SpriteFont>(@"Fonts/menu");

            // Create our menu entries.
            TextMenuEntry resumeGameMenuEntry = new TextMenuEntry("Resume Game", font, Alignment.Center);
            TextMenuEntry resetLevelMenuEntry = new TextMenuEntry("Reset current level", font, Alignment.Center);
            TextMenuEntry optionsMenuEntry = new TextMenuEntry("Settings", font, Alignment.Center);
            TextMenuEntry quitMenuEntry = new TextMenuEntry("Quit to the main menu", font, Alignment.Center);
            TextMenuEntry quitGameMenuEntry = new TextMenuEntry("Exit to game library", font, Alignment.Center);

            // Hook up menu event handlers.
            resumeGameMenuEntry.Selected += OnCancel;
            resetLevelMenuEntry.Selected += new EventHandler(resetLevel_Selected);
            optionsMenuEntry.Selected += new EventHandler(options_Selected);
            quitMenuEntry.Selected += new EventHandler(quitMenu_Selected);
            quitGameMenuEntry.Selected += new EventHandler(quitGame_Selected);

            // Add entries to the menu.
            MenuEntries.Add(resumeGameMenuEntry);
            MenuEntries.Add(resetLevelMenuEntry);
            // Add order sets both the drawing order from top to bottom and the order the selection
            // moves through.
            MenuEntries.Add(optionsMenuEntry);
            MenuEntries.Add(quitMenuEntry);
            MenuEntries.Add(quitGameMenuEntry);
        }

        // Draws the menu over a background faded towards black, sliding the entries in during the transition
        public override void Draw(GameTime gameTime)
        {
            // Darkens the game behind by four fifths of the transition alpha, so it stays faintly
            // visible while paused.
            this.ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 4 / 5);
            
            // Make sure our entries are in the right place before we draw them.
            Vector2 position = Position;

            this.ScreenManager.SpriteBatch.Begin();
            
            for (int i = 0; i < MenuEntries.Count; i++)
            {
                // Entries slide in from alternating sides of the screen
                float transitionTime = MathHelper.Clamp((TransitionPosition - 0.5f * (MenuEntries.Count - i - 1) / MenuEntries.Count) / 0.5f, 0, 1);
                // Each entry is delayed by 0.5 * (Count - i - 1) / Count of the transition. With
                // five entries at position 0.5, the last entry has moved all the way to its
                // off-screen X while the first has moved a fifth. Even indices use X -200, odd
                // ones 1480.
                position.X = MathHelper.Lerp(Position.X, i % 2 == 0 ? -200 : 1480, transitionTime);

                MenuEntry menuEntry = MenuEntries[i];
                bool isSelected = IsActive && (i == selectedEntry);

                menuEntry.Draw(this.ScreenManager.SpriteBatch, position, isSelected, gameTime);

                position.Y += menuEntry.Height;
            }

            this.ScreenManager.SpriteBatch.End();
        }

        /// <summary>
        /// Responds to the menu being cancelled or Resume Game being selected
        /// to resume the game.
        /// </summary>
        protected override void OnCancel()
        {
            // Resume is raised before the screen exits; both the Resume entry and the cancel input
            // arrive here.
            if (Resume != null)
                Resume(this, null);

            ExitScreen();
        }

        /// <summary>
        /// Event handler for when the Reset Level menu entry is selected.
        /// </summary>
        private void resetLevel_Selected(object sender, EventArgs e)
        {
            if (Reset != null)
                Reset(this, null);

            ExitScreen();
        }

        private void options_Selected(object sender, EventArgs e)
        {
            // The options screen is added on top; this pause screen stays underneath.
            ScreenManager.AddScreen(new OptionsMenuScreen());
        }

        /// <summary>
        /// Event handler for when the Quit menu entry is selected.
        /// </summary>
        void quitMenu_Selected(object sender, EventArgs e)
        {
            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen("Quit to the main menu?");

            // Quit is raised and the pause screen exits only from this OK handler; the sender is
            // the pause screen, not the message box.
            confirmQuitMessageBox.OK += delegate(object s, EventArgs ev) {
                if (Quit != null) {
                    Quit(this, null);
                }

                ExitScreen();
            };

            ScreenManager.AddScreen(confirmQuitMessageBox);
        }

        /// <summary>
        /// Event handler for when the Exit Game menu entry is selected. Asks
        /// for confirmation before exiting the game.
        /// </summary>
        private void quitGame_Selected(object sender, EventArgs e)
        {
            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen("Really exit to game library?");

            // Hook the OK/Accept...
            confirmQuitMessageBox.OK += delegate(object s, EventArgs ev) {
                // Exits the whole game without raising Quit or Resume.
                this.ScreenManager.Game.Exit();
            };

            ScreenManager.AddScreen(confirmQuitMessageBox);
        }
    }
}
