using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Being
{
    /// <summary>
    /// Reads the keyboard and the four gamepads each frame, and tells new presses from held ones.
    /// </summary>
    public class InputState
    {
        public const int MaxInputs = 4;

        public KeyboardState CurrentKeyboardState;
        public KeyboardState LastKeyboardState;
        /// <summary>
        /// The arrays are readonly, but their elements are rewritten on every Update.
        /// </summary>
        public readonly GamePadState[] CurrentGamePadStates = new GamePadState[MaxInputs];
        public readonly GamePadState[] LastGamePadStates = new GamePadState[MaxInputs];

        public void Update()
        {
            // The old state is copied before the new one is read, so a press counts as new for
            // exactly one Update. Calling Update twice in a frame would lose presses.
            LastKeyboardState = CurrentKeyboardState;
            CurrentKeyboardState = Keyboard.GetState();
            for (int i = 0; i < MaxInputs; i++)
            {
                LastGamePadStates[i] = CurrentGamePadStates[i];
                // Indexes 0 to 3 cast to PlayerIndex One to Four.
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);
            }
        }

        /// <summary>
        /// The keyboard is one for all players, so the player index is not used for keys.
        /// </summary>
        public bool IsNewKeyPress(Keys key, PlayerIndex playerIndex)
        {
            return CurrentKeyboardState.IsKeyDown(key) && LastKeyboardState.IsKeyUp(key);
        }

        /// <summary>
        /// A new press of the button on any of the four pads.
        /// </summary>
        public bool IsNewButtonPress(Buttons button)
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                if (IsNewButtonPress(button, (PlayerIndex)i))
                    return true;
            }
            return false;
        }

        public bool IsNewButtonPress(Buttons button, PlayerIndex playerIndex)
        {
            // The index must be 0 to 3, or the array access throws.
            int i = (int)playerIndex;
            return CurrentGamePadStates[i].IsButtonDown(button) && LastGamePadStates[i].IsButtonUp(button);
        }

        public bool IsMenuSelect(PlayerIndex playerIndex)
        {
            // Keyboard presses count for whatever playerIndex is passed, so the keyboard acts for
            // any player.
            return IsNewKeyPress(Keys.Space, playerIndex) ||
                   IsNewKeyPress(Keys.Enter, playerIndex) ||
                   IsNewButtonPress(Buttons.A, playerIndex) ||
                   IsNewButtonPress(Buttons.Start, playerIndex);
        }

        public bool IsMenuCancel(PlayerIndex playerIndex)
        {
            return IsNewKeyPress(Keys.Escape, playerIndex) ||
                   IsNewButtonPress(Buttons.B, playerIndex) ||
                   IsNewButtonPress(Buttons.Back, playerIndex);
        }

        public bool IsMenuUp(PlayerIndex playerIndex)
        {
            // Thumbstick directions are read as buttons, so they count as new only on the frame
            // the stick passes the threshold.
            return IsNewKeyPress(Keys.Up, playerIndex) ||
                   IsNewButtonPress(Buttons.DPadUp, playerIndex) ||
                   IsNewButtonPress(Buttons.LeftThumbstickUp, playerIndex);
        }

        public bool IsMenuDown(PlayerIndex playerIndex)
        {
            return IsNewKeyPress(Keys.Down, playerIndex) ||
                   IsNewButtonPress(Buttons.DPadDown, playerIndex) ||
                   IsNewButtonPress(Buttons.LeftThumbstickDown, playerIndex);
        }
    }
}
