// Stand-in for the Android host (Mono.Android), namespaces Android.OS, Android.Runtime and
// Android.Views: the members the game calls.
using System;
using System.Linq;
using Android.App;
using Android.Content.Res;

namespace Android.OS
{
    public class Bundle
    {
    }

    public static class Process
    {
        public static int MyPid() => Environment.ProcessId;

        /// <summary>
        /// Ends the process; for this process's own id, this program ends.
        /// </summary>
        public static void KillProcess(int pid)
        {
            if (pid == MyPid())
                Environment.Exit(0);
            System.Diagnostics.Process.GetProcessById(pid).Kill();
        }
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public class GeneratedEnumAttribute : Attribute
    {
    }

    public static class ResourceIdManager
    {
        static bool updated;

        /// <summary>
        /// Calls the application's Resource.UpdateIdValues, once.
        /// </summary>
        public static void UpdateIdValues()
        {
            if (updated)
                return;
            updated = true;
            typeof(ResourceIdManager).Assembly.GetTypes()
                .Single(t => t.Name == "Resource" && t.GetMethod("UpdateIdValues") != null)
                .GetMethod("UpdateIdValues").Invoke(null, null);
        }
    }
}

namespace Android.Views
{
    /// <summary>
    /// The game's view wraps the game's window: when the window's client size changes, the
    /// activity showing the view gets OnConfigurationChanged, as Android calls it on a change of
    /// screen size.
    /// </summary>
    public class View
    {
        internal Activity Activity { get; set; }

        public View(Microsoft.Xna.Framework.Game game)
        {
            game.Window.ClientSizeChanged += (sender, e) => Activity?.OnConfigurationChanged(new Configuration());
        }
    }
}
