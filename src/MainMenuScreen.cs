using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Being
{
    /// <summary>
    /// The main menu, opened from the start screen: new game, load game, settings, credits and exit.
    /// </summary>
    public class MainMenuScreen : MenuScreen
    {
        SpriteFont font;

        public MainMenuScreen()
            : base()
        {
            Position = new Vector2(640, 300);
        }

        public override void LoadContent()
        {
            // ScreenManager is not assigned during construction, so the font and entries are built
            // here.
            font = ScreenManager.Game.Content.Load<SpriteFont>("Fonts/menu");

            TextMenuEntry newGameMenuEntry = new TextMenuEntry("New Game", font, Alignment.Center);
            TextMenuEntry loadGameMenuEntry = new TextMenuEntry("Load Game", font, Alignment.Center);
            TextMenuEntry optionsMenuEntry = new TextMenuEntry("Settings", font, Alignment.Center);
            TextMenuEntry creditsMenuEntry = new TextMenuEntry("Credits", font, Alignment.Center);
            TextMenuEntry exitMenuEntry = new TextMenuEntry("Exit", font, Alignment.Center);

            // Both entries open the slot menu, and the flag only picks its mode.
            newGameMenuEntry.Selected += delegate { OpenSaveSlots(false); };
            loadGameMenuEntry.Selected += delegate { OpenSaveSlots(true); };
            optionsMenuEntry.Selected += delegate { ScreenManager.AddScreen(new OptionsMenuScreen()); };
            creditsMenuEntry.Selected += delegate { ScreenManager.AddScreen(new CreditsScreen()); };
            exitMenuEntry.Selected += exit_Selected;

            MenuEntries.Add(newGameMenuEntry);
            MenuEntries.Add(loadGameMenuEntry);
            MenuEntries.Add(optionsMenuEntry);
            MenuEntries.Add(creditsMenuEntry);
            MenuEntries.Add(exitMenuEntry);
        }

        /// <summary>
        /// A chosen slot is loaded into the shared save data, and play starts there.
        /// </summary>
        void OpenSaveSlots(bool loadGame)
        {
            SaveSlotMenuScreen saveSlotMenuScreen = new SaveSlotMenuScreen(loadGame);
            saveSlotMenuScreen.SlotSelected += delegate(object source, int slot)
            {
                // New Game and Load Game both call Load on the chosen slot. Play starts only when
                // it returns true.
                if (BeingGlobals.saveGameData.Load(slot))
                    ScreenManager.AddScreen(new GameplayScreen(BeingGlobals.playerIndex));
            };
            ScreenManager.AddScreen(saveSlotMenuScreen);
        }

        void exit_Selected(object sender, EventArgs e)
        {
            MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen("Really exit the game?");
            // The game exits only on OK.
            confirmExitMessageBox.OK += delegate { ScreenManager.Game.Exit(); };
            ScreenManager.AddScreen(confirmExitMessageBox);
        }

        /// <summary>
        /// Cancel goes back to the start screen.
        /// </summary>
        protected override void OnCancel()
        {
            ExitScreen();
        }
    }
}
