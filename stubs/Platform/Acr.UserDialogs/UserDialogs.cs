// Stand-in for Acr.UserDialogs: toasts, the loading mask and prompts. Nothing is drawn; what a
// person would see is kept in public members of UserDialogs.Instance (a HeadlessUserDialogs) for
// the device to print and answer:
//   CurrentToast  the toast on screen (null once disposed or its duration has passed);
//   LoadingTitle / LoadingMask / IsLoading  the loading mask shown by ShowLoading;
//   PendingPrompt the prompt waiting for an answer; Answer(ok, text) answers it.
using System;
using System.Drawing;

namespace Acr.UserDialogs
{
    public enum MaskType { None, Clear, Black, Gradient }
    public enum ToastPosition { Top, Bottom }
    public enum InputType { Default }

    public class ToastConfig
    {
        public ToastConfig(string message) { Message = message; }
        public string Message { get; set; }
        public Color? BackgroundColor { get; set; }
        public Color? MessageTextColor { get; set; }
        public ToastPosition Position { get; set; } = ToastPosition.Bottom;
        public TimeSpan Duration { get; set; } = TimeSpan.FromSeconds(3);
        public ToastConfig SetBackgroundColor(Color color) { BackgroundColor = color; return this; }
        public ToastConfig SetMessageTextColor(Color color) { MessageTextColor = color; return this; }
        public ToastConfig SetPosition(ToastPosition position) { Position = position; return this; }
        public ToastConfig SetDuration(int milliseconds) { Duration = TimeSpan.FromMilliseconds(milliseconds); return this; }
    }

    public class PromptResult
    {
        public PromptResult(bool ok, string text) { Ok = ok; Text = text; }
        public bool Ok { get; }
        public string Text { get; }
        public string Value => Text;
    }

    public class PromptConfig
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string Placeholder { get; set; }
        public string Text { get; set; }
        public string OkText { get; set; } = "Ok";
        public string CancelText { get; set; } = "Cancel";
        public bool IsCancellable { get; set; }
        public InputType InputType { get; set; }
        public Action<PromptResult> OnAction { get; set; }
    }

    public interface IUserDialogs
    {
        IDisposable Toast(ToastConfig config);
        void ShowLoading(string title = null, MaskType? maskType = null);
        void HideLoading();
        IDisposable Prompt(PromptConfig config);
    }

    public class HeadlessUserDialogs : IUserDialogs
    {
        ToastConfig toast;
        DateTime toastUntil;

        public ToastConfig CurrentToast => toast != null && DateTime.UtcNow < toastUntil ? toast : null;
        public bool IsLoading { get; private set; }
        public string LoadingTitle { get; private set; }
        public MaskType? LoadingMask { get; private set; }
        public PromptConfig PendingPrompt { get; private set; }

        public IDisposable Toast(ToastConfig config)
        {
            toast = config;
            toastUntil = DateTime.UtcNow + config.Duration;
            return new Closer(() => { if (toast == config) toast = null; });
        }

        public void ShowLoading(string title = null, MaskType? maskType = null)
        {
            IsLoading = true;
            LoadingTitle = title;
            LoadingMask = maskType;
        }

        public void HideLoading()
        {
            IsLoading = false;
            LoadingTitle = null;
            LoadingMask = null;
        }

        public IDisposable Prompt(PromptConfig config)
        {
            PendingPrompt = config;
            return new Closer(() => { if (PendingPrompt == config) PendingPrompt = null; });
        }

        /// <summary>Answers the pending prompt as its OK (ok true, with the text typed) or Cancel button would; false when none waits.</summary>
        public bool Answer(bool ok, string text)
        {
            var config = PendingPrompt;
            if (config == null || (!ok && !config.IsCancellable))
                return false;
            PendingPrompt = null;
            config.OnAction?.Invoke(new PromptResult(ok, ok ? text : null));
            return true;
        }

        sealed class Closer : IDisposable
        {
            readonly Action close;
            public Closer(Action close) { this.close = close; }
            public void Dispose() => close();
        }
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; set; } = new HeadlessUserDialogs();

        public static void Init(Android.App.Activity activity) { }
    }
}
