// Stands in for Syncfusion.Licensing (Syncfusion licence registration).
// The licence check stays in force: this stand-in accepts no key and makes none; it only returns.
namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        public static void RegisterLicense(string licenseKey) { }
    }
}
