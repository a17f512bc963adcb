using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Being
{
    /// <summary>
    /// A menu screen holding a list of menu entries.
    /// </summary>
    public abstract class MenuScreen : GameScreen
    {
        /// <summary>
        /// Position where the menu is drawn, relative to the top-left corner of the screen.
        /// </summary>
        Vector2 position = Vector2.Zero;
        /// <summary>
        /// For text entries this is the anchor of the first entry; each following entry sits one
        /// Height lower.
        /// </summary>
        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }


        /// <summary>
        /// The list of menu entries associated with this menu.
        /// </summary>
        List<MenuEntry> menuEntries = new List<MenuEntry>();

        /// <summary>
        /// The list of menu entries associated with this menu.
        /// </summary>
        public IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }


        /// <summary>
        /// The index of the menu entry in the MenuEntries list that is currently selected (highlighted.)
        /// </summary>
        protected int selectedEntry = 0;


        /// <summary>
        /// Constructor.
        /// </summary>
        public MenuScreen()
        {
            // Half-second transitions; subclasses may set their own afterwards.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        /// <summary>
        /// Responds to user input, changing the selected entry and accepting or cancelling the menu.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Move to the previous menu selection?
            if (input.IsMenuUp(BeingGlobals.playerIndex))
                DecrementSelection();

            // Move to the next menu selection?
            if (input.IsMenuDown(BeingGlobals.playerIndex))
                IncrementSelection();

            // Accept or cancel the menu?
            if (input.IsMenuSelect(BeingGlobals.playerIndex))
            {
                // Select is checked first, so a frame with both select and cancel only selects.
                OnSelectEntry(selectedEntry);
            }
            else if (input.IsMenuCancel(BeingGlobals.playerIndex))
            {
                OnCancel();
            }
        }

        protected void DecrementSelection() {
            // Choose the previous enabled menu entry.
            int initialIndex = selectedEntry;
            // Wraps from the first entry to the last and skips disabled ones. If no other entry is
            // enabled, the loop ends back at the starting index. Expects at least one entry, since
            // an empty list makes the index -1.
            do {
                selectedEntry--;

                if (selectedEntry < 0)
                    selectedEntry = menuEntries.Count - 1;

                if (menuEntries[selectedEntry].Enabled)
                    break;

            } while (initialIndex != selectedEntry); // Break of infinite loop. Some entries possibly all are disabled    
        }

        protected void IncrementSelection() {
            // Choose the next enabled menu entry.
            int initialIndex = selectedEntry;
            // Same walk forwards, wrapping from the last entry to the first.
            do {
                selectedEntry++;

                if (selectedEntry >= menuEntries.Count)
                    selectedEntry = 0;

                if (menuEntries[selectedEntry].Enabled)
                    break;

            } while (initialIndex != selectedEntry); // Break of infinite loop. Some entries possibly all are disabled            
        }

        /// <summary>
        /// Updates the menu.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // If the current menu item is not enabled, find one that is.
            if (MenuEntries.Count > 0 && !MenuEntries[selectedEntry].Enabled) {
                // Moves off a disabled selection, such as index 0 when the first entry is
                // disabled; if every entry is disabled the selection stays where it was.
                IncrementSelection();
            }

            // Update each nested MenuEntry object.
            for (int i = 0; i < menuEntries.Count; i++)
            {   
                // Entries only count as selected while this screen is active, so a covered menu
                // shows no highlight and its fade runs down.
                bool isSelected = IsActive && (i == selectedEntry);
                menuEntries[i].Update(isSelected, gameTime);
            }
        }

        /// <summary>
        /// Handle the actual drawing of the menu.
        /// Without this method, it's easy to forget to call spriteBatch.Begin()/End()
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Make sure our entries are in the right place before we draw them.
            Vector2 position = Position;

            // One Begin/End pair wraps all entries, so entry Draw methods must not call Begin or
            // End themselves.
            this.ScreenManager.SpriteBatch.Begin();

            // Draw each menu entry in turn.
            for (int i = 0; i < MenuEntries.Count; i++)
            {
                MenuEntry menuEntry = MenuEntries[i];

                bool isSelected = IsActive && (i == selectedEntry);

                menuEntry.Draw(this.ScreenManager.SpriteBatch, position, isSelected, gameTime);

                position.Y += menuEntry.Height;
            }

            this.ScreenManager.SpriteBatch.End();
        }

        /// <summary>
        /// Called when the user makes a selection (presses button A or Enter, typically.)
        /// If you override this method, you must call the base class method for it to raise its attached events.
        /// </summary>
        protected virtual void OnSelectEntry(int entryIndex)
        {
            menuEntries[selectedEntry].HandleSelection();
        }

        /// <summary>
        /// Handler for when the user has canceled the menu.
        /// This method is an event handler method.
        /// </summary>
        protected void OnCancel(Object sender, System.EventArgs e)
        {
            // Lets OnCancel be attached directly to a MenuEntry.Selected event.
            OnCancel();
        }

        /// <summary>
        /// Called when the user cancels the menu.
        /// </summary>
        protected abstract void OnCancel();
    }
}
