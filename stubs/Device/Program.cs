// Device stand-in: the console device. Starts the app (DeviceHost: SCHOOL_PORTAL_URL, DEVICE_DIR),
// prints the screen, then runs one command a line from standard input until "quit" or its end,
// echoing each command as "> command" before the screen it leads to.
using System;

namespace DeviceStandIn
{
    public static class Program
    {
        public static void Main()
        {
            var session = DeviceHost.Start(Console.Out);
            for (string line; (line = Console.ReadLine()) != null && line.Trim() != "quit";)
            {
                Console.WriteLine("> " + line);
                session.Send(line);
            }
        }
    }
}
