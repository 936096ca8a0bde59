// Stand-in for Android's app model (Mono.Android: Android.App, Android.Content, Android.OS, Android.Runtime):
// the types the app and the other stand-ins name. Nothing here talks to a real device.
// For the device stand-in: Application.Launch(assembly) starts the app's MainLauncher activity as
// Android would (create, OnCreate, OnStart, OnResume); Activity.IsFinishing tells that the
// app closed itself (back on the root page). Permissions: the device grants exactly what the app's
// manifest (Properties/AndroidManifest.xml, embedded in the app assembly) asks for.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;

namespace Java.Lang
{
    public class Object
    {
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public class GeneratedEnumAttribute : Attribute
    {
    }
}

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";
        static readonly Dictionary<string, Java.Lang.Object> services = new Dictionary<string, Java.Lang.Object>
        {
            [InputMethodService] = new Android.Views.InputMethods.InputMethodManager()
        };

        public virtual ContentResolver ContentResolver => ContentResolver.Device;

        public virtual Java.Lang.Object GetSystemService(string name) => services.TryGetValue(name, out var s) ? s : null;
    }
}

namespace Android.OS
{
    /// <summary>Saved instance state handed to OnCreate; empty on a first start.</summary>
    public class Bundle
    {
    }

    public enum BuildVersionCodes
    {
        Lollipop = 21,
        R = 30
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>The device runs Android 11.</summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.R;
        }
    }

    public interface IBinder
    {
    }

    public class Binder : Java.Lang.Object, IBinder
    {
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string Internet = "android.permission.INTERNET";
            public const string AccessNetworkState = "android.permission.ACCESS_NETWORK_STATE";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
        public Android.Views.SoftInput WindowSoftInputMode { get; set; }
    }

    /// <summary>The application object; holds the app's manifest once an activity of the app is launched.</summary>
    public class Application : Android.Content.Context
    {
        public static Android.Content.Context Context { get; } = new Application();

        static Assembly app;
        static string[] permissions;

        /// <summary>The permissions the app's manifest asks for.</summary>
        public static IReadOnlyCollection<string> ManifestPermissions => permissions ??= LoadPermissions();

        internal static void Register(Assembly appAssembly) => app ??= appAssembly;

        static string[] LoadPermissions()
        {
            var name = app?.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith("AndroidManifest.xml"));
            if (name == null)
                return new string[0];
            XNamespace android = "http://schemas.android.com/apk/res/android";
            using var stream = app.GetManifestResourceStream(name);
            return XDocument.Load(stream).Descendants("uses-permission").Select(e => (string)e.Attribute(android + "name")).ToArray();
        }

        /// <summary>Starts the activity marked MainLauncher = true in the app assembly, as the launcher would.</summary>
        public static Activity Launch(Assembly app)
        {
            var type = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var activity = (Activity)Activator.CreateInstance(type);
            activity.PerformCreate(new Android.OS.Bundle());
            activity.PerformStart();
            activity.PerformResume();
            return activity;
        }
    }

    public class Activity : Android.Content.Context
    {
        public Activity() => Application.Register(GetType().Assembly);

        public Android.Views.Window Window { get; } = new Android.Views.Window();

        /// <summary>True once the activity finished (e.g. back pressed on its root page).</summary>
        public bool IsFinishing { get; private set; }

        public void Finish() => IsFinishing = true;

        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart() { }
        protected virtual void OnResume() { }

        // The system's entry points into the activity's life.
        public void PerformCreate(Android.OS.Bundle savedInstanceState) => OnCreate(savedInstanceState);
        public void PerformStart() => OnStart();
        public void PerformResume() => OnResume();

        public virtual void OnBackPressed()
        {
            Finish();
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
        }

        /// <summary>Answers on the UI thread, later, as the permission dialog would.</summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            var results = permissions.Select(p => AndroidX.Core.Content.ContextCompat.CheckSelfPermission(this, p)).ToArray();
            var ui = SynchronizationContext.Current;
            if (ui != null)
                ui.Post(_ => OnRequestPermissionsResult(requestCode, permissions, results), null);
            else
                OnRequestPermissionsResult(requestCode, permissions, results);
        }
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static Android.Content.PM.Permission CheckSelfPermission(Android.Content.Context context, string permission) =>
            Android.App.Application.ManifestPermissions.Contains(permission) ? Android.Content.PM.Permission.Granted : Android.Content.PM.Permission.Denied;
    }
}

namespace AndroidX.Core.App
{
    public static class ActivityCompat
    {
        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode) => activity.RequestPermissions(permissions, requestCode);
    }
}
