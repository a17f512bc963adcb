// Stand-in for the Xbox 360 controller on a machine that has none. When no controller is connected
// at start, it attaches an SDL virtual game controller (6 axes, 15 buttons), which MonoGame sees as
// a connected GamePad, and sets its buttons each frame from the keyboard. A real controller, when
// one is connected at start, is left alone.
using System;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    public class VirtualGamePad : GameComponent
    {
        private const string Sdl = "libSDL2-2.0.so.0";
        private const int SDL_JOYSTICK_TYPE_GAMECONTROLLER = 1;

        [DllImport(Sdl)] private static extern int SDL_NumJoysticks();
        [DllImport(Sdl)] private static extern void SDL_JoystickUpdate();
        [DllImport(Sdl)] private static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
        [DllImport(Sdl)] private static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport(Sdl)] private static extern void SDL_JoystickClose(IntPtr joystick);
        [DllImport(Sdl)] private static extern int SDL_JoystickDetachVirtual(int deviceIndex);
        [DllImport(Sdl)] private static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport(Sdl)] private static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);

        // Keys in the order of SDL's game controller buttons: A, B, X, Y, Back, Guide, Start,
        // left stick, right stick, left shoulder, right shoulder, D-pad up, down, left, right.
        private static readonly Keys[][] ButtonKeys =
        {
            new[] { Keys.Space, Keys.Z }, new[] { Keys.X }, new[] { Keys.C }, new[] { Keys.V },
            new[] { Keys.Back }, new Keys[0], new[] { Keys.Enter }, new Keys[0], new Keys[0],
            new[] { Keys.Q }, new[] { Keys.E },
            new[] { Keys.Up }, new[] { Keys.Down }, new[] { Keys.Left }, new[] { Keys.Right },
        };

        // Axes 4 and 5 are the left and right triggers.
        private static readonly Keys[] TriggerKeys = { Keys.D1, Keys.D2 };

        private IntPtr joystick;
        private int deviceIndex;

        public VirtualGamePad(Game game)
            : base(game)
        {
        }

        public override void Initialize()
        {
            base.Initialize();
            if (SDL_NumJoysticks() > 0)
                return;
            deviceIndex = SDL_JoystickAttachVirtual(SDL_JOYSTICK_TYPE_GAMECONTROLLER, 6, ButtonKeys.Length, 0);
            if (deviceIndex >= 0)
                joystick = SDL_JoystickOpen(deviceIndex);
        }

        /// <summary>
        /// Takes the virtual controller away again.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (joystick != IntPtr.Zero)
            {
                SDL_JoystickClose(joystick);
                SDL_JoystickDetachVirtual(deviceIndex);
                joystick = IntPtr.Zero;
            }
            base.Dispose(disposing);
        }

        public override void Update(GameTime gameTime)
        {
            if (joystick == IntPtr.Zero)
                return;
            KeyboardState keyboard = Keyboard.GetState();
            for (int button = 0; button < ButtonKeys.Length; button++)
            {
                bool down = Array.Exists(ButtonKeys[button], key => keyboard.IsKeyDown(key));
                SDL_JoystickSetVirtualButton(joystick, button, (byte)(down ? 1 : 0));
            }
            for (int trigger = 0; trigger < TriggerKeys.Length; trigger++)
                SDL_JoystickSetVirtualAxis(joystick, 4 + trigger, keyboard.IsKeyDown(TriggerKeys[trigger]) ? short.MaxValue : short.MinValue);
            // Applied now, so the screens read the pad and the keyboard of the same frame.
            SDL_JoystickUpdate();
        }
    }
}
