// Stands in for the school portal server the app talks to: a small ASP.NET Core host that
// answers the app's "api/index.php?<query>" calls from data.json and serves the files under uploads/.
using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.Logging;

namespace SchoolPortal
{
    public static class Server
    {
        // Port from SCHOOL_PORTAL_PORT (default 5080), unless --urls / ASPNETCORE_URLS says otherwise.
        public static void Main(string[] args)
        {
            var port = int.TryParse(Environment.GetEnvironmentVariable("SCHOOL_PORTAL_PORT"), out var p) ? p : 5080;
            var app = Build(port, args, true);
            app.Lifetime.ApplicationStarted.Register(() =>
                Console.WriteLine("School portal: " + string.Join(", ", app.Urls.Select(u => u.TrimEnd('/') + "/renlelio/"))));
            app.Run();
        }

        // Starts the portal on 127.0.0.1:port with fresh data; dispose the result to stop it.
        public static WebApplication Start(int port)
        {
            var app = Build(port, new string[0], false);
            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        static WebApplication Build(int port, string[] args, bool log)
        {
            var dir = Path.GetDirectoryName(typeof(Server).Assembly.Location);
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = dir });
            builder.Logging.SetMinimumLevel(log ? LogLevel.Warning : LogLevel.None);
            if (string.IsNullOrEmpty(builder.Configuration["urls"]))
                builder.WebHost.UseUrls("http://127.0.0.1:" + port);
            var app = builder.Build();
            var portal = new Portal(Data.Load(Path.Combine(dir, "data.json")));
            var uploads = Path.GetFullPath(Path.Combine(dir, "uploads")) + Path.DirectorySeparatorChar;
            var types = new FileExtensionContentTypeProvider();
            app.MapGet("/renlelio/uploads/{**file}", (string file) =>
            {
                if (!types.TryGetContentType(file ?? "", out var type)) type = "application/octet-stream";
                var kept = portal.Upload("uploads/" + file);
                if (kept != null) return Results.File(kept, type);
                var path = Path.GetFullPath(Path.Combine(uploads, file ?? ""));
                return path.StartsWith(uploads) && File.Exists(path) ? Results.File(path, type) : Results.NotFound();
            });
            app.Map("/renlelio/{**rest}", async (HttpContext c) =>
            {
                var form = c.Request.HasFormContentType ? await c.Request.ReadFormAsync() : null;
                var reply = portal.Handle(c.Request.QueryString.Value ?? "", form,
                    "http://" + c.Request.Host + "/renlelio/");
                return Results.Text(reply, "application/json; charset=utf-8");
            });
            return app;
        }
    }
}
