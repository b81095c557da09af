using System;

namespace Kies.Interface.Device
{
    /// <summary>
    /// One memory of a device (internal or card) and the connection that reaches it.
    /// </summary>
    public interface IDeviceConnectionInfo
    {
        /// <summary>
        /// Raised when the memory's state changes, for example when the card is removed.
        /// </summary>
        event EventHandler<DeviceConnectionEventArgs> OpenStateEvent;

        IDevice Parent { get; }

        ConnectionMode ConnectionMode { get; }

        VolumeInfo VolumeInfo { get; }

        int HardwareIndex { get; }

        string HardwareID { get; }

        bool CanBeBrowsed { get; }

        /// <summary>
        /// The drive of a memory mounted as a disk, such as "E:\".
        /// </summary>
        string Drive { get; }

        string DisplayVolumeName { get; }

        string FilePath { get; }

        string GetPathName();

        /// <summary>
        /// Reads a value of the device database, such as "StorageName", "StorageName1" or
        /// "StorageName2".
        /// </summary>
        string GetDeviceDBProperty(string name);

        void ExportFile(string[] devicePaths, string pcFolder, ExecCallback callback);

        void ImportFile(string playlistName, string[] pcFiles, ExecCallback callback);
    }
}
