/*
 * Starts the app's landscape launcher activity: it sets window flags and the status bar color,
 * initializes the Forms platform and the UI plugins, then loads the shared App. It also sends the
 * back button through the popup plugin and passes permission results on to Xamarin.Essentials.
 */
using Android.App;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.OS;
using Android.Net;
using Xamarin.Forms;
using sollaRia.Common;
using Xamarin.Forms.Platform.Android;
using Plugin.CurrentActivity;
using sollaRia.Renderer;
using Android.Content;
using Rg.Plugins.Popup;
using Syncfusion.XForms.Android.PopupLayout;
using MediaManager;
using LabelHtml.Forms.Plugin.Droid;
using sollaRia.Views;
using Acr.UserDialogs;

namespace sollaRia.Droid
{
    [Activity(Label = "renlelio Student", WindowSoftInputMode = SoftInput.AdjustResize, Icon = "@mipmap/icon", Theme = "@style/MainTheme", MainLauncher = true, ScreenOrientation =  ScreenOrientation.Landscape, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class MainActivity : FormsAppCompatActivity
    {
        /// <summary>
        /// Static so other code can reach the activity's window; it is reassigned on every
        /// OnCreate.
        /// </summary>
        public static Window window;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            window = this.Window;
            window.ClearFlags(WindowManagerFlags.TranslucentStatus);
            window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
            window.SetSoftInputMode(SoftInput.AdjustResize);

            // SetStatusBarColor exists from API 21 on, so older devices keep the theme's color.
            if ((int)Build.VERSION.SdkInt >= 21)
            {
                this.Window.SetStatusBarColor(Palette.AltTheme.ToAndroid());
            }

            UserDialogs.Init(this);


            // These must be set before base.OnCreate so the Forms activity inflates these layouts.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;
            base.OnCreate(savedInstanceState);

            HtmlLabelRenderer.Initialize();
            global::Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);

            CrossCurrentActivity.Current.Init(this, savedInstanceState);
            SfPopupLayoutRenderer.Init();
            Popup.Init(this);


            CrossMediaManager.Current.Init(this);

            UserDialogs.Init(this); 

            // Runs last, after every plugin the shared pages may use has been initialized.
            LoadApplication(new App());

         
        }

        public override void OnBackPressed()
        {
            // The popup plugin gets the back press first; the default back action is passed as a
            // callback for when no popup handles it.
            Popup.SendBackPressed(()=>base.OnBackPressed());
        }
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [global::Android.Runtime.GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Forwards the results so permission requests made through Xamarin.Essentials can
            // complete.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }


    }
}
