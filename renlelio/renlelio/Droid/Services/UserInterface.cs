using Android.Views;
using renlelio.Droid.Services;
using sollaRia.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Dependency(typeof(UserInterface))]
namespace renlelio.Droid.Services
{
    /// <summary>
    /// Colours the activity's status bar and shows or hides it: a hidden status bar is a full-screen
    /// window.
    /// </summary>
    public class UserInterface : sollaRia.Renderer.IUserInterface
    {
        public void SetStatusBar(Color color, bool visibility)
        {
            var window = MainActivity.window;
            window.SetStatusBarColor(color.ToAndroid());
            if (visibility)
                window.ClearFlags(WindowManagerFlags.Fullscreen);
            else
                window.AddFlags(WindowManagerFlags.Fullscreen);
        }
    }
}
