// Stand-in for Android's window and screen pieces (Mono.Android: Android.Views, Android.Views.InputMethods,
// Android.Graphics, Android.Widget). Nothing is drawn; the state is kept for the device stand-in to show:
// Window.Flags / StatusBarColor / StatusBarVisible / SoftInputMode, InputMethodManager.SoftInputShown
// (the device sets it when it types; HideSoftInputFromWindow clears it) and Toast.Shown (the toasts'
// texts, oldest first; the device dequeues them).
using System;
using System.Collections.Concurrent;

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int r, int g, int b, int a = 255)
        {
            R = (byte)r;
            G = (byte)g;
            B = (byte)b;
            A = (byte)a;
        }

        public byte R { get; }
        public byte G { get; }
        public byte B { get; }
        public byte A { get; }

        public override string ToString() => $"#{A:X2}{R:X2}{G:X2}{B:X2}";
    }
}

namespace Android.Views
{
    [Flags]
    public enum WindowManagerFlags
    {
        Fullscreen = 0x400,
        TranslucentStatus = 0x4000000,
        DrawsSystemBarBackgrounds = unchecked((int)0x80000000)
    }

    [Flags]
    public enum SoftInput
    {
        AdjustResize = 0x10
    }

    public class View : Java.Lang.Object
    {
        public Android.OS.IBinder WindowToken { get; } = new Android.OS.Binder();
    }

    public class Window
    {
        public WindowManagerFlags Flags { get; private set; }
        public SoftInput SoftInputMode { get; private set; }
        public Android.Graphics.Color StatusBarColor { get; private set; }
        /// <summary>The status bar shows unless the window is full screen.</summary>
        public bool StatusBarVisible => !Flags.HasFlag(WindowManagerFlags.Fullscreen);
        public View DecorView { get; } = new View();

        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;
        public void ClearFlags(WindowManagerFlags flags) => Flags &= ~flags;
        public void SetSoftInputMode(SoftInput mode) => SoftInputMode = mode;
        public void SetStatusBarColor(Android.Graphics.Color color) => StatusBarColor = color;
    }
}

namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags
    {
        None = 0
    }

    public class InputMethodManager : Java.Lang.Object
    {
        /// <summary>Whether the on-screen keyboard is up.</summary>
        public static bool SoftInputShown { get; set; }

        /// <summary>True when the keyboard was up and is now hidden.</summary>
        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags)
        {
            var was = SoftInputShown;
            SoftInputShown = false;
            return was;
        }
    }
}

namespace Android.Widget
{
    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    public class Toast
    {
        /// <summary>Texts of the toasts shown, oldest first.</summary>
        public static ConcurrentQueue<string> Shown { get; } = new ConcurrentQueue<string>();

        string text;

        public static Toast MakeText(Android.Content.Context context, string text, ToastLength duration) => new Toast { text = text };

        public void Show() => Shown.Enqueue(text);
    }
}
