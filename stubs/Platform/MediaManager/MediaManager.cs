// Stand-in for MediaManager (Plugin.MediaManager with its Forms VideoView). Nothing plays: the
// player keeps the last URL played (CrossMediaManager.Current.CurrentUrl, which the device prints)
// and its state (MediaPlayer.State: playing, paused, stopped). A VideoView given a Source plays it
// through CrossMediaManager.Current, as the real view does.
using System;
using System.Threading.Tasks;
using MediaManager.Video;
using Xamarin.Forms;

namespace MediaManager.Library
{
    /// <summary>Has no member the app calls; it keeps the namespace that the app imports (using MediaManager.Library).</summary>
    public interface IMediaItem
    {
    }
}

namespace MediaManager.Video
{
    public enum VideoAspectMode { AspectFit }
}

namespace MediaManager
{
    public enum MediaPlayerState { Stopped, Playing, Paused }

    public static class CrossMediaManager
    {
        public static MediaManagerImplementation Current { get; } = new MediaManagerImplementation();
    }

    public class MediaManagerImplementation
    {
        public MediaPlayer MediaPlayer { get; } = new MediaPlayer();

        /// <summary>The last URL played, or null.</summary>
        public string CurrentUrl { get; private set; }

        public void Init(Android.Content.Context context = null) { }

        public Task Play(string uri)
        {
            CurrentUrl = uri;
            MediaPlayer.State = MediaPlayerState.Playing;
            return Task.CompletedTask;
        }
    }

    public class MediaPlayer : IDisposable
    {
        public MediaPlayerState State { get; internal set; }

        public Task Pause() { State = MediaPlayerState.Paused; return Task.CompletedTask; }
        public Task Stop() { State = MediaPlayerState.Stopped; return Task.CompletedTask; }
        public void Dispose() => State = MediaPlayerState.Stopped;
    }
}

namespace MediaManager.Forms
{
    public class VideoView : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(object), typeof(VideoView),
            propertyChanged: (view, oldValue, newValue) => { if (newValue != null) CrossMediaManager.Current.Play(newValue.ToString()); });
        public static readonly BindableProperty ShowControlsProperty = BindableProperty.Create(nameof(ShowControls), typeof(bool), typeof(VideoView), false);
        public static readonly BindableProperty VideoAspectProperty = BindableProperty.Create(nameof(VideoAspect), typeof(VideoAspectMode), typeof(VideoView), VideoAspectMode.AspectFit);

        public object Source { get => GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
        public bool ShowControls { get => (bool)GetValue(ShowControlsProperty); set => SetValue(ShowControlsProperty, value); }
        public VideoAspectMode VideoAspect { get => (VideoAspectMode)GetValue(VideoAspectProperty); set => SetValue(VideoAspectProperty, value); }
    }
}
