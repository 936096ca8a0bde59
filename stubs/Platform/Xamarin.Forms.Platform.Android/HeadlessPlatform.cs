// Stand-in for the Xamarin.Forms Android platform (renderers, AndroidPlatformServices): the headless
// platform that Forms.Init sets up. Nothing is drawn. Public API for the device stand-in:
// - The UI loop: HeadlessPlatform.Loop is the SynchronizationContext of the thread that called
//   Forms.Init; BeginInvokeOnMainThread, StartTimer (wall-clock timers), animations and async
//   continuations all run on it, and only while that thread pumps it: RunUntilIdle(settle) runs work
//   until, for `settle`, nothing was queued, no HTTP request was in flight (counted from the
//   System.Net.Http event source's RequestStart/RequestStop) and no animation ran (timers firing and
//   pending Task.Delay alone do not count as work: pick `settle` above the app's short delays);
//   Run(duration) pumps for that long, letting timers fire. An exception thrown by queued work comes
//   out of these calls, as it would crash an Android app.
// - The screen: ModalStack, CurrentPage (the top modal page or Application.MainPage), ScreenSize
//   (landscape tablet, in dp). Pages are laid out at the screen size.
// - Dialogs: DisplayAlert, DisplayActionSheet and DisplayPromptAsync arrive (through MessagingCenter,
//   which this platform owns) in Dialogs, last on top; Dialog.Answer(text) answers one, Dismiss() is
//   the back key; Picker.Focus() opens a "picker" dialog there too. OpenedUris: Device.OpenUri calls.
//   Activity.IsFinishing: the app closed itself.
// How pages are made to work headless (Xamarin.Forms 5 leaves this to the renderers): every page
// shown and every element added under the Application gets IsPlatformEnabled = true (a page queues
// its DisplayAlert until then) and the roots get Element.Platform; Application.NavigationProxy.Inner
// is ModalNavigation (modal push/pop, as Android's platform does); whenever MainPage, the modal stack,
// or a page's CurrentPage/Detail/Flyout/Master changes, Refresh() sends Disappearing to the pages
// no longer on view (innermost first) and then Appearing to the newly shown ones (outermost first).
// Enable(page) is there for pages shown outside this tree (popups).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.Tracing;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public static class HeadlessPlatform
    {
        static readonly object subscriber = new object();
        static readonly HeadlessPagePlatform platform = new HeadlessPagePlatform();
        static readonly List<Page> modals = new List<Page>();
        static List<Page> shown = new List<Page>();
        static HttpCounter httpCounter;
        internal static int HttpInFlight, Animations;

        public static UiLoop Loop { get; private set; }
        public static global::Android.App.Activity Activity { get; private set; }
        public static Application Application { get; private set; }
        public static Size ScreenSize { get; } = new Size(1280, 800);
        public static List<Dialog> Dialogs { get; } = new List<Dialog>();
        public static ConcurrentQueue<Uri> OpenedUris { get; } = new ConcurrentQueue<Uri>();
        public static IReadOnlyList<Page> ModalStack => modals;
        public static Page CurrentPage => modals.LastOrDefault() ?? Application?.MainPage;

        public static bool RunUntilIdle(TimeSpan settle, TimeSpan? timeout = null) => Loop.RunUntilIdle(settle, timeout ?? TimeSpan.FromSeconds(60));

        public static void Run(TimeSpan duration) => Loop.Run(duration);

        internal static bool Busy => HttpInFlight > 0 || Animations > 0;

        /// <summary>Makes the calling thread the UI thread (again, for a later activity on another thread); the rest is done once.</summary>
        internal static void Init()
        {
            if (Loop?.Thread != Thread.CurrentThread)
                Loop = new UiLoop();
            SynchronizationContext.SetSynchronizationContext(Loop);
            if (httpCounter != null)
                return;
            Device.SetIdiom(TargetIdiom.Tablet);
            Device.PlatformServices = new HeadlessServices();
            Device.Info = new HeadlessDeviceInfo();
            DependencyService.Register<ISystemResourcesProvider, HeadlessResources>();
            httpCounter = new HttpCounter();
            MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, (page, a) =>
                Show(new Dialog("alert", page, a.Title, a.Message, new[] { a.Accept, a.Cancel }, t => a.SetResult(t == a.Accept), () => a.SetResult(false))));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName, (page, a) =>
                Show(new Dialog("action sheet", page, a.Title, null, a.Buttons.Append(a.Destruction).Append(a.Cancel).ToArray(), a.SetResult, () => a.SetResult(null))));
            MessagingCenter.Subscribe<Page, PromptArguments>(subscriber, Page.PromptSignalName, (page, a) =>
                Show(new Dialog("prompt", page, a.Title, a.Message, new[] { a.Accept, a.Cancel }, a.SetResult, () => a.SetResult(null), a.Placeholder, a.InitialValue)));
        }

        static void Show(Dialog dialog) => Dialogs.Add(dialog);

        internal static void Load(global::Android.App.Activity activity, Application application)
        {
            Activity = activity;
            Application = application;
            modals.Clear();
            shown = new List<Page>();
            Dialogs.Clear();
            application.NavigationProxy.Inner = new ModalNavigation();
            application.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                    Refresh();
            };
            application.DescendantAdded += (s, e) => EnableOne(e.Element);
            // Pages come on view once the activity is up, after Application.OnStart.
            Loop.Post(_ => Refresh(), null);
        }

        /// <summary>Platform-enables a page (or any element) and everything under it.</summary>
        public static void Enable(Element element)
        {
            element.Platform = platform;
            Walk(element);

            static void Walk(Element e)
            {
                EnableOne(e);
                foreach (var child in ((IElementController)e).LogicalChildren.ToList())
                    Walk(child);
            }
        }

        static void EnableOne(Element element)
        {
            if (element is VisualElement visual)
                visual.IsPlatformEnabled = true;
            if (element is Page page)
            {
                page.PropertyChanged -= PageChanged;
                page.PropertyChanged += PageChanged;
            }
            if (element is Picker picker)
            {
                picker.FocusChangeRequested -= PickerFocus;
                picker.FocusChangeRequested += PickerFocus;
            }
        }

        /// <summary>Picker.Focus(), shown or hidden: Android's picker renderer opens its list dialog (title, items, Cancel); an item picked sets SelectedIndex.</summary>
        static void PickerFocus(object sender, VisualElement.FocusRequestArgs e)
        {
            var picker = (Picker)sender;
            if (!e.Focus)
                return;
            e.Result = true;
            var items = picker.Items.ToArray();
            Element owner = picker;
            while (owner != null && !(owner is Page))
                owner = owner.Parent;
            Show(new Dialog("picker", owner as Page, picker.Title, null, items.Append("Cancel").ToArray(),
                t => { if (Array.IndexOf(items, t) is int i && i >= 0) picker.SelectedIndex = i; }, () => { }));
        }

        static void PageChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName is "CurrentPage" or "Detail" or "Flyout" or "Master")
                Refresh();
        }

        /// <summary>Sends Disappearing/Appearing for what left/came on view since the last call.</summary>
        public static void Refresh()
        {
            var now = new List<Page>();
            var root = CurrentPage;
            if (root != null)
            {
                Enable(root);
                if (root.Bounds.Size != ScreenSize)
                    root.Layout(new Rectangle(Point.Zero, ScreenSize));
                Collect(root, now);
            }
            var old = shown;
            shown = now;
            foreach (var page in Enumerable.Reverse(old).Where(p => !now.Contains(p)).ToList())
                page.SendDisappearing();
            foreach (var page in now.Where(p => !old.Contains(p)).ToList())
                if (shown.Contains(page))
                    page.SendAppearing();
        }

        static void Collect(Page page, List<Page> into)
        {
            into.Add(page);
            if (page is FlyoutPage flyout)
            {
                if (flyout.Flyout != null)
                    Collect(flyout.Flyout, into);
                if (flyout.Detail != null)
                    Collect(flyout.Detail, into);
            }
            else if (page is IPageContainer<Page> container && container.CurrentPage != null)
                Collect(container.CurrentPage, into);
        }

        /// <summary>The back key: the top modal page or the main page handles it. False when nothing took it.</summary>
        public static bool SendBackPressed()
        {
            if (modals.Count > 0)
            {
                if (!modals[^1].SendBackButtonPressed())
                    Application.NavigationProxy.PopModalAsync();
                return true;
            }
            return Application?.MainPage?.SendBackButtonPressed() ?? false;
        }

        /// <summary>Modal navigation, the part of Android's platform that Application.NavigationProxy calls.</summary>
        sealed class ModalNavigation : INavigation
        {
            const string NotGlobal = "PushAsync is not supported globally on Android, please use a NavigationPage.";

            public IReadOnlyList<Page> ModalStack => modals;
            public IReadOnlyList<Page> NavigationStack => new Page[0];

            public Task PushModalAsync(Page modal) => PushModalAsync(modal, true);

            public Task PushModalAsync(Page modal, bool animated)
            {
                modals.Add(modal);
                Refresh();
                return Task.CompletedTask;
            }

            public Task<Page> PopModalAsync() => PopModalAsync(true);

            public Task<Page> PopModalAsync(bool animated)
            {
                var modal = modals[^1];
                modals.RemoveAt(modals.Count - 1);
                Refresh();
                return Task.FromResult(modal);
            }

            public void InsertPageBefore(Page page, Page before) => throw new InvalidOperationException(NotGlobal);
            public Task<Page> PopAsync() => throw new InvalidOperationException(NotGlobal);
            public Task<Page> PopAsync(bool animated) => throw new InvalidOperationException(NotGlobal);
            public Task PopToRootAsync() => throw new InvalidOperationException(NotGlobal);
            public Task PopToRootAsync(bool animated) => throw new InvalidOperationException(NotGlobal);
            public Task PushAsync(Page page) => throw new InvalidOperationException(NotGlobal);
            public Task PushAsync(Page page, bool animated) => throw new InvalidOperationException(NotGlobal);
            public void RemovePage(Page page) => throw new InvalidOperationException(NotGlobal);
        }

        /// <summary>Counts HttpClient requests from System.Net.Http's RequestStart/RequestStop events (raised on the caller's thread at send and when done).</summary>
        sealed class HttpCounter : EventListener
        {
            protected override void OnEventSourceCreated(EventSource source)
            {
                if (source.Name == "System.Net.Http")
                    EnableEvents(source, EventLevel.Informational);
            }

            protected override void OnEventWritten(EventWrittenEventArgs e)
            {
                if (e.EventName == "RequestStart")
                    Interlocked.Increment(ref HttpInFlight);
                else if (e.EventName == "RequestStop")
                    Interlocked.Decrement(ref HttpInFlight);
            }
        }
    }

    /// <summary>An alert, action sheet or prompt on view.</summary>
    public sealed class Dialog
    {
        readonly Action<string> answer;
        readonly Action dismiss;

        internal Dialog(string kind, Page page, string title, string message, string[] buttons, Action<string> answer, Action dismiss, string placeholder = null, string initialValue = null)
        {
            Kind = kind;
            Page = page;
            Title = title;
            Message = message;
            Buttons = buttons.Where(b => b != null).ToArray();
            Placeholder = placeholder;
            InitialValue = initialValue;
            this.answer = answer;
            this.dismiss = dismiss;
        }

        /// <summary>"alert", "action sheet", "prompt" or "picker".</summary>
        public string Kind { get; }
        public Page Page { get; }
        public string Title { get; }
        public string Message { get; }
        public IReadOnlyList<string> Buttons { get; }
        public string Placeholder { get; }
        public string InitialValue { get; }

        /// <summary>Taps the button with that text (a prompt takes any text as typed and accepted). False when no button has it.</summary>
        public bool Answer(string text)
        {
            if (Kind != "prompt")
            {
                text = Buttons.FirstOrDefault(b => string.Equals(b, text?.Trim(), StringComparison.OrdinalIgnoreCase));
                if (text == null)
                    return false;
            }
            HeadlessPlatform.Dialogs.Remove(this);
            answer(text);
            return true;
        }

        /// <summary>The back key: an alert answers false, an action sheet or prompt null.</summary>
        public void Dismiss()
        {
            HeadlessPlatform.Dialogs.Remove(this);
            dismiss();
        }
    }

    /// <summary>The UI loop: a work queue and wall-clock timers, run by the thread that created it.</summary>
    public sealed class UiLoop : SynchronizationContext
    {
        readonly object gate = new object();
        readonly Queue<(SendOrPostCallback callback, object state)> work = new Queue<(SendOrPostCallback, object)>();
        readonly List<(TimeSpan due, TimeSpan interval, Func<bool> tick)> timers = new List<(TimeSpan, TimeSpan, Func<bool>)>();
        readonly Stopwatch clock = Stopwatch.StartNew();

        public Thread Thread { get; } = Thread.CurrentThread;

        public override SynchronizationContext CreateCopy() => this;

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (gate)
            {
                work.Enqueue((d, state));
                Monitor.PulseAll(gate);
            }
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == Thread)
            {
                d(state);
                return;
            }
            using var done = new ManualResetEventSlim();
            ExceptionDispatchInfo error = null;
            Post(_ =>
            {
                try { d(state); }
                catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                finally { done.Set(); }
            }, null);
            done.Wait();
            error?.Throw();
        }

        /// <summary>Calls tick every interval (counted from the end of the last call) while it returns true.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> tick)
        {
            lock (gate)
            {
                timers.Add((clock.Elapsed + interval, interval, tick));
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>Runs one queued item (1) or one due timer (2); 0 when there was none.</summary>
        int RunOne()
        {
            (SendOrPostCallback callback, object state) item = default;
            (TimeSpan due, TimeSpan interval, Func<bool> tick) timer = default;
            lock (gate)
            {
                if (work.Count > 0)
                    item = work.Dequeue();
                else
                {
                    var now = clock.Elapsed;
                    var i = timers.FindIndex(t => t.due <= now);
                    if (i < 0)
                        return 0;
                    timer = timers[i];
                    timers.RemoveAt(i);
                }
            }
            if (Current != this)
                SetSynchronizationContext(this);
            if (item.callback != null)
            {
                item.callback(item.state);
                return 1;
            }
            if (timer.tick())
                StartTimer(timer.interval, timer.tick);
            return 2;
        }

        void Wait(TimeSpan most)
        {
            lock (gate)
            {
                if (work.Count > 0)
                    return;
                var now = clock.Elapsed;
                foreach (var t in timers)
                    if (t.due - now < most)
                        most = t.due - now;
                if (most > TimeSpan.Zero)
                    Monitor.Wait(gate, most);
            }
        }

        /// <summary>Runs work until it settles (see HeadlessPlatform); false when timeout came first.</summary>
        public bool RunUntilIdle(TimeSpan settle, TimeSpan timeout)
        {
            var end = clock.Elapsed + timeout;
            var quiet = clock.Elapsed;
            while (true)
            {
                var ran = RunOne();
                var now = clock.Elapsed;
                if (ran == 1 || HeadlessPlatform.Busy)
                    quiet = now;
                if (now >= end)
                    return false;
                if (ran != 0)
                    continue;
                if (now - quiet >= settle)
                    return true;
                // HTTP completions do not wake the loop: look again soon.
                Wait(new[] { quiet + settle - now, end - now, TimeSpan.FromMilliseconds(20) }.Min());
            }
        }

        /// <summary>Pumps for the given time.</summary>
        public void Run(TimeSpan duration)
        {
            var end = clock.Elapsed + duration;
            while (clock.Elapsed < end)
                if (RunOne() == 0)
                    Wait(end - clock.Elapsed);
        }
    }

    sealed class HeadlessPagePlatform : IPlatform
    {
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            Device.PlatformServices.GetNativeSize(view, widthConstraint, heightConstraint);
    }

    sealed class HeadlessTicker : Ticker
    {
        int generation;
        bool running;

        protected override void EnableTimer()
        {
            if (running)
                return;
            running = true;
            HeadlessPlatform.Animations++;
            var mine = ++generation;
            HeadlessPlatform.Loop.StartTimer(TimeSpan.FromMilliseconds(16), () =>
            {
                if (mine != generation)
                    return false;
                SendSignals(-1);
                return mine == generation;
            });
        }

        protected override void DisableTimer()
        {
            if (!running)
                return;
            running = false;
            HeadlessPlatform.Animations--;
            generation++;
        }
    }

    sealed class HeadlessServices : IPlatformServices
    {
        public bool IsInvokeRequired => Thread.CurrentThread != HeadlessPlatform.Loop.Thread;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => HeadlessPlatform.Loop.Post(_ => action(), null);
        public void StartTimer(TimeSpan interval, Func<bool> callback) => HeadlessPlatform.Loop.StartTimer(interval, callback);
        public Ticker CreateTicker() => new HeadlessTicker();

        /// <summary>The loaded assemblies and everything the app's assembly references, so [assembly: Dependency] and the like are found.</summary>
        public Assembly[] GetAssemblies()
        {
            var result = AppDomain.CurrentDomain.GetAssemblies().ToList();
            var seen = new HashSet<string>();
            var todo = new Stack<Assembly>();
            if (Forms.Context != null)
                todo.Push(Forms.Context.GetType().Assembly);
            while (todo.Count > 0)
                foreach (var name in todo.Pop().GetReferencedAssemblies())
                {
                    if (name.Name.StartsWith("System") || name.Name.StartsWith("Microsoft") || !seen.Add(name.Name))
                        continue;
                    try
                    {
                        var assembly = Assembly.Load(name);
                        todo.Push(assembly);
                        if (!result.Contains(assembly))
                            result.Add(assembly);
                    }
                    catch (FileNotFoundException)
                    {
                    }
                }
            return result.ToArray();
        }

        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10,
            NamedSize.Small => 14,
            NamedSize.Medium => 17,
            NamedSize.Large => 22,
            NamedSize.Body => 16,
            NamedSize.Caption => 12,
            NamedSize.Header => 96,
            NamedSize.Title => 24,
            NamedSize.Subtitle => 16,
            _ => 14
        };

        public Color GetNamedColor(string name) => Color.Default;
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri, cancellationToken);
        public IIsolatedStorageFile GetUserStoreForApplication() => new FolderStore();
        public void OpenUriAction(Uri uri) => HeadlessPlatform.OpenedUris.Enqueue(uri);
        public void QuitApplication() => HeadlessPlatform.Activity?.Finish();

        /// <summary>Nothing is measured: every view asks for up to 100 x 40.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(Math.Min(100, widthConstraint), Math.Min(40, heightConstraint)));
    }

    sealed class HeadlessDeviceInfo : DeviceInfo
    {
        public HeadlessDeviceInfo() => CurrentOrientation = DeviceOrientation.Landscape;

        public override Size PixelScreenSize => new Size(HeadlessPlatform.ScreenSize.Width * ScalingFactor, HeadlessPlatform.ScreenSize.Height * ScalingFactor);
        public override Size ScaledScreenSize => HeadlessPlatform.ScreenSize;
        public override double ScalingFactor => 2;
    }

    sealed class HeadlessResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var resources = new ResourceDictionary();
            foreach (var (key, size) in new[] { (Device.Styles.TitleStyleKey, NamedSize.Title), (Device.Styles.SubtitleStyleKey, NamedSize.Subtitle),
                (Device.Styles.BodyStyleKey, NamedSize.Body), (Device.Styles.CaptionStyleKey, NamedSize.Caption),
                (Device.Styles.ListItemTextStyleKey, NamedSize.Default), (Device.Styles.ListItemDetailTextStyleKey, NamedSize.Small) })
                resources[key] = new Style(typeof(Label)) { Setters = { new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(size, typeof(Label)) } } };
            return resources;
        }
    }

    /// <summary>The app's isolated storage (Forms' image cache): a folder in the device's cache.</summary>
    sealed class FolderStore : IIsolatedStorageFile
    {
        static string Full(string path) => Path.Combine(Environment.GetEnvironmentVariable("DEVICE_DIR") ?? "device", "cache", "isolated", path ?? "");
        public Task CreateDirectoryAsync(string path) { Directory.CreateDirectory(Full(path)); return Task.CompletedTask; }
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Full(path)));
            return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }
    }
}
