// Stand-in for the Android host (Android.App, Android.Content, Android.OS): an activity that
// starts other screens, the application's context with its vibrator, intents and bundles. Each
// call prints what it does on one line. The namespaces that the game names without using
// anything from them are declared here as well.
using System;
using InvadersAndroidGame;

namespace Android.Content
{
    /// <summary>
    /// The context that system services are asked for.
    /// </summary>
    public class Context
    {
        public const string VibratorService = "vibrator";

        public object GetSystemService(string i_Name)
        {
            return i_Name == VibratorService ? new Android.OS.Vibrator() : null;
        }
    }

    /// <summary>
    /// A request to open another screen.
    /// </summary>
    public class Intent
    {
        private readonly string r_Action;

        public Intent(string i_Action)
        {
            r_Action = i_Action;
        }

        public string Action
        {
            get { return r_Action; }
        }
    }
}

namespace Android.OS
{
    /// <summary>
    /// The state an activity is created with.
    /// </summary>
    public class Bundle
    {
    }

    /// <summary>
    /// The device's vibrator.
    /// </summary>
    public class Vibrator
    {
        public void Vibrate(long i_Milliseconds)
        {
            Console.WriteLine("Vibrator: vibrate {0} ms", i_Milliseconds);
        }
    }
}

namespace Android.App
{
    using Android.Content;
    using Android.OS;

    /// <summary>
    /// A screen of the app.
    /// </summary>
    public class Activity : Context
    {
        public void StartActivityForResult(Intent i_Intent, int i_RequestCode)
        {
            Console.WriteLine("Activity: start {0} for result {1}", i_Intent.Action, i_RequestCode);
        }

        protected virtual void OnCreate(Bundle i_SavedInstanceState)
        {
            Console.WriteLine("Activity: create {0}", GetType().Name);
        }

        /// <summary>
        /// What the system calls to create the activity.
        /// </summary>
        internal void PerformCreate(Bundle i_SavedInstanceState)
        {
            OnCreate(i_SavedInstanceState);
        }
    }

    /// <summary>
    /// The running app.
    /// </summary>
    public static class Application
    {
        private static readonly Context sr_Context = new Context();

        public static Context Context
        {
            get { return sr_Context; }
        }
    }

    /// <summary>
    /// Android's launcher: it creates the app's main activity, as a tap on the app's icon does.
    /// </summary>
    public static class Launcher
    {
        public static void Main()
        {
            new Activity1().PerformCreate(null);
        }
    }
}

namespace Android.Views
{
}

namespace Android.Runtime
{
}

namespace Android.Widget
{
}

namespace Android.Hardware
{
}

namespace Android.Gms.Games.LeaderBoard
{
}

namespace Microsoft.Xna.Framework.GamerServices
{
}
