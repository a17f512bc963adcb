/*
 * Shows a popup list of five save slots and reports the chosen slot through SlotSelected before
 * closing. When loading, empty slots are disabled. When saving over a slot that has data, a
 * confirmation box opens first, and only its OK erases the old data and reports the slot. Cancel
 * closes the screen without raising SlotSelected. Entries slide in and out sideways, alternating
 * left and right.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace Being
{
    /// <summary>
    /// The save/load slot menu screen
    /// </summary>
    public class SaveSlotMenuScreen : MenuScreen
    {
        #region Fields

        /// <summary>
        /// Event handler
        /// </summary>
        public delegate void SlotEventHandler(object source, int slot);

        /// <summary>
        /// Event raised when slot is selected
        /// </summary>
        public event SlotEventHandler SlotSelected;

        /// <summary>
        /// Slot waiting for overwrite confirmation, read by messageBox_OK.
        /// </summary>
        int slot;
        /// <summary>
        /// True when picking a slot to load, false when picking one to save. It decides whether
        /// empty slots are disabled and whether overwriting needs confirmation.
        /// </summary>
        bool loadGame;

        SpriteFont font;
        #endregion

        #region Initialization
        /// <summary>
        /// Create menu
        /// </summary>
        /// <param name="loadGame">True to load a game, false to save a game</param>
        public SaveSlotMenuScreen(bool loadGame)
        {
            this.loadGame = loadGame;
            this.IsPopup = true;
            // X is the resting position the entries slide from; Y is where the first entry is
            // drawn.
            Position = new Vector2(640, 100);
            TransitionOnTime = TimeSpan.FromSeconds(1);
            TransitionOffTime = TimeSpan.FromSeconds(1);
        }

        /// <summary>
        /// Load graphics
        /// </summary>
        public override void LoadContent()
        {
            font = ScreenManager.Game.Content.Load<SpriteFont>("Fonts/menu");

            TextMenuEntry[] slots = new TextMenuEntry[5];

            // Indices 0 to 4 match the save data's slot numbers and the five handlers wired below.
            for (int i = 0; i < 5; i++)
            {
                slots[i] = new TextMenuEntry("Saved Game File " + i.ToString(), font, Alignment.Center);

                if (!BeingGlobals.saveGameData.Exists(i))
                {
                    slots[i].Text += " (empty)";
                    if (loadGame) slots[i].Enabled = false;
                }

                MenuEntries.Add(slots[i]);
            }

            slots[0].Selected += slot0_Selected;
            slots[1].Selected += slot1_Selected;
            slots[2].Selected += slot2_Selected;
            slots[3].Selected += slot3_Selected;
            slots[4].Selected += slot4_Selected;
        }
        #endregion

        #region Handle Input

        void ProcessSelection(int slotNumber)
        {
            // Confirmation is needed only when saving into a slot that already exists. Loading, or
            // saving to an empty slot, reports the slot at once.
            if (!loadGame && BeingGlobals.saveGameData.Exists(slotNumber))
            {
                MessageBoxScreen messageBox = new MessageBoxScreen("This will overwrite the old data.\n" +
                                                                   "Do you want to continue?");

                messageBox.OK += new EventHandler(messageBox_OK);

                // The pending slot is kept in a field because the OK handler receives no slot
                // number.
                slot = slotNumber;
                ScreenManager.AddScreen(messageBox);

                return;
            }

            if (SlotSelected != null) SlotSelected(this, slotNumber);
            ExitScreen();
        }

        void messageBox_OK(object sender, EventArgs e)
        {
            // Old data is erased before SlotSelected fires, so the handler finds the slot empty.
            BeingGlobals.saveGameData.Erase(slot);
            if (SlotSelected != null) SlotSelected(this, slot);
            ExitScreen();
        }

        void slot0_Selected(object sender, EventArgs e)
        {
            ProcessSelection(0);
        }

        void slot1_Selected(object sender, EventArgs e)
        {
            ProcessSelection(1);
        }

        void slot2_Selected(object sender, EventArgs e)
        {
            ProcessSelection(2);
        }

        void slot3_Selected(object sender, EventArgs e)
        {
            ProcessSelection(3);
        }

        void slot4_Selected(object sender, EventArgs e)
        {
            ProcessSelection(4);
        }
        #endregion
        #region Draw

        /// <summary>
        /// Custom draw method with slide transition.
        /// This looks cool, but probably should not be used in games with a lot of menu entries
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            Vector2 position = Position;

            // Darkens the screen behind the popup to four fifths of the transition alpha.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 4 / 5);

            // Draw each menu entry in turn.
            ScreenManager.SpriteBatch.Begin();

            for (int i = 0; i < MenuEntries.Count; i++)
            {
                // Offsets are staggered by index. With 5 entries and TransitionPosition 0.5, the
                // last entry's offset is 1 and the first's is (0.5 - 0.4) / 0.5 = 0.2, so lower
                // entries move earlier. At 0, every entry sits at Position.X.
                float transitionOffset = MathHelper.Clamp((TransitionPosition - 0.5f * (MenuEntries.Count - i - 1) / MenuEntries.Count) / .5f, 0, 1);

                // Even entries head toward x -250 and odd ones toward 1530, which is 250 past x
                // 1280.
                position.X = MathHelper.Lerp(Position.X, i % 2 == 0 ? -250 : 1280 + 250, transitionOffset);

                MenuEntry menuEntry = MenuEntries[i];

                bool isSelected = IsActive && (i == selectedEntry);

                menuEntry.Draw(ScreenManager.SpriteBatch, position, isSelected, gameTime);

                position.Y += menuEntry.Height;
            }

            ScreenManager.SpriteBatch.End();
        }
        #endregion
        #region Cancel
        protected override void OnCancel()
        {
            ExitScreen();
        }
        #endregion
    }
}
