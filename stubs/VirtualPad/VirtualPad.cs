// Stands in for an Xbox 360 controller on a machine that has none: an SDL virtual game
// controller driven from the keyboard. Arrow keys move the left thumbstick, Enter is A,
// Escape is B and Tab is Start. MonoGame opens it like any plugged-in pad, as PlayerIndex.One.
using System;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace OctogenarianVIP
{
    /// <summary>
    /// Starts the game with the keyboard-driven virtual controller added to its components.
    /// </summary>
    static class VirtualPadProgram
    {
        static void Main(string[] args)
        {
            using (OctogenarianVIPGame game = new OctogenarianVIPGame())
            {
                game.Components.Add(new VirtualPad(game));
                game.Run();
            }
        }
    }

    /// <summary>
    /// A virtual game controller in the SDL library MonoGame loaded, whose left stick and
    /// buttons follow the keyboard every frame.
    /// </summary>
    public class VirtualPad : GameComponent
    {
        #region SDL

        // The name MonoGame loads SDL by, so these calls reach the copy already in the process.
        const string SDL = "libSDL2-2.0.so.0";

        const int SDL_JOYSTICK_TYPE_GAMECONTROLLER = 1;

        // SDL_GameControllerAxis and SDL_GameControllerButton values.
        const int AXIS_LEFTX = 0;
        const int AXIS_LEFTY = 1;
        const int BUTTON_A = 0;
        const int BUTTON_B = 1;
        const int BUTTON_START = 6;

        [DllImport(SDL)]
        static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);

        [DllImport(SDL)]
        static extern IntPtr SDL_JoystickOpen(int deviceIndex);

        [DllImport(SDL)]
        static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);

        [DllImport(SDL)]
        static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);

        [DllImport(SDL)]
        static extern void SDL_JoystickUpdate();

        [DllImport(SDL)]
        static extern IntPtr SDL_GetError();

        #endregion

        IntPtr joystick;

        /// <summary>
        /// Updates before the game's other components, so a key and the pad press it makes are
        /// both new in the same frame and count as one press.
        /// </summary>
        public VirtualPad(Game game)
            : base(game)
        {
            UpdateOrder = -1;
        }

        /// <summary>
        /// Attaches and opens the virtual controller; the Game constructor has started SDL by now.
        /// </summary>
        public override void Initialize()
        {
            int deviceIndex = SDL_JoystickAttachVirtual(SDL_JOYSTICK_TYPE_GAMECONTROLLER, 6, 15, 0);
            if (deviceIndex < 0)
                throw new InvalidOperationException("SDL_JoystickAttachVirtual: " + Marshal.PtrToStringUTF8(SDL_GetError()));
            joystick = SDL_JoystickOpen(deviceIndex);
            base.Initialize();
        }

        /// <summary>
        /// Copies the arrow keys to the left stick and Enter, Escape and Tab to A, B and Start.
        /// SDL's Y axis grows downward, so Up is the negative end. SDL_JoystickUpdate makes the
        /// new values readable at once instead of at the next event pump.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            KeyboardState keys = Keyboard.GetState();

            SDL_JoystickSetVirtualAxis(joystick, AXIS_LEFTX, Axis(keys, Keys.Left, Keys.Right));
            SDL_JoystickSetVirtualAxis(joystick, AXIS_LEFTY, Axis(keys, Keys.Up, Keys.Down));
            SDL_JoystickSetVirtualButton(joystick, BUTTON_A, Button(keys, Keys.Enter));
            SDL_JoystickSetVirtualButton(joystick, BUTTON_B, Button(keys, Keys.Escape));
            SDL_JoystickSetVirtualButton(joystick, BUTTON_START, Button(keys, Keys.Tab));
            SDL_JoystickUpdate();

            base.Update(gameTime);
        }

        static short Axis(KeyboardState keys, Keys negative, Keys positive)
        {
            int value = 0;
            if (keys.IsKeyDown(negative))
                value -= 32768;
            if (keys.IsKeyDown(positive))
                value += 32767;
            return (short)value;
        }

        static byte Button(KeyboardState keys, Keys key)
        {
            return keys.IsKeyDown(key) ? (byte)1 : (byte)0;
        }
    }
}
