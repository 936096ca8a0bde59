// Stand-in for Xamarin.Essentials (the members the app calls). The device's storage is the folder
// named by the environment variable DEVICE_DIR (default ./device, created when missing):
// preferences in DEVICE_DIR/preferences.json, FileSystem.AppDataDirectory = DEVICE_DIR/data.
// Nothing is shown; what a person would see is kept
// for the device to print: Share.Last (the last ShareTextRequest or ShareFileRequest) and
// Email.Last (the last EmailMessage composed).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        public static string AppDataDirectory => Folder("data");

        internal static string Folder(string name)
        {
            var dir = Path.GetFullPath(Path.Combine(Environment.GetEnvironmentVariable("DEVICE_DIR") is { Length: > 0 } d ? d : "device", name));
            Directory.CreateDirectory(dir);
            return dir;
        }
    }

    /// <summary>Key/value settings kept as strings in DEVICE_DIR/preferences.json, read and written on each call.</summary>
    public static class Preferences
    {
        static readonly object gate = new object();
        static string FilePath => Path.Combine(FileSystem.Folder(""), "preferences.json");

        static Dictionary<string, string> Load() =>
            File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();

        static void Change(Action<Dictionary<string, string>> change)
        {
            lock (gate)
            {
                var values = Load();
                change(values);
                File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
            }
        }

        public static string Get(string key, string defaultValue)
        {
            lock (gate)
                return Load().TryGetValue(key, out var value) ? value : defaultValue;
        }

        public static void Set(string key, string value) => Change(v => { if (value == null) v.Remove(key); else v[key] = value; });
        public static void Set(string key, int value) => Set(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        public static void Remove(string key) => Change(v => v.Remove(key));
        public static void Clear() => Change(v => v.Clear());
    }

    public static class Platform
    {
        public static Android.App.Activity CurrentActivity { get; private set; }

        public static void Init(Android.App.Activity activity, Android.OS.Bundle bundle) => CurrentActivity = activity;

        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) { }
    }

    /// <summary>The app's name is the Label of the activity given to Platform.Init (else its assembly's name); versions are that assembly's.</summary>
    public static class AppInfo
    {
        static Assembly App => Platform.CurrentActivity?.GetType().Assembly ?? Assembly.GetEntryAssembly() ?? typeof(AppInfo).Assembly;

        public static string Name =>
            Platform.CurrentActivity?.GetType().GetCustomAttributes(true)
                .Select(a => a.GetType().GetProperty("Label")?.GetValue(a) as string).FirstOrDefault(l => !string.IsNullOrEmpty(l))
            ?? App.GetName().Name;

        public static string VersionString => App.GetName().Version?.ToString(3);
        public static string BuildString => App.GetName().Version?.Build.ToString();
    }

    /// <summary>The device stand-in: an Android 11 tablet.</summary>
    public static class DeviceInfo
    {
        public static string Manufacturer => "Headless";
        public static string Model => "Console device";
        public static string Platform => "Android";
        public static string VersionString => "11";
        public static string Idiom => "Tablet";
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException(string message = null) : base(message) { }
    }

    public class ShareTextRequest
    {
        public string Title { get; set; }
        public string Text { get; set; }
        public string Uri { get; set; }
    }

    public class ShareFile
    {
        public ShareFile(string fullPath) { FullPath = fullPath; }
        public string FullPath { get; }
    }

    public class ShareFileRequest
    {
        public string Title { get; set; }
        public ShareFile File { get; set; }
    }

    public static class Share
    {
        /// <summary>The last request handed to the share sheet: a ShareTextRequest or a ShareFileRequest.</summary>
        public static object Last { get; private set; }

        public static Task RequestAsync(ShareTextRequest request) { Last = request; return Task.CompletedTask; }

        public static Task RequestAsync(ShareFileRequest request) { Last = request; return Task.CompletedTask; }
    }

    public enum EmailBodyFormat { PlainText, Html }

    public class EmailMessage
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public EmailBodyFormat BodyFormat { get; set; }
        public List<string> To { get; set; } = new List<string>();
    }

    public static class Email
    {
        /// <summary>The last message opened in the e-mail composer.</summary>
        public static EmailMessage Last { get; private set; }

        public static Task ComposeAsync(EmailMessage message) { Last = message; return Task.CompletedTask; }
    }
}
