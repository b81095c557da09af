/*
 * The host that loads the plugins and gives them the shared services of the program.
 */
using Kies.Interface.AllShare;
using Kies.Interface.Device;
using Kies.Interface.MainUI;
using Kies.Interface.Multimedia;
using Kies.Interface.Multimedia.DRM;
using Kies.Interface.Multimedia.MediaPlay;
using Kies.Interface.Multimedia.Metadata;
using Kies.Interface.StoreService;
using Kies.Interface.Util;

namespace Kies.Interface.Framework
{
    public interface IPluginHost
    {
        #region Services

        IEnvironVar EnvironVar { get; }

        IPluginTree PluginTree { get; }

        IMenuControl MainMenu { get; }

        IProgressManager ProgressManager { get; }

        ICommonDialog CommonDialog { get; }

        IDeviceCenter DeviceCenter { get; }

        IAllShareCenter AllShareCenter { get; }

        IPlayerControl Player { get; }

        IClipboardManager ClipboardManager { get; }

        IDragDropHelper DragDropHelper { get; }

        IDeviceFileDBManager DeviceMediaFileManager { get; }

        IFileFormatManager FileFormatManager { get; }

        IMetadataManager MetadataManager { get; }

        IDRMManagement DRMManager { get; }

        IMyfreeCodecCheck MyfreeCodecChecker { get; }

        ICRMManager CRMManager { get; }

        IStoreManager StoreManager { get; }

        ILogger KiesLogger { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Tells whether the device supports the file's media type, and gives the type it was
        /// taken for.
        /// </summary>
        bool CheckSupportedMediaType(IDeviceHelper deviceHelper, string filePath, out EMediaType fixedFileType);

        bool IsVoiceRecordFile(string DCAProgID, string filePath);

        /// <summary>
        /// Sends an automated test (BAT) result to the BAT plugin; false when there is none.
        /// </summary>
        bool SendBATResult(ActionResponse response);

        /// <summary>
        /// Hands a message to the loaded plug-in of that category and type name and returns its
        /// OnReceivePluginMessage answer; false when there is no such plug-in.
        /// </summary>
        bool SendPluginMessage(PluginCategoryEnum pluginCategoryType, string targetPluginTypeFullName, object param);

        void NormalTerminate();

        #endregion
    }
}
