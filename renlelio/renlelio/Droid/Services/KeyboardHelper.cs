using Android.App;
using Android.Content;
using Android.Views.InputMethods;
using renlelio.Droid.Services;
using Xamarin.Forms;

[assembly: Dependency(typeof(KeyboardHelper))]
namespace renlelio.Droid.Services
{
    /// <summary>
    /// Hides the on-screen keyboard through the input method service of the current activity.
    /// </summary>
    public class KeyboardHelper : sollaRia.IKeyboardHelper
    {
        public void HideKeyboard()
        {
            var activity = Forms.Context as Activity;
            var inputMethodManager = activity?.GetSystemService(Context.InputMethodService) as InputMethodManager;
            inputMethodManager?.HideSoftInputFromWindow(activity.Window.DecorView.WindowToken, HideSoftInputFlags.None);
        }
    }
}
