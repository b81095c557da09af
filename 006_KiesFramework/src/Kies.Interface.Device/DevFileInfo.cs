namespace Kies.Interface.Device
{
    /// <summary>
    /// A device file to copy to the PC: the memory it lies on and its path there.
    /// </summary>
    public class DevFileInfo
    {
        public IDeviceConnectionInfo conInfo;
        public string devicePath;
    }
}
