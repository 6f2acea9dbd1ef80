using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace OctogenarianVIP.Tests
{
    /// <summary>
    /// Real input for the game's own GamePad and Keyboard reads: an SDL virtual controller that
    /// MonoGame opens as player one, and keys handed to MonoGame as its SDL key events hand them.
    /// </summary>
    static class TestInput
    {
        const string SDL = "libSDL2-2.0.so.0";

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

        // SDL_GameControllerButton order.
        static readonly Buttons[] buttonOrder =
        {
            Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Back, Buttons.BigButton, Buttons.Start,
        };

        static IntPtr joystick;

        /// <summary>
        /// Sets player one's pad: the left stick (Y up is positive, as MonoGame reports it) and the
        /// buttons held down; every other button is released.
        /// </summary>
        public static void Pad(Vector2 leftStick, params Buttons[] held)
        {
            if (joystick == IntPtr.Zero)
            {
                int deviceIndex = SDL_JoystickAttachVirtual(1, 6, 15, 0);
                joystick = SDL_JoystickOpen(deviceIndex);
                typeof(GamePad).GetMethod("AddDevice", BindingFlags.NonPublic | BindingFlags.Static)
                    .Invoke(null, new object[] { deviceIndex });
            }
            SDL_JoystickSetVirtualAxis(joystick, 0, (short)(leftStick.X * short.MaxValue));
            SDL_JoystickSetVirtualAxis(joystick, 1, (short)(-leftStick.Y * short.MaxValue));
            for (int i = 0; i < buttonOrder.Length; i++)
                SDL_JoystickSetVirtualButton(joystick, i, (byte)(Array.IndexOf(held, buttonOrder[i]) >= 0 ? 1 : 0));
            SDL_JoystickUpdate();
        }

        /// <summary>
        /// Sets the keys held down on the keyboard.
        /// </summary>
        public static void Keys(params Keys[] held)
        {
            typeof(Keyboard).GetMethod("SetKeys", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { new List<Keys>(held) });
        }
    }

    /// <summary>
    /// Input handed straight to a screen's HandleInput: states built for one frame.
    /// </summary>
    static class InputStates
    {
        /// <summary>
        /// A connected pad holding the given buttons (and the left stick, when given).
        /// </summary>
        internal static GamePadState Pad(Vector2 leftStick, params Buttons[] held)
        {
            return new GamePadState(new GamePadThumbSticks(leftStick, Vector2.Zero), new GamePadTriggers(),
                new GamePadButtons(held.Aggregate((Buttons)0, (all, b) => all | b)), new GamePadDPad());
        }

        /// <summary>
        /// One frame's input: the pads of players One to Four (default: not connected), and the
        /// keys player One has down; nothing was down the frame before.
        /// </summary>
        internal static InputState Input(GamePadState[] pads = null, params Keys[] keys)
        {
            InputState input = new InputState();
            input.CurrentKeyboardStates[0] = new KeyboardState(keys);
            for (int i = 0; pads != null && i < pads.Length; i++)
                input.CurrentGamePadStates[i] = pads[i];
            return input;
        }

        internal static InputState Press(PlayerIndex player, params Buttons[] held)
        {
            GamePadState[] pads = new GamePadState[4];
            pads[(int)player] = Pad(Vector2.Zero, held);
            return Input(pads);
        }
    }
}
