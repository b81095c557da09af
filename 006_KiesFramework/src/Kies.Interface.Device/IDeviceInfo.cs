namespace Kies.Interface.Device
{
    /// <summary>
    /// A connected device as listed by IDeviceCenter.GetConnectedDeviceList.
    /// </summary>
    public interface IDeviceInfo
    {
        string ModelName { get; }

        string Platform { get; }
    }
}
