/*
 * A connected device as the pages see it. Its display name is the one the user gave it in the
 * sidebar, or the one it reports.
 */
using System;
using System.Collections.Generic;

namespace Kies.Interface.Device
{
    /// <summary>
    /// A connected device with its memories (DeviceConnectionList) and what it reports about
    /// itself.
    /// </summary>
    public interface IDevice : IDeviceInfo
    {
        /// <summary>
        /// Raised when the memories change, for example when a card is inserted or taken out.
        /// </summary>
        event EventHandler AddableConnectionEvent;

        string DisplayName { get; set; }

        string PhoneNumber { get; }

        string IMEI { get; }

        string Operator { get; }

        string DCAProgID { get; }

        DeviceType Type { get; }

        DeviceConnectMode DeviceConnectionMode { get; }

        List<IDeviceConnectionInfo> DeviceConnectionList { get; }

        bool IsDummyDevice { get; }

        bool IsForeignClassic { get; }

        MusicInfo MusicInfo { get; }

        PhotoInfo PhotoInfo { get; }

        VideoInfo VideoInfo { get; }

        /// <summary>
        /// True when the format lists in MusicInfo, PhotoInfo and VideoInfo come from the phone's
        /// own information and hold comma lists.
        /// </summary>
        bool IsUsedPhoneinfo();

        /// <summary>
        /// Reads one value of the device profile, for example ("Contents", 131105), which holds
        /// the contents version such as "2.1".
        /// </summary>
        string GetPropertyValueFromProfile(string section, int id);

        /// <summary>
        /// True while the device is busy with the given operation.
        /// </summary>
        bool CheckWorking(DeviceOperation operation);

        void Close(DisconnectionOrigin origin);
    }
}
