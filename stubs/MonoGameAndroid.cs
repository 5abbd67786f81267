// Stand-in for MonoGame for Android: the game activity that makes itself Game.Activity, and the
// device's touch screen. Here the left mouse button pressed, moved and released in the window is
// passed on to TouchPanel as a touch pressed, moved and released at that point; TouchPanel then
// honours the game's EnableMouseTouchPoint and EnableMouseGestures, which DesktopGL ignores.
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Android.OS;
using Microsoft.Xna.Framework.Input.Touch;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// The activity that a game runs in.
    /// </summary>
    public class AndroidGameActivity : Android.App.Activity
    {
        private const string k_Sdl = "libSDL2-2.0.so.0";
        private const uint k_MouseMotion = 0x400;
        private const uint k_MouseButtonDown = 0x401;
        private const uint k_MouseButtonUp = 0x402;
        private const byte k_LeftButton = 1;
        private static readonly SdlEventFilter sr_TouchScreen = onSdlEvent;
        private static readonly MethodInfo sr_AddTouchEvent = typeof(TouchPanel).GetMethod("AddEvent", BindingFlags.NonPublic | BindingFlags.Static, null, new[] { typeof(int), typeof(TouchLocationState), typeof(Vector2), typeof(bool) }, null);
        private static int s_TouchId;
        private static bool s_IsTouching;

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int SdlEventFilter(IntPtr i_UserData, IntPtr i_Event);

        [DllImport(k_Sdl, CallingConvention = CallingConvention.Cdecl)]
        private static extern void SDL_AddEventWatch(SdlEventFilter i_Filter, IntPtr i_UserData);

        protected override void OnCreate(Bundle i_SavedInstanceState)
        {
            base.OnCreate(i_SavedInstanceState);
            Game.Activity = this;
            SDL_AddEventWatch(sr_TouchScreen, IntPtr.Zero);
            Console.WriteLine("AndroidGameActivity: the left mouse button is the touch screen");
        }

        /// <summary>
        /// Called by SDL on the game's thread for every window event. Mouse events hold the button
        /// at byte 16 and the pointer's x and y at bytes 20 and 24.
        /// </summary>
        private static int onSdlEvent(IntPtr i_UserData, IntPtr i_Event)
        {
            uint type = (uint)Marshal.ReadInt32(i_Event);
            bool isLeftButton = Marshal.ReadByte(i_Event, 16) == k_LeftButton;
            Vector2 position = new Vector2(Marshal.ReadInt32(i_Event, 20), Marshal.ReadInt32(i_Event, 24));
            if (type == k_MouseButtonDown && isLeftButton)
            {
                s_TouchId++;
                s_IsTouching = true;
                addTouchEvent(TouchLocationState.Pressed, position);
            }
            else if (type == k_MouseMotion && s_IsTouching)
            {
                addTouchEvent(TouchLocationState.Moved, position);
            }
            else if (type == k_MouseButtonUp && isLeftButton && s_IsTouching)
            {
                s_IsTouching = false;
                addTouchEvent(TouchLocationState.Released, position);
            }

            return 1;
        }

        private static void addTouchEvent(TouchLocationState i_State, Vector2 i_Position)
        {
            sr_AddTouchEvent.Invoke(null, new object[] { s_TouchId, i_State, i_Position, true });
        }
    }

    /// <summary>
    /// MonoGame for Android's Game.Activity.
    /// </summary>
    public static class AndroidGameExtensions
    {
        private static AndroidGameActivity s_Activity;

        extension(Game)
        {
            public static AndroidGameActivity Activity
            {
                get { return s_Activity; }
                set { s_Activity = value; }
            }
        }
    }
}
