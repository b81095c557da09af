namespace Kies.Common.DeviceServiceLib.Interface.DeviceManagement
{
    /// <summary>
    /// The device-management side of a connected device; the device object of
    /// Kies.Interface.Device.IDeviceConnectionInfo.Parent also implements it.
    /// </summary>
    public interface IDevice
    {
        PhoneInfoHelper PhoneInfoHelper { get; }
    }
}
