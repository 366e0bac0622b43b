/*
 * Attaches an SDL2 virtual joystick to the SDL library that MonoGame loads and opens it, so the
 * game sees a controller whose buttons and axes the tests set directly. The constructor creates
 * and opens the device, and Set, Axis and Reset then write its state through that one handle.
 */
using System;
using System.Runtime.InteropServices;

namespace Carrum.Tests
{
    /// <summary>
    /// A game controller attached through MonoGame's own SDL as a virtual joystick.
    /// </summary>
    public sealed class VirtualPad
    {
        /// <summary>
        /// Button numbers follow SDL's game controller button order; 5, the guide button, has no
        /// constant.
        /// </summary>
        public const int A = 0, B = 1, X = 2, Y = 3, Back = 4, Start = 6, LeftStick = 7, RightStick = 8,
            LeftShoulder = 9, RightShoulder = 10, DPadUp = 11, DPadDown = 12, DPadLeft = 13, DPadRight = 14;
        /// <summary>
        /// Axis numbers follow SDL's game controller axis order, with signed 16-bit values and 0 at
        /// rest.
        /// </summary>
        public const int LeftX = 0, LeftY = 1, RightX = 2, RightY = 3, LeftTrigger = 4, RightTrigger = 5;

        /// <summary>
        /// The library name is resolved at run time, so the pad joins the SDL instance that the
        /// game already reads input from.
        /// </summary>
        const string Sdl = "libSDL2-2.0.so.0";

        /// <summary>
        /// Sequential layout keeps each field in SDL's declared order, so the struct can be passed
        /// by reference to SDL_JoystickAttachVirtualEx.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        struct VirtualJoystickDesc
        {
            public ushort version, type, naxes, nbuttons, nhats, vendor_id, product_id, padding;
            public uint button_mask, axis_mask;
            public IntPtr name, userdata, Update, SetPlayerIndex, Rumble, RumbleTriggers, SetLED, SendEffect;
        }

        [DllImport(Sdl)] static extern int SDL_JoystickAttachVirtualEx(ref VirtualJoystickDesc desc);
        [DllImport(Sdl)] static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport(Sdl)] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport(Sdl)] static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);

        readonly IntPtr joystick;

        public VirtualPad(ushort product = 1)
        {
            // The device has 15 buttons and 6 axes, and the masks 0x7FFF and 0x3F set exactly the
            // 15 and 6 low bits; the product value gives each pad its own id and name.
            var desc = new VirtualJoystickDesc
            {
                version = 1, type = 1, naxes = 6, nbuttons = 15, vendor_id = 0x1234, product_id = product,
                button_mask = 0x7FFF, axis_mask = 0x3F, name = Marshal.StringToHGlobalAnsi("Virtual pad " + product),
            };
            // SDL returns the new device index, or a negative value when it cannot attach the pad.
            int index = SDL_JoystickAttachVirtualEx(ref desc);
            if (index < 0) throw new InvalidOperationException("SDL refused the virtual pad.");
            joystick = SDL_JoystickOpen(index);
        }

        public void Set(int button, bool down) => SDL_JoystickSetVirtualButton(joystick, button, (byte)(down ? 1 : 0));

        public void Axis(int axis, short value) => SDL_JoystickSetVirtualAxis(joystick, axis, value);

        /// <summary>Every button up, every stick and trigger at rest.</summary>
        public void Reset()
        {
            // The loops cover the 15 buttons and 6 axes that the constructor declares.
            for (int button = 0; button < 15; button++) Set(button, false);
            for (int axis = 0; axis < 6; axis++) Axis(axis, 0);
        }
    }
}
