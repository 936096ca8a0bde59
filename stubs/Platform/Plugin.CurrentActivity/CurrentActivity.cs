// Stand-in for Plugin.CurrentActivity: keeps the activity handed to Init.
namespace Plugin.CurrentActivity
{
    /// <summary>
    /// Keeps only this activity, whereas the real plugin also follows later activities through
    /// lifecycle callbacks.
    /// </summary>
    public static class CrossCurrentActivity
    {
        public static CurrentActivityImplementation Current { get; } = new CurrentActivityImplementation();
    }

    public class CurrentActivityImplementation
    {
        public Android.App.Activity Activity { get; set; }

        public void Init(Android.App.Activity activity, Android.OS.Bundle bundle) => Activity = activity;
    }
}
