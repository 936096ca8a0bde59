/*
 * Static helpers for a Xamarin.Forms app: they extract a remote zip archive into a folder,
 * download a file and save or share it per platform, and check text input, emails, coordinates and
 * URLs. They also convert between time and date strings and numbers, read embedded resources,
 * compute a compass bearing and show toasts. Resource lookups all build names from the assembly
 * that holds App, plus ".Resources." and a path in which spaces become underscores and slashes
 * become dots. CalculateDateTimeDifference is the only member shown that writes shared state,
 * App.GlobalDuration.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Xamarin.Forms;
using sollaRia.Renderer;
using Plugin.DeviceInfo;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;
using System.Net;
using System.Collections.Generic;
using System.Runtime;
using System.Text;
using System.Net.Http;
using Xamarin.Essentials;
using Acr.UserDialogs;
using System.Net.Mail;
using System.Reflection;

namespace sollaRia.Helpers
{
    class Helpers
    {
        /// <summary>
        /// Reads the archive straight from the response stream, entry by entry, so the whole zip is
        /// never held in memory. Each entry is written under outFolder, and existing files are
        /// overwritten by File.Create.
        /// </summary>
        public static void UnzipFromStream(string outFolder, string url)
        {
            using WebClient webclient = new WebClient();
            using ZipInputStream zipInputStream = new ZipInputStream(webclient.OpenRead(url));
            ZipEntry entry;

            while ((entry = zipInputStream.GetNextEntry()) != null)
            {

                // Entry names may hold subfolders or "..", so the combined path is checked before
                // anything is created.
                string outpath = System.IO.Path.Combine(outFolder, entry.Name);

                // Entries that resolve outside outFolder, such as "../x", are skipped silently,
                // and extraction goes on with the next entry.
                if (!IsInsideFolder(outFolder, outpath))
                    continue;

                byte[] buffer = new byte[4096];

                string directoryName = System.IO.Path.GetDirectoryName(outpath);
                if (directoryName.Length > 0)
                    Directory.CreateDirectory(directoryName);
                // A directory entry only needs its folder, created above.
                if (entry.IsDirectory)
                    continue;

                // StreamUtils.Copy reads only the current entry's bytes, because GetNextEntry
                // positions the zip stream at each entry in turn.
                using (FileStream streamWriter = File.Create(outpath))
                {
                    StreamUtils.Copy(zipInputStream, streamWriter, buffer);
                }


            }
        }

        /// <summary>
        /// Compares fully resolved paths by ordinal prefix. The base gets a trailing separator so
        /// that "/data/out2/file" is not taken as inside "/data/out". An empty folder means the
        /// current directory.
        /// </summary>
        private static bool IsInsideFolder(string folder, string path)
        {
            string basePath = System.IO.Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            if (!basePath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
                basePath += System.IO.Path.DirectorySeparatorChar;
            string fullPath = System.IO.Path.GetFullPath(path);
            return fullPath.StartsWith(basePath, StringComparison.Ordinal);
        }

        /// <summary>
        /// Being async void, it returns to the caller at the first await, and callers cannot
        /// observe its completion or its exceptions.
        /// </summary>
        public static async void SaveFile(string value, string src, string Title)
        {
            if (string.IsNullOrEmpty(value))
            {
                await Application.Current.MainPage.DisplayAlert("Alert", "Please enter the valid file name.", "OK");
                return;
            }

            UserDialogs.Instance.ShowLoading("Downloading ...");
            using HttpClient httpClient = new HttpClient();

            Stream stream;
            try
            {
                // The whole response body is buffered in memory; network or HTTP-client exceptions
                // end up in the catch below.
                stream = new MemoryStream(await (await httpClient.GetAsync(src)).Content.ReadAsByteArrayAsync());
            }
            catch (Exception)
            {
                // A failed download hides the loading dialog and saves nothing.
                UserDialogs.Instance.HideLoading();
                await Application.Current.MainPage.DisplayAlert("Alert", "File not saved.", "OK");
                return;
            }
            // The extension is everything from the last '.' in src onward. With value "report" and
            // src ending "/file.pdf" this gives "report.pdf". Any query string after the dot is
            // kept, and a src without a '.' makes Remove throw.
            var fileName = value + src.Remove(0, src.LastIndexOf('.'));

            // The loading dialog is hidden before the platform save, so the save itself shows no
            // progress.
            UserDialogs.Instance.HideLoading();

            if (Device.RuntimePlatform == "Android")
            {
                // The Android service returns the folder it wrote to; an empty or null result is
                // treated as a failed save.
                var savedFolderName = DependencyService.Get<IExternalStorage>().Save(stream as MemoryStream, fileName);

                if (string.IsNullOrEmpty(savedFolderName))
                {
                    await Application.Current.MainPage.DisplayAlert("Alert", "File not saved.", "OK");
                    return;
                }

                await Application.Current.MainPage.DisplayAlert("Alert", "File Name " + fileName + " is saved in your device's Download Directory successfully.", "OK");
            }
            else if (Device.RuntimePlatform == "UWP")
            {
                // On UWP the platform downloader fetches src again itself and reports through its
                // event, rather than using the bytes already downloaded.
                var saveClient = DependencyService.Get<IDownloader>();
                saveClient.OnFileDownloaded += async (s, e) =>
                {
                    if (e.FileSaved)
                    {
                        await Application.Current.MainPage.DisplayAlert("File Saved", "File Saved successfully at the selected location.", "OK");
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", "Unable to save file.", "OK");
                    }

                };
                saveClient.DownloadFile(src, "");
            }
            else
            {
                // Other platforms write the file into app-private storage and then open the system
                // share sheet, so the user chooses where it goes.
                var tempFileName = Path.Combine(FileSystem.AppDataDirectory, fileName);
                System.IO.File.WriteAllBytes(tempFileName, (stream as MemoryStream).ToArray());
                var shareFileRequest = new ShareFileRequest
                {
                    Title = Title,
                    File = new ShareFile(tempFileName)
                };

                await Share.RequestAsync(shareFileRequest);

            }


        }
        /// <summary>
        /// True only when str has at least one non-whitespace character.
        /// </summary>
        public static bool IsValid(string str)
        {
            return !string.IsNullOrEmpty(str) && !string.IsNullOrWhiteSpace(str);
        }

        public static bool isValidEmail(string email)
        {
            if (!IsValid(email))
                return false;
            try
            {
                var addr = new System.Net.Mail.MailAddress(email);
                return true;
            }
            catch (FormatException)
            {
                return false;
            }

        }
        /// <summary>
        /// Trims the control's text in place and writes it back, so the Entry ends up showing the
        /// trimmed value. Null text becomes "".
        /// </summary>
        public static bool VerifyEmptyField(Xamarin.Forms.Entry entry)
        {
            entry.Text = (entry.Text ?? "").Trim();
            if (string.IsNullOrEmpty(entry.Text.ToString()) || string.IsNullOrWhiteSpace(entry.Text.ToString()))
            {
                // The shake starts but is not awaited, so false is returned while the animation is
                // still running.
                AnimateEntry(entry);
                entry.Focus();
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Same check as the Entry overload, for multi-line Editor controls.
        /// </summary>
        public static bool VerifyEmptyField(Xamarin.Forms.Editor entry)
        {
            entry.Text = (entry.Text ?? "").Trim();
            if (string.IsNullOrEmpty(entry.Text.ToString()) || string.IsNullOrWhiteSpace(entry.Text.ToString()))
            {
                AnimateEditor(entry);
                entry.Focus();
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Tints the placeholder and shakes the control left and right, eight 50 ms moves for about
        /// 400 ms in total. It ends at offset 0, so the layout position is restored.
        /// </summary>
        public static async void AnimateEntry(Xamarin.Forms.Entry entry)
        {

            entry.PlaceholderColor = Color.LightPink;
            await entry.TranslateTo(-5, 0, 50);
            await entry.TranslateTo(5, 0, 50);
            await entry.TranslateTo(-5, 0, 50);
            await entry.TranslateTo(5, 0, 50);
            await entry.TranslateTo(-5, 0, 50);
            await entry.TranslateTo(5, 0, 50);
            await entry.TranslateTo(-5, 0, 50);
            await entry.TranslateTo(0, 0, 50);
        }
        public static async void AnimateEditor(Xamarin.Forms.Editor entry)
        {

            entry.PlaceholderColor = Color.LightPink;
            await entry.TranslateTo(-5, 0, 50);
            await entry.TranslateTo(5, 0, 50);
            await entry.TranslateTo(-5, 0, 50);
            await entry.TranslateTo(5, 0, 50);
            await entry.TranslateTo(-5, 0, 50);
            await entry.TranslateTo(5, 0, 50);
            await entry.TranslateTo(-5, 0, 50);
            await entry.TranslateTo(0, 0, 50);
        }

        /// <summary>
        /// Starts as a toast config with an empty message; it is set per instance, and the static
        /// ShowToast builds its own configs.
        /// </summary>
        public ToastConfig toastConfig { set; get; }

        public Helpers()
        {
            toastConfig = new ToastConfig("");
        }

        /// <summary>
        /// Expects serverTime as "dd/MM/yyyy HH:mm:ss". Formatting and re-parsing local time drops
        /// sub-second precision, so both values are whole seconds.
        /// </summary>
        public static void CalculateDateTimeDifference(string serverTime)
        {

            var localTime = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
            var dateTime1 = DateTime.ParseExact(localTime, "dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            var dateTime2 = DateTime.ParseExact(serverTime, "dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);

            TimeSpan ts = dateTime1 - dateTime2;
            // Stores server minus local seconds. A server at 10:00:30 and a local clock at
            // 10:00:00 give ts = -30 and GlobalDuration = 30, so positive means the server is
            // ahead.
            App.GlobalDuration = -1 * ts.TotalSeconds;

        }

        /// <summary>
        /// Steps back one day at a time until Sunday, counting as it goes. Sunday gives 1, Monday 2
        /// and Saturday 7.
        /// </summary>
        public static int GetDaysOfWeek()
        {
            DateTime temp = DateTime.Now;
            var dayPosition = 1;
            while ((int)temp.DayOfWeek != 0)
            {
                temp = temp.AddDays(-1);
                dayPosition++;
            }
            return dayPosition;
        }

        /// <summary>
        /// TimeSpan.Hours excludes whole days, so 90000 seconds (1 day, 1 hour) is formatted as
        /// "01:00:00".
        /// </summary>
        public static string SecondsToTimeConvert(double sec)
        {
            var t = TimeSpan.FromSeconds(sec);
            return string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);
        }

        /// <summary>
        /// Seconds are dropped from the text. 3900 seconds give "1 hours, 5 mins", and whole days
        /// beyond 23 hours are not shown.
        /// </summary>
        public static string SecondsToTimeConvertText(double sec)
        {
            var t = TimeSpan.FromSeconds(sec);
            string answerAsD = "";
            if (t.Hours < 10)
            {
                if (t.Minutes < 10)
                {
                    answerAsD = string.Format("{0:D1} hours, {1:D1} mins", t.Hours, t.Minutes, t.Seconds);
                }
                else
                {
                    answerAsD = string.Format("{0:D1} hours, {1:D2} mins", t.Hours, t.Minutes, t.Seconds);
                }
            }
            else
            {
                if (t.Minutes < 10)
                {
                    answerAsD = string.Format("{0:D2} hours, {1:D1} mins", t.Hours, t.Minutes, t.Seconds);
                }
                else
                {
                    answerAsD = string.Format("{0:D2} hours, {1:D2} mins", t.Hours, t.Minutes, t.Seconds);
                }
            }

            return answerAsD;
        }

        /// <summary>
        /// Needs at least three colon-separated numeric parts. "01:02:03" becomes 1*60+2 = 62
        /// minutes, then 62*60+3 = 3723 seconds.
        /// </summary>
        public static double TimeConvertToSec(string time)
        {
            string[] parts = time.Split(':');

            double hr = double.Parse(parts[0]);
            double mint = double.Parse(parts[1]);
            double sec = double.Parse(parts[2]);

            double timeByHour = hr * 60;
            timeByHour = mint + timeByHour;
            double timeByMin = timeByHour * 60;
            timeByMin = sec + timeByMin;

            return timeByMin;
        }

        /// <summary>
        /// A missing resource yields a null stream, which StreamReader rejects with an exception.
        /// </summary>
        public static string ReadFile(string name)
        {
            using (StreamReader reader = new StreamReader(GetFileFromResource(name), Encoding.UTF8))
                return reader.ReadToEnd();
        }
        public static bool IsLocationAvailable(string location)
        {
            // Empty input, a lone comma and zero coordinates count as no location; a coordinate of
            // exactly "0.0" is rejected.
            if (!DataValidators.IsValid(location) ||
                location.Split(',').Contains("0.0") ||
                location.Equals(",") ||
                location.Equals("0,0") ||
                location.Equals("0.0,0.0"))
            {
                return false;
            }
            else
            {
                // What reaches here is only checked for shape: exactly two comma-separated parts
                // that parse as numbers.
                return IsLocationParseable(location);
            }
        }

        public static bool IsLocationParseable(string location)
        {
            try
            {
                if (!location.Contains(','))
                    return false;
                // "12.5,77.3" passes, while "1,2,3" and "1," fail; any parse exception is turned
                // into false.
                var locationArray = location.Split(',');
                if (locationArray.Length != 2)
                    return false;
                double.Parse(locationArray.ElementAt(0));
                double.Parse(locationArray.ElementAt(1));
                return true;
            }
            catch (Exception e)
            {

                return false;
            }
        }

        /// <summary>
        /// "Data/my file.json" is looked up as "&lt;assembly name&gt;.Resources.Data.my_file.json".
        /// A name that is not found gives null from GetManifestResourceStream.
        /// </summary>
        public static Stream GetFileFromResource(string file)
        {
            try
            {
                var assembly = CurrentAssembly();
                return assembly.GetManifestResourceStream(assembly.GetName().Name + ".Resources." + PathParsing(file));
            }
            catch (Exception e)
            {
                return null;
            }
        }

        /// <summary>
        /// Only absolute URLs with the https scheme pass; http and relative URLs return false.
        /// </summary>
        public static bool CheckURLValid(string source)
        {
            Uri uriResult;
            return Uri.TryCreate(source, UriKind.Absolute, out uriResult) && uriResult.Scheme == Uri.UriSchemeHttps;
        }
        /// <summary>
        /// Same naming as GetFileFromResource but under the "Resources.Images." prefix, loaded from
        /// the App assembly.
        /// </summary>
        public static ImageSource GetImageFromResource(string file)
        {
            return ImageSource.FromResource(CurrentAssembly().GetName().Name + ".Resources.Images." + PathParsing(file), CurrentAssembly());
        }
        static double DegreesToRadians(double x)
        {
            return Math.PI * x / 180.0;
        }

        static double RadiansToDegrees(double x)
        {
            return x * 180.0 / Math.PI;
        }

        /// <summary>
        /// Initial great-circle bearing from the first point to the second, in degrees clockwise
        /// from north.
        /// </summary>
        public static double GetHeadingBetweenTwoGeoPoints(double fromLatitude, double fromLongitude, double toLatitude, double toLongitude)
        {

            var fromLat = DegreesToRadians(fromLatitude);
            var fromLon = DegreesToRadians(fromLongitude);
            var toLat = DegreesToRadians(toLatitude);
            var toLon = DegreesToRadians(toLongitude);
            var y = RadiansToDegrees(Math.Atan2(
                Math.Sin(toLon - fromLon) * Math.Cos(toLat),
                Math.Cos(fromLat) * Math.Sin(toLat) - Math.Sin(fromLat) * Math.Cos(toLat) * Math.Cos(toLon - fromLon)));
            // Atan2 gives -180 to 180. Due east stays at 90, and due west at -90 becomes 270, so
            // the result lies in [0, 360).
            if (y >= 0)
            {
                return y;
            }
            return 360.0 + y;
        }

        /// <summary>
        /// Packs crash details under the fixed keys "method", "message", "ex" and "class".
        /// </summary>
        internal static Dictionary<string, string> GetCrashInfoDictionary(string method, string message, string ex, string cn)
        {
            return new Dictionary<string, string>
                {
                    {"method", method},
                    {"message", message},
                    {"ex", ex},
                    {"class", cn},
                };
        }
        static string PathParsing(string path)
        {

            return path.Replace(' ', '_').Replace('/', '.');
        }

        static Assembly CurrentAssembly()
        {

            return typeof(App).GetTypeInfo().Assembly;
        }

        /// <summary>
        /// A plain toast with default styling is shown and its handle disposed at once; after that,
        /// the styled toast is shown at the bottom and left to run for the given duration.
        /// </summary>
        public static void ShowToast(string message, Color backgroundColor, Color textColor, int duration)
        {
            ToastConfig config = new Acr.UserDialogs.ToastConfig(message);
            Acr.UserDialogs.UserDialogs.Instance.Toast(config).Dispose();
            config = new Acr.UserDialogs.ToastConfig(message);
            config.SetBackgroundColor(backgroundColor);
            config.SetMessageTextColor(textColor);
            config.SetPosition(Acr.UserDialogs.ToastPosition.Bottom);
            config.SetDuration(duration);
            Acr.UserDialogs.UserDialogs.Instance.Toast(config);
        }

        /// <summary>
        /// Expects "yyyy-MM-dd" and reorders it as "Month DD, YYYY", so "YYYY-03-07" becomes "March
        /// 07, YYYY". With a time part, the time stays attached to the day piece, and an
        /// out-of-range month gives an empty month name.
        /// </summary>
        public static string GetFormattedDate(string date)
        {
            if (!DataValidators.IsValid(date) ||
                date.Equals("0000-00-00") ||
                date.Equals("0000-00-00 00:00:00"))
            {
                return "Not Available";
            }
            string[] splittedString = date.Split('-');

            return GetFullMonth(int.Parse(splittedString.ElementAt(1))) + " " + splittedString.ElementAt(2) + ", " + splittedString.ElementAt(0);
        }

        /// <summary>
        /// Same layout as the single-argument overload, with an optional three-letter month.
        /// </summary>
        public static string GetFormattedDate(string date, bool IsShortMonth)
        {
            if (!DataValidators.IsValid(date) ||
                date.Equals("0000-00-00") ||
                date.Equals("0000-00-00 00:00:00"))
            {
                return "Not Available";
            }
            string[] splittedString = date.Split('-');
            if (IsShortMonth)
                return GetShortMonth(int.Parse(splittedString.ElementAt(1))) + " " + splittedString.ElementAt(2) + ", " + splittedString.ElementAt(0);
            else
                return GetFullMonth(int.Parse(splittedString.ElementAt(1))) + " " + splittedString.ElementAt(2) + ", " + splittedString.ElementAt(0);
        }

        /// <summary>
        /// Uses only hours and minutes, ignoring any seconds: "01:30" gives 90 / 60 = 1.5. Empty
        /// input returns 0.
        /// </summary>
        public static double TimetoHours(string time)
        {
            if (!DataValidators.IsValid(time))
                return 0;

            var splitTime = time.Split(':');
            return ((int.Parse(splitTime[0]) * 60) + int.Parse(splitTime[1])) / 60.0;
        }
        /// <summary>
        /// "01:30" gives 1*60+30 = 90 minutes; seconds are ignored and empty input returns 0.
        /// </summary>
        public static double TimetoMinutes(string time)
        {
            if (!DataValidators.IsValid(time))
                return 0;

            var splitTime = time.Split(':');
            return ((int.Parse(splitTime[0]) * 60) + int.Parse(splitTime[1]));
        }

        public static DateTime ParsedDate(string date)
        {
            DateTime dt = DateTime.Now;
            // TryParseExact sets dt to DateTime.MinValue when parsing fails, so that value is what
            // both branches return for bad input.
            if (!DateTime.TryParseExact(date, "yyyy-MM-dd HH:mm:ss", CultureInfo.CurrentCulture, DateTimeStyles.None, out dt))
                return dt;
            else
                return dt;
        }

        /// <summary>
        /// Maps 1 to 12 to English month names; any other number gives an empty string.
        /// </summary>
        public static string GetFullMonth(int month)
        {
            if (month.Equals(1))
                return "January";
            else if (month.Equals(2))
                return "February";
            else if (month.Equals(3))
                return "March";
            else if (month.Equals(4))
                return "April";
            else if (month.Equals(5))
                return "May";
            else if (month.Equals(6))
                return "June";
            else if (month.Equals(7))
                return "July";
            else if (month.Equals(8))
                return "August";
            else if (month.Equals(9))
                return "September";
            else if (month.Equals(10))
                return "October";
            else if (month.Equals(11))
                return "November";
            else if (month.Equals(12))
                return "December";
            else
                return string.Empty;
        }

        public static string GetShortMonth(int month)
        {
            // The length guard keeps Remove(3) from throwing on short names. "May" and the empty
            // string for an invalid month are returned as they are.
            if (GetFullMonth(month).Length <= 3)
                return GetFullMonth(month);
            else
                return GetFullMonth(month).Remove(3);
        }
    }
}
