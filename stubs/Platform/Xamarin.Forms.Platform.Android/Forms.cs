// Stand-in for Xamarin.Forms.Platform.Android's entry points: Forms.Init, Forms.Context,
// FormsAppCompatActivity and ColorExtensions.ToAndroid. Forms.Init sets up the headless platform
// (HeadlessPlatform.cs); the activity hands the application to it and forwards its first OnStart
// (Application.SendStart) and the back key.
using System;
using System.ComponentModel;

namespace Xamarin.Forms
{
    public static class Forms
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static global::Android.Content.Context Context { get; private set; }

        public static bool IsInitialized { get; private set; }

        public static void Init(global::Android.Content.Context activity, global::Android.OS.Bundle bundle)
        {
            Context = activity;
            Platform.Android.HeadlessPlatform.Init();
            IsInitialized = true;
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color self) =>
            new global::Android.Graphics.Color((int)Math.Round(self.R * 255), (int)Math.Round(self.G * 255), (int)Math.Round(self.B * 255), (int)Math.Round(self.A * 255));
    }

    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        Application application;
        bool started;

        protected override void OnCreate(global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        protected void LoadApplication(Application application)
        {
            this.application = application;
            HeadlessPlatform.Load(this, application);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (!started)
                application?.SendStart();
            started = true;
        }

        /// <summary>The back key goes to the page on view; when no page takes it, the activity finishes.</summary>
        public override void OnBackPressed()
        {
            if (!HeadlessPlatform.SendBackPressed())
                base.OnBackPressed();
        }
    }
}
