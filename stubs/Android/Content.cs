// Stand-in for the Android host (Mono.Android), namespaces Android.Content, Android.Content.PM,
// Android.Content.Res and Android.Net: the members the game calls.
using System;
using System.IO;
using System.Xml.Linq;

namespace Android.Content
{
    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";

        public string Action { get; }
        public Android.Net.Uri Data { get; }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }
    }
}

namespace Android.Content.PM
{
    public class PackageManager
    {
        static readonly XNamespace android = "http://schemas.android.com/apk/res/android";

        /// <summary>
        /// The manifest element of Properties/AndroidManifest.xml, next to the program.
        /// </summary>
        internal XElement Manifest =>
            XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Properties", "AndroidManifest.xml")).Root;

        /// <summary>
        /// Ignores flags and echoes any package name, reading versionName from this program's
        /// manifest; Android throws NameNotFoundException for a package not installed.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            return new PackageInfo
            {
                PackageName = packageName,
                VersionName = (string)Manifest.Attribute(android + "versionName")
            };
        }
    }

    public class PackageInfo
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
    }

    public enum LaunchMode { SingleInstance = 3 }

    public enum ScreenOrientation { Landscape = 0 }

    [Flags]
    public enum ConfigChanges { Keyboard = 0x10, KeyboardHidden = 0x20, ScreenSize = 0x400 }
}

namespace Android.Content.Res
{
    public class AssetManager
    {
        /// <summary>
        /// Opens Assets/name next to the program; a missing asset throws.
        /// </summary>
        public Stream Open(string fileName)
        {
            return File.OpenRead(Path.Combine(AppContext.BaseDirectory, "Assets", fileName));
        }
    }

    /// <summary>
    /// Empty here; Android's Configuration carries the new orientation and screen size.
    /// </summary>
    public class Configuration
    {
    }
}

namespace Android.Net
{
    public class Uri
    {
        readonly string uriString;

        Uri(string uriString)
        {
            this.uriString = uriString;
        }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public override string ToString() => uriString;
    }
}
