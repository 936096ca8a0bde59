using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;
using sollaRia;
using Api = sollaRia.Services.Services;

namespace sollaRia.Tests
{
    // The app's own service calls against the replacement portal. App keeps its server and student
    // in static fields, so tests that set them share the "App" collection and never run at once.
    [Collection("App")]
    public class PortalTests
    {
        static Microsoft.AspNetCore.Builder.WebApplication StartPortal()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            App.systemURL = "http://127.0.0.1:" + port + "/renlelio/";
            App.systemType = "renlelio";
            return SchoolPortal.Server.Start(port);
        }

        [Fact]
        public async Task Login_succeeds()
        {
            await using var portal = StartPortal();
            var res = await Api.LoginService("0", "S1001", "river123");
            Assert.Equal("success", res.Status);
            Assert.Equal("Maya Fernando", res.student.name);
            Assert.Equal("1", res.student.unit_id);
        }

        [Fact]
        public async Task Login_with_wrong_password_fails()
        {
            await using var portal = StartPortal();
            var res = await Api.LoginService("1", "S1001", "wrong");
            Assert.NotEqual("success", res.Status);
            Assert.Equal("Incorrect password. Please try again.", res.Message);
        }

        [Fact]
        public async Task Changed_password_is_the_one_that_logs_in()
        {
            await using var portal = StartPortal();
            var login = await Api.LoginService("0", "S1002", "river456");
            App.studentInfo = login.student;
            App.SelectedUnitID = login.student.unit_id;
            Assert.Equal("success", (await Api.ChangePasswordService("new-pass-1")).Status);
            Assert.NotEqual("success", (await Api.LoginService("0", "S1002", "river456")).Status);
            Assert.Equal("success", (await Api.LoginService("0", "S1002", "new-pass-1")).Status);
        }
    }
}
