using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace sollaRia.Tests
{
    // Test helper: a replacement portal on a free loopback port, and the app started through
    // MainActivity on the device stand-in, in a process of its own as an Android start is, driven
    // by the device's own commands. The device folder lasts for the Phone, so a second Run is the
    // next start of the app on the same device.
    public sealed class Phone : IDisposable
    {
        public readonly string PortalUrl;
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "sollaRia-device-" + Guid.NewGuid().ToString("N"));
        readonly Microsoft.AspNetCore.Builder.WebApplication portal;
        readonly string language;

        /// <param name="language">The device's language and region as a locale, e.g. "fr_FR.UTF-8"; none is the default.</param>
        public Phone(string language = null)
        {
            this.language = language;
            // The portal's data counts days from today and its all-day classes end at 23:59, so a
            // test does not start in the day's last two minutes; it starts once the next day has.
            var left = TimeSpan.FromDays(1) - DateTime.Now.TimeOfDay;
            if (left < TimeSpan.FromMinutes(2))
                System.Threading.Thread.Sleep(left + TimeSpan.FromSeconds(1));
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            portal = SchoolPortal.Server.Start(port);
            PortalUrl = "http://127.0.0.1:" + port + "/renlelio/";
        }

        /// <summary>The commands that sign a student in from the login screen, then the rest.</summary>
        public static string[] SignIn(string school, string id, string password, params string[] then) =>
            new[] { "type SchoolCodeField " + school, "type StudentIDField " + id, "type PasswordField " + password, "tap Login" }.Concat(then).ToArray();

        /// <summary>Starts the app, sends the commands, quits; [0] is the first screen, [i] the screen after command i.</summary>
        public string[] Run(params string[] commands)
        {
            var info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Device.dll") + "\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                WorkingDirectory = AppContext.BaseDirectory
            };
            info.Environment["SCHOOL_PORTAL_URL"] = PortalUrl;
            info.Environment["DEVICE_DIR"] = Dir;
            if (language != null)
                info.Environment["LC_ALL"] = language;
            using var p = Process.Start(info);
            var err = p.StandardError.ReadToEndAsync();
            foreach (var c in commands) p.StandardInput.WriteLine(c);
            p.StandardInput.WriteLine("quit");
            p.StandardInput.Close();
            var output = p.StandardOutput.ReadToEndAsync();
            if (!p.WaitForExit(180000)) { p.Kill(true); throw new TimeoutException("the device did not quit"); }
            var screens = ("\n" + output.Result).Split("\n> ").Select(s => s.Trim('\n')).ToArray();
            if (screens.Length != commands.Length + 1) throw new Exception("the device stopped early:\n" + output.Result + err.Result);
            return screens;
        }

        /// <summary>The portal stops answering (its host is then unreachable).</summary>
        public void StopPortal() => portal.StopAsync().Wait();

        public void Dispose()
        {
            portal.DisposeAsync().AsTask().Wait();
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }
    }
}
