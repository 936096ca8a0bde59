// Stand-in for Plugin.DeviceInfo: CrossDeviceInfo.Current.AppVersion is the entry assembly's version.
using System.Reflection;

namespace Plugin.DeviceInfo
{
    public static class CrossDeviceInfo
    {
        public static DeviceInfoImplementation Current { get; } = new DeviceInfoImplementation();
    }

    public class DeviceInfoImplementation
    {
        /// <summary>
        /// Gives the assembly version, whereas the real plugin on Android gives the package's
        /// version name.
        /// </summary>
        public string AppVersion => (Assembly.GetEntryAssembly() ?? typeof(DeviceInfoImplementation).Assembly).GetName().Version?.ToString();
    }
}
