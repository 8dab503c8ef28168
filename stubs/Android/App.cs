// Stand-in for the Android host (Mono.Android), namespace Android.App: the members the game calls.
// No Android device runs here. The host is this process: it reads the package facts from
// Properties/AndroidManifest.xml and the assets from Assets/, both next to the program.
using System;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    public class Activity
    {
        public AssetManager Assets { get; } = new AssetManager();
        public PackageManager PackageManager { get; } = new PackageManager();
        public string PackageName => (string)PackageManager.Manifest.Attribute("package");

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) { }
        public virtual void OnConfigurationChanged(Configuration newConfig) { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }

        /// <summary>
        /// Shows the view: from now on its changes of size reach this activity.
        /// </summary>
        public void SetContentView(View view)
        {
            view.Activity = this;
        }

        /// <summary>
        /// No other app exists here to take the intent, so its action and URI go to standard output.
        /// </summary>
        public void StartActivity(Intent intent)
        {
            Console.WriteLine(intent.Action + " " + intent.Data);
        }

        // The calls that Android makes on an activity it starts.
        internal void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);
        internal void PerformResume() => OnResume();
    }

    public enum Result { Canceled = 0, Ok = -1 }

    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool AlwaysRetainTaskState { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }
}
