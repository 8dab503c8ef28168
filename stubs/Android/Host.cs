// Stand-in for the Android host's start of the app: Android creates the activity whose
// ActivityAttribute says MainLauncher and calls its OnCreate, then its OnResume.
using System;
using System.Linq;
using System.Reflection;

namespace Android.App
{
    public static class Host
    {
        public static void Main()
        {
            Launch().PerformResume();
        }

        /// <summary>
        /// Creates the MainLauncher activity and calls its OnCreate(null).
        /// </summary>
        public static Activity Launch()
        {
            Type launcher = typeof(Host).Assembly.GetTypes()
                .Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var activity = (Activity)Activator.CreateInstance(launcher);
            activity.PerformCreate(null);
            return activity;
        }
    }
}
