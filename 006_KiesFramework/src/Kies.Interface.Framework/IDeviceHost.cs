/*
 * The plugin that stands for one connected device in the sidebar tree and holds that device's
 * plugins. ItemTable holds the shared content tables listed from the device root: [0] audio,
 * [1] image, [2] video, [3] document.
 */
using System.Collections.Generic;
using System.Data;
using Kies.Interface.Device;
using Kies.Interface.Multimedia;

namespace Kies.Interface.Framework
{
    public interface IDeviceHost : IPlugin
    {
        IDeviceHelper DeviceHelper { get; set; }

        IList<IDevicePlugin> DevicePluginList { get; }

        IList<DataTable> ItemTable { get; }

        bool IsFusInProgress { get; }

        bool IsGetMetaData { get; }

        bool IsListingFromRoot { get; }

        bool IsLoadingNonCancelable { set; }

        bool IsModemListing { get; set; }

        bool IsPrivacyLockCanceled { set; }

        bool IsTaskWorking { get; }

        bool SkipOnSelectedOnce { get; set; }

        void LoadDevicePlugin();

        void DevicePluginReload();

        void SetListedStatusofDevicePlugin();

        void ShowLoadingAnimationofDevicePlugin(bool show);

        void SetForceTaskCanceled();

        void RefreshMetadata();

        void DeviceUnLockView();

        LockResponseInfo CheckPrivacyLock(PrivacyLockType type);

        bool CheckPodCastData(FileInfo_ fileInfo);

        /// <summary>
        /// May return several folders separated by ";".
        /// </summary>
        string GetDefaultFolder(IDeviceConnectionInfo conInfo, EMediaType mediaType, bool b);

        string GetSupportMusicFromDevice();

        string GetSupportPhotoFromDevice();

        string GetAllVideoFormat();
    }
}
