// Device stand-in: plays Android's part for the app. DeviceHost.Start launches the app's
// MainLauncher activity as Android would; the Session is then the screen (Screen) and the touch
// (Commands): Send runs one command, lets the UI loop run until idle and returns the screen.
//
// Limits: Xamarin.Forms and the plugins keep static state (Application.Current,
// DependencyService, Device.PlatformServices, MessagingCenter, the plugins' Current objects), so
// a process hosts one app, started once. Drive the session from one thread (the UI thread: each
// call pumps the UI loop on it).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace DeviceStandIn
{
    public static class DeviceHost
    {
        public const string DefaultPortal = "http://127.0.0.1:5080/renlelio/";
        /// <summary>The Android app project's assembly, where the launcher activity is.</summary>
        public static string AppAssembly = "renlelio";

        /// <summary>Starts the app with the portal's address and the device's storage folder from the environment, else the defaults.</summary>
        public static Session Start(TextWriter output)
        {
            var portal = new Uri(Environment.GetEnvironmentVariable("SCHOOL_PORTAL_URL") ?? DefaultPortal);
            var deviceDir = Path.GetFullPath(Environment.GetEnvironmentVariable("DEVICE_DIR") ?? "device");
            Directory.CreateDirectory(deviceDir);
            Environment.SetEnvironmentVariable("DEVICE_DIR", deviceDir);
            sollaRia.Common.ServiceConstants.SchoolListURL = portal.ToString();
            sollaRia.App.systemURL = portal.ToString(); // the default school server, before a school code is chosen
            sollaRia.Common.ServiceConstants.RemoteHost = portal.Host;
            sollaRia.Common.ServiceConstants.RemotePort = portal.Port;
            var s = new Session(output);
            s.Launch(Assembly.Load(AppAssembly));
            return s;
        }
    }

    public sealed class Session
    {
        readonly TextWriter output;
        readonly Dictionary<string, object> seen = new Dictionary<string, object>();
        readonly List<string> notes = new List<string>();
        Page lastPage;
        public Android.App.Activity Activity { get; private set; }
        /// <summary>The screen last printed.</summary>
        public Screen Screen { get; private set; }

        internal Session(TextWriter output)
        {
            this.output = output;
        }

        internal void Launch(Assembly app)
        {
            Screen.App.Add(app);
            Do(() => Activity = Android.App.Application.Launch(app));
            if (Application.Current != null)
                Screen.App.Add(Application.Current.GetType().Assembly);
            Print(null);
        }

        /// <summary>Runs one command line; returns the screen printed after it.</summary>
        public string Send(string command)
        {
            string error = null;
            Do(() => error = Commands.Run(this, command.Trim()));
            return Print(error);
        }

        /// <summary>Runs a touch on the UI loop, then the loop until idle (or for wait); a crash goes on the next screen, not thrown.</summary>
        internal void Do(Action touch, TimeSpan? wait = null)
        {
            var before = SynchronizationContext.Current;
            if (HeadlessPlatform.Loop != null)
                SynchronizationContext.SetSynchronizationContext(HeadlessPlatform.Loop);
            try
            {
                try
                {
                    touch();
                }
                catch (Exception e)
                {
                    Crash(e);
                }
                for (int i = 0; ; i++)
                    try
                    {
                        if (!Hooks.Pump(wait))
                            notes.Add("! still busy after a minute");
                        break;
                    }
                    catch (Exception e) when (i < 100)
                    {
                        Crash(e);
                    }
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(before);
            }
        }

        void Crash(Exception e) => notes.Add("! crash: " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim());

        /// <summary>Prints the screen: the page on view (a modal page over the main page), then what is above it.</summary>
        public string Print(string error = null)
        {
            var s = Screen = new Screen();
            if (error != null)
                notes.Add("! " + error);
            notes.ForEach(s.Raw);
            notes.Clear();
            var onView = HeadlessPlatform.CurrentPage is Page cp ? Screen.OnView(cp) : null;
            if (onView != lastPage)
                Android.Views.InputMethods.InputMethodManager.SoftInputShown = false; // a new page takes the focus: the keyboard goes down
            lastPage = onView;
            if (HeadlessPlatform.CurrentPage is Page page)
                s.PrintPage(page, HeadlessPlatform.ModalStack.Count > 0 ? "Modal" : "Page");
            else
                s.Header("No page");
            if (Activity?.IsFinishing == true)
                s.Raw("(the app has closed)");
            if (Activity?.Window is Android.Views.Window w && !Equals(seen.GetValueOrDefault("StatusBar"), (w.StatusBarColor, w.StatusBarVisible)))
            {   // the status bar, when its colour or visibility changed since the last screen
                seen["StatusBar"] = (w.StatusBarColor, w.StatusBarVisible);
                s.Note("StatusBar", w.StatusBarColor + (w.StatusBarVisible ? "" : " (hidden)"));
            }
            Hooks.Overlays(s, seen);
            var text = s.ToString();
            output.Write(text);
            output.Flush();
            return text;
        }
    }
}
