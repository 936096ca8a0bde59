// Device stand-in: the device's side of the stand-ins. It reads what they keep for the device
// (popups, dialogs, toasts, the file picker, shares) to print it above the page, answers them,
// and works the device's own switches (network) and the UI loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Acr.UserDialogs;
using Plugin.Connectivity;
using Plugin.FilePicker;
using Rg.Plugins.Popup.Services;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace DeviceStandIn
{
    static class Hooks
    {
        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>A property's value by name (a chart point's X or Y).</summary>
        public static object Get(object o, string n) => o?.GetType().GetProperty(n, All)?.GetValue(o);

        /// <summary>Calls the method named n (one Xamarin.Forms keeps internal, as a renderer would reach it).</summary>
        public static void Call(object o, string n, params object[] a)
        {
            try { o.GetType().GetMethod(n, All).Invoke(o, a); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        /// <summary>How long the UI loop must stay quiet to be idle: above the app's short delays (500 ms).</summary>
        public static TimeSpan Settle = TimeSpan.FromMilliseconds(600);

        /// <summary>Runs the UI loop until idle (null), or for that long so timers run; false when it stayed busy.</summary>
        public static bool Pump(TimeSpan? t)
        {
            if (t == null) return HeadlessPlatform.RunUntilIdle(Settle);
            HeadlessPlatform.Run(t.Value);
            return true;
        }

        public static void Connected(bool on) => CrossConnectivity.Current.SetConnected(on);

        public static bool Choose(string path) => CrossFilePicker.Choose(path);

        /// <summary>A tap outside the popup on top: a SfPopupLayout closes unless StaysOpen; a popup page's
        /// OnBackgroundClicked decides. Returns an error line, or null.</summary>
        public static string TapOutside()
        {
            if (HeadlessPlatform.Dialogs.Count > 0 || UserDialogs.Instance is HeadlessUserDialogs d && d.PendingPrompt != null)
                return "a dialog is on top";
            if (SfPopupLayout.OpenPopups.LastOrDefault() is SfPopupLayout layout)
            {
                if (!layout.StaysOpen)
                    layout.Dismiss();
                return null;
            }
            if (PopupNavigation.Instance.PopupStack.LastOrDefault() is Rg.Plugins.Popup.Pages.PopupPage page)
            {
                page.SendBackgroundClicked();
                return null;
            }
            return "no popup";
        }

        /// <summary>Answers the dialog on top: by a button's text; a prompt by Cancel, or with the text typed then OK.</summary>
        public static bool Answer(string text)
        {
            if (HeadlessPlatform.Dialogs.LastOrDefault() is Dialog dl)
            {
                if (dl.Kind != "prompt") return dl.Answer(text);
                if (text == dl.Buttons.ElementAtOrDefault(1)) dl.Dismiss();
                else dl.Answer(text == dl.Buttons[0] ? dl.InitialValue ?? "" : text);
                return true;
            }
            if (UserDialogs.Instance is HeadlessUserDialogs d && d.PendingPrompt is PromptConfig pc)
                return text == pc.CancelText ? d.Answer(false, null) : d.Answer(true, text == pc.OkText ? pc.Text : text);
            return false;
        }

        /// <summary>Prints what is above the page; a record (share, e-mail, ...) only when it changed since the last screen.</summary>
        public static void Overlays(Screen s, Dictionary<string, object> seen)
        {
            if (UserDialogs.Instance is HeadlessUserDialogs d)
            {
                if (d.IsLoading) s.Note("Loading", d.LoadingTitle);
                if (d.CurrentToast is ToastConfig t) s.Note(t.BackgroundColor is System.Drawing.Color c ? "Toast " + c.Name : "Toast", t.Message.Trim());
            }
            while (Android.Widget.Toast.Shown.TryDequeue(out var toast)) s.Note("Toast", toast);
            if (Android.Views.InputMethods.InputMethodManager.SoftInputShown) s.Note("Keyboard", null); // up since a type, till hidden or a new page
            while (HeadlessPlatform.OpenedUris.TryDequeue(out var uri)) s.Note("Opened", uri.ToString());
            void Record(string kind, object now, Func<string> text)
            {
                if (now == null || seen.TryGetValue(kind, out var was) && ReferenceEquals(was, now)) return;
                seen[kind] = now;
                s.Note(kind, text());
            }
            Record("Share", Xamarin.Essentials.Share.Last, () => Xamarin.Essentials.Share.Last is Xamarin.Essentials.ShareFileRequest f ? f.File?.FullPath : ((Xamarin.Essentials.ShareTextRequest)Xamarin.Essentials.Share.Last).Text);
            var mail = Xamarin.Essentials.Email.Last;
            Record("Email", mail, () => string.Join(", ", mail.To) + ": " + mail.Subject);
            Record("Playing", MediaManager.CrossMediaManager.Current.CurrentUrl, () => MediaManager.CrossMediaManager.Current.CurrentUrl);
            foreach (var p in PopupNavigation.Instance.PopupStack) s.PrintPage(p, "Popup", true);
            foreach (var p in SfPopupLayout.OpenPopups)
            {
                s.Header("Popup: " + p.PopupView.HeaderTitle, true);
                s.Walk(p.PopupView, null);
            }
            foreach (var dl in HeadlessPlatform.Dialogs)
            {
                s.Header(char.ToUpper(dl.Kind[0]) + dl.Kind.Substring(1) + ": " + dl.Title, true);
                if (!string.IsNullOrEmpty(dl.Message)) s.Raw(dl.Message);
                if (dl.Kind == "prompt") s.Note("Input", string.IsNullOrEmpty(dl.InitialValue) ? "(" + dl.Placeholder + ")" : dl.InitialValue);
                foreach (var b in dl.Buttons) s.Note("Answer", b);
            }
            if (UserDialogs.Instance is HeadlessUserDialogs ud && ud.PendingPrompt is PromptConfig pc)
            {
                s.Header("Prompt: " + pc.Title, true);
                if (!string.IsNullOrEmpty(pc.Message)) s.Raw(pc.Message);
                s.Note("Input", string.IsNullOrEmpty(pc.Text) ? "(" + pc.Placeholder + ")" : pc.Text);
                s.Note("Answer", pc.OkText);
                if (pc.IsCancellable) s.Note("Answer", pc.CancelText);
            }
            if (CrossFilePicker.Pending != null) s.Header("File picker", true);
        }
    }
}
