/*
 * Platform contract that returns an identifier string for the device.
 */
namespace sollaRia
{
    public interface IDevice
    {
        string GetIdentifier();
    }
}
