using System;
using Kies.Interface.Framework;
using Kies.Interface.MainUI;
using Kies.Interface.Multimedia;

namespace Kies.Interface.Device
{
    /// <summary>
    /// Works on the files, playlists and memories of one connected device. Operations report
    /// through their ExecCallback.
    /// </summary>
    public interface IDeviceHelper
    {
        #region Events

        event EventHandler<FileServiceEventArgs> FileEvent;

        event EventHandler<PlayListEventArgs> CreatePlayListEvent;

        event EventHandler<PlayListItemEventArgs> InsertPlayListItemEvent;

        #endregion

        #region Device

        IDevice Device { get; }

        string DeviceName { get; }

        bool IsTaskCanceled { get; set; }

        string GetCurrentTask();

        void CancelOperations();

        bool CheckSupportApp(DeviceServiceEnum service);

        /// <summary>
        /// The device data service of type T, for example IEBook.
        /// </summary>
        T GetDataService<T>();

        bool IsDriveReady(IDeviceConnectionInfo conInfo);

        void GetMemorySize(IDeviceConnectionInfo conInfo, ref long total, ref long free);

        void OpenBrowser(string path);

        /// <summary>
        /// s without any of the characters in badChars.
        /// </summary>
        string GetMakeTrimString(string badChars, string s);

        #endregion

        #region Files

        EMediaType RetrieveFileMediaType(string path);

        void ListAllFiles(IDeviceConnectionInfo conInfo, EContentsType type, ExecCallback callback);

        void ListFileInformation(EContentsType type, string folder, ExecCallback callback);

        /// <summary>
        /// Copies the device file to localFolder for reading its metadata; handler is called when
        /// the copy is there.
        /// </summary>
        void GetMetaData_MTP(string devicePath, string localFolder, CallBackHandler handler);

        void Delete(IDeviceConnectionInfo conInfo, string path, ITaskProvider provider, ExecCallback callback);

        void DeleteFile(EMediaType type, string path, ExecCallback callback);

        void RenameDeviceFile(IDeviceConnectionInfo conInfo, string oldPath, string newName, ExecCallback callback);

        void TransferToDevice(TransferDeviceASyncParam param, TransferDeviceASyncFlag flag);

        void TransferToPC(DevFileInfo[] files, ulong totalSize, string targetFolder, ExecCallback callback, bool showProgress, bool overwrite = false);

        void TransferToPC(IDeviceConnectionInfo conInfo, string[] paths, ulong totalSize, string targetFolder, ExecCallback callback, TransferPCFlag flag);

        void TransferDeviceToDevice(IDeviceConnectionInfo source, string[] paths, IDeviceConnectionInfo target, ExecCallback callback, bool showProgress, bool overwrite);

        /// <summary>
        /// Copies a PC file into destFolder on the device and calls done when it is there.
        /// </summary>
        void CopyFileFromPC(string destFolder, string sourcePath, bool overwrite, Action<object> done);

        #endregion

        #region Cache

        void RefreshDeviceCache();

        bool CheckExistCache(FileInfo_ fileInfo);

        void AddCacheFile(FileInfo_ fileInfo);

        void DeleteCacheFile(FileInfo_ fileInfo, EMediaType type, CompareDuplicateCache compare);

        #endregion

        #region Playlists

        void ListPlaylist(EContentsType type, ExecCallback callback);

        void ListPlaylistItem(EContentsType type, string playlistName, ExecCallback callback);

        void CreatePlaylist(EContentsType type, string title, ExecCallback callback);

        void AddPlaylist(EMediaType type, string name, ExecCallback callback);

        void DeletePlaylist(EContentsType type, string playlistName, ExecCallback callback);

        void InsertPlaylistItem(EContentsType type, string playlistName, string itemPath, ExecCallback callback);

        void AddTrackBATPlaylist(IDeviceConnectionInfo conInfo, string playlistName, EMediaType type, string path, ExecCallback callback);

        void DeletePlaylistItem(EContentsType type, string playlistName, string itemPath, ITaskProvider provider, ExecCallback callback);

        #endregion
    }
}
