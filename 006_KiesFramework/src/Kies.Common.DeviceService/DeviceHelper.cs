/*
 * Works on the files and playlists of one connected stand-in phone (stubs/DevicePhone). Every job
 * runs on a worker thread, after the jobs asked for before it, and reports through its
 * ExecCallback: each item as it is done, then the end of the job. A file error ends a job with the
 * error and the job's last status. Reports and file events reach the pages through the UI thread's
 * context, as the device service's do.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

using DevicePhone;
using Kies.Common.Metadata;
using Kies.Common.Metadata.DRM;
using Kies.Interface.Device;
using Kies.Interface.DeviceDataService;
using Kies.Interface.Framework;
using Kies.Interface.MainUI;
using Kies.Interface.Multimedia;
using Kies.Interface.Multimedia.Metadata;
using Kies.Interface.Multimedia.DRM;
using Kies.Locale.Resources;

namespace Kies.Common.DeviceService
{
    public class DeviceHelper : IDeviceHelper
    {
        private const string PuoidPrefix = "[PUOID]";

        private readonly StandInPhone _phone;
        private readonly IFileFormatManager _fileFormatManager;
        private readonly SynchronizationContext _context;
        private readonly DRMManager _drmManager = new DRMManager();
        private readonly Device _device;
        private readonly object _jobLock = new object();
        private readonly HashSet<string> _cache = new HashSet<string>();
        private EBookService _eBookService;
        private int _jobCount;

        public event EventHandler<FileServiceEventArgs> FileEvent;
        public event EventHandler<PlayListEventArgs> CreatePlayListEvent;
        public event EventHandler<PlayListItemEventArgs> InsertPlayListItemEvent;

        /// <summary>
        /// Reports and file events go through the context, or at once when there is none.
        /// </summary>
        public DeviceHelper(StandInPhone phone, IFileFormatManager fileFormatManager, SynchronizationContext context)
        {
            _phone = phone;
            _fileFormatManager = fileFormatManager;
            _context = context;
            _device = new Device(this, phone);
        }

        #region Device

        public IDevice Device
        {
            get { return _device; }
        }

        public string DeviceName
        {
            get { return _device.DisplayName; }
        }

        /// <summary>
        /// Set by CancelOperations: the running job and the jobs waiting behind it stop at their
        /// next item. Asking for a new job clears it.
        /// </summary>
        public bool IsTaskCanceled { get; set; }

        /// <summary>
        /// How many jobs are running or waiting; empty while the phone is idle.
        /// </summary>
        public string GetCurrentTask()
        {
            return _jobCount > 0 ? string.Format(Res.MNU_TasksAreInProgress, _jobCount) : string.Empty;
        }

        public void CancelOperations()
        {
            IsTaskCanceled = true;
        }

        /// <summary>
        /// The services are the ones the phone names; a locked phone offers none.
        /// </summary>
        public bool CheckSupportApp(DeviceServiceEnum service)
        {
            return !_phone.IsLocked && _phone.Services.Split(',')
                .Any(name => string.Equals(name.Trim(), service.ToString(), StringComparison.OrdinalIgnoreCase));
        }

        public T GetDataService<T>()
        {
            if (typeof(T) == typeof(IEBook))
            {
                if (_eBookService == null)
                    _eBookService = new EBookService(_phone, this);
                return (T)(object)_eBookService;
            }
            return default(T);
        }

        /// <summary>
        /// A locked phone keeps its memories closed.
        /// </summary>
        public bool IsDriveReady(IDeviceConnectionInfo conInfo)
        {
            return !_phone.IsLocked && Directory.Exists(conInfo.FilePath);
        }

        /// <summary>
        /// A memory whose folder is gone (a card taken out) has no space.
        /// </summary>
        public void GetMemorySize(IDeviceConnectionInfo conInfo, ref long total, ref long free)
        {
            if (!Directory.Exists(conInfo.FilePath))
            {
                total = free = 0;
                return;
            }
            _phone.GetSpace(out total, out free);
        }

        public void OpenBrowser(string path)
        {
            System.Diagnostics.Process.Start("explorer.exe", "\"" + path + "\"");
        }

        public string GetMakeTrimString(string badChars, string s)
        {
            return new string(s.Where(c => badChars.IndexOf(c) < 0).ToArray());
        }

        #endregion

        #region Jobs

        /// <summary>
        /// Queues a job. While it runs the device reports the given operations as working; a file
        /// error that the job does not handle itself is reported with failStatus.
        /// </summary>
        private void Run(ExecCallback callback, CallStatus failStatus, Action job, params DeviceOperation[] operations)
        {
            IsTaskCanceled = false;
            Interlocked.Increment(ref _jobCount);
            ThreadPool.QueueUserWorkItem(state =>
            {
                lock (_jobLock)
                {
                    _device.WorkingOperations = operations;
                    try
                    {
                        job();
                    }
                    catch (Exception e)
                    {
                        if (!IsFileError(e))
                            throw;
                        Report(callback, GetError(e), failStatus, null, null, e.Message);
                    }
                    finally
                    {
                        _device.WorkingOperations = new DeviceOperation[0];
                        Interlocked.Decrement(ref _jobCount);
                    }
                }
            });
        }

        /// <summary>
        /// Runs the action through the context, or at once when there is none.
        /// </summary>
        private void Post(Action action)
        {
            if (_context != null)
                _context.Post(state => action(), null);
            else
                action();
        }

        private void Report(ExecCallback callback, CallError error, CallStatus status, FileInfo_ fileInfo, ITaskProvider provider = null, string message = "")
        {
            if (callback != null)
            {
                CallbackInfo info = new CallbackInfo(error, status, message, 0, 0, fileInfo, provider);
                Post(() => callback(info));
            }
        }

        /// <summary>
        /// Tells the pages of a change on the phone, as the device's file service does: Access
        /// for a file that came, Delete for one that went, DownloadEnd when a transfer to the
        /// phone has ended.
        /// </summary>
        internal void RaiseFileEvent(EventMode mode, FileInfo_ fileInfo)
        {
            Post(() =>
            {
                if (FileEvent != null)
                    FileEvent(this, new FileServiceEventArgs(mode, fileInfo));
            });
        }

        /// <summary>
        /// Passes each report on and tells a report of status after once more with status also:
        /// the pages that call one operation read its steps under different statuses.
        /// </summary>
        private static ExecCallback AlsoReport(ExecCallback callback, CallStatus after, CallStatus also)
        {
            if (callback == null)
                return null;

            return info =>
            {
                bool result = callback(info);
                if (info.Status == after)
                    callback(new CallbackInfo(info.Error, also, info.ErrorMessage, 0, 0, info.FileInfo, info.Provider));
                return result;
            };
        }

        private static bool IsFileError(Exception e)
        {
            return e is IOException || e is UnauthorizedAccessException;
        }

        private static CallError GetError(Exception e)
        {
            return e is FileNotFoundException || e is DirectoryNotFoundException ? CallError.WRONG_PATH : CallError.PROHIBIT;
        }

        /// <summary>
        /// Copies files one by one with copy, which returns the copy's FileInfo_ or null when the
        /// target is there already. Each file is reported with eachStatus, the end with endStatus,
        /// the error of the last file that failed and that file (or the last file); a refused
        /// protected file is kept for the end, so the pages tell of it. Copies to the phone refuse
        /// a protected Windows Media file with DRM_ERROR and end with DownloadEnd; a file that is
        /// there but cannot be copied to the PC is told with FILTERED, by which the pages count
        /// failed copies (a file gone from the phone stays WRONG_PATH).
        /// </summary>
        internal void CopyFiles(IEnumerable<string> sources, Func<string, FileInfo_> copy, bool toPhone, CallStatus eachStatus, CallStatus endStatus, ExecCallback callback, params DeviceOperation[] operations)
        {
            Run(callback, endStatus, () =>
            {
                CallError lastError = CallError.None;
                FileInfo_ lastFile = null;
                foreach (string source in sources)
                {
                    if (IsTaskCanceled)
                    {
                        Report(callback, CallError.None, CallStatus.Cancelled, null);
                        return;
                    }

                    CallError error = CallError.AlreadyExist;
                    FileInfo_ fileInfo = null;
                    if (toPhone && _drmManager.GetDRMType(source) != eDRMType.None)
                    {
                        error = CallError.DRM_ERROR;
                    }
                    else
                    {
                        try
                        {
                            fileInfo = copy(source);
                            if (fileInfo != null)
                                error = CallError.None;
                        }
                        catch (Exception e)
                        {
                            if (!IsFileError(e))
                                throw;
                            error = GetError(e);
                            if (!toPhone && error == CallError.PROHIBIT)
                                error = CallError.FILTERED;
                        }
                    }

                    if (error != CallError.None)
                        fileInfo = _device.GetMemory(source).CreateFileInfo(source);
                    if ((error != CallError.None || lastError == CallError.None) && lastError != CallError.DRM_ERROR)
                        lastFile = fileInfo;
                    if (error != CallError.None && lastError != CallError.DRM_ERROR)
                        lastError = error;
                    Report(callback, error, eachStatus, fileInfo);
                }
                Report(callback, lastError, endStatus, lastFile);
                if (toPhone)
                    RaiseFileEvent(EventMode.DownloadEnd, lastFile);
            }, operations);
        }

        /// <summary>
        /// Copies a PC (or phone) file into the phone's folder for its kind and, when a playlist is
        /// named, adds it to that playlist; null when the phone has the file already.
        /// </summary>
        internal FileInfo_ Import(DeviceConnectionInfo memory, string file, bool overwrite, string playlistName)
        {
            if (!Directory.Exists(memory.FilePath))
                throw new DirectoryNotFoundException(memory.FilePath);
            string folder = Path.Combine(memory.FilePath, GetMediaFolder(file));
            string phonePath = _phone.Import(file, folder, overwrite);
            if (phonePath == null)
            {
                // The phone has the file already; it still goes into the playlist.
                if (!string.IsNullOrEmpty(playlistName))
                    _phone.AddPlaylistItem(playlistName, Path.Combine(folder, Path.GetFileName(file)));
                return null;
            }

            if (!string.IsNullOrEmpty(playlistName))
                _phone.AddPlaylistItem(playlistName, phonePath);

            FileInfo_ fileInfo = memory.CreateFileInfo(phonePath);
            AddCacheFile(fileInfo);
            return fileInfo;
        }

        /// <summary>
        /// Copies a phone file to a PC folder. The result names the PC copy, with the phone file
        /// as SourcePath ("[PUOID]&lt;puoid&gt;\&lt;path&gt;" on an MTP memory, by which the page
        /// finds the row); null when the PC has the file already.
        /// </summary>
        internal FileInfo_ Export(string phonePath, string pcFolder, bool overwrite)
        {
            string pcPath = _phone.Export(phonePath, pcFolder, overwrite);
            if (pcPath == null)
                return null;

            FileInfo_ source = _device.GetMemory(phonePath).CreateFileInfo(phonePath);
            FileInfo_ fileInfo = new FileInfo_(source.ConInfo, pcPath, source.PUOID, source.ObjectID, source.Size, source.CreatedTime, source.ModifiedTime, false);
            fileInfo.SourcePath = source.ConInfo.ConnectionMode == ConnectionMode.MTP
                ? PuoidPrefix + source.PUOID + Path.DirectorySeparatorChar + phonePath : phonePath;
            return fileInfo;
        }

        /// <summary>
        /// "[PUOID]&lt;puoid&gt;&lt;path&gt;" names the file by both; the PUOID is the path below
        /// the root, so the full path starts where the root does. Without the root the rest is
        /// taken as a path below it.
        /// </summary>
        private string StripPuoid(string path)
        {
            if (!path.StartsWith(PuoidPrefix))
                return path;

            int index = path.IndexOf(_phone.Root, PuoidPrefix.Length, StringComparison.OrdinalIgnoreCase);
            return index < 0 ? path.Substring(PuoidPrefix.Length) : path.Substring(index);
        }

        #endregion

        #region Files

        public EMediaType RetrieveFileMediaType(string path)
        {
            return _fileFormatManager.RetrieveFileMediaType(path);
        }

        /// <summary>
        /// The phone folder that files of the given file's kind go to.
        /// </summary>
        internal string GetMediaFolder(string path)
        {
            EMediaType type = RetrieveFileMediaType(path);
            if ((type & EMediaType.Music) == EMediaType.Music)
                return "Music";
            if ((type & EMediaType.Image) == EMediaType.Image)
                return "Pictures";
            if ((type & EMediaType.Video) == EMediaType.Video)
                return "Videos";
            if ((type & EMediaType.Document) == EMediaType.Document)
                return Path.Combine("Ebook", "import");
            return "Download";
        }

        /// <summary>
        /// True when the file is of the kind of media the content type lists; every file belongs
        /// to a content type that names no kind.
        /// </summary>
        internal bool IsOfKind(string path, EContentsType type)
        {
            EMediaType kind = (type == EContentsType.Playlist) ? EMediaType.PLAYLIST : FileFormat.GetMediaKind(type);
            return (RetrieveFileMediaType(path) & kind) == kind;
        }

        /// <summary>
        /// Reports each path with Progress (and puts it in the cache), then LOAD_COMPLETED.
        /// </summary>
        private void ReportFiles(DeviceConnectionInfo memory, IEnumerable<string> paths, ExecCallback callback)
        {
            foreach (string path in paths)
            {
                if (IsTaskCanceled)
                {
                    Report(callback, CallError.None, CallStatus.Cancelled, null);
                    return;
                }

                FileInfo_ fileInfo = memory.CreateFileInfo(path);
                AddCacheFile(fileInfo);
                Report(callback, CallError.None, CallStatus.Progress, fileInfo);
            }
            Report(callback, CallError.None, CallStatus.LOAD_COMPLETED, null);
        }

        public void ListAllFiles(IDeviceConnectionInfo conInfo, EContentsType type, ExecCallback callback)
        {
            DeviceConnectionInfo memory = (DeviceConnectionInfo)conInfo;
            Run(callback, CallStatus.LOAD_COMPLETED,
                () => ReportFiles(memory, _phone.ListFiles(memory.FilePath, true).Where(path => memory.Contains(path) && IsOfKind(path, type)), callback),
                DeviceOperation.Transfer);
        }

        /// <summary>
        /// Lists one phone folder: its sub-folders, then its files of the content type.
        /// </summary>
        public void ListFileInformation(EContentsType type, string folder, ExecCallback callback)
        {
            Run(callback, CallStatus.LOAD_COMPLETED,
                () => ReportFiles(_device.Memory, Directory.GetDirectories(_phone.GetFullPath(folder))
                    .Concat(_phone.ListFiles(folder, false).Where(path => IsOfKind(path, type))), callback),
                DeviceOperation.Transfer);
        }

        /// <summary>
        /// Copies the phone file into localFolder, where its metadata is read; a file that cannot
        /// be copied is simply not there.
        /// </summary>
        public void GetMetaData_MTP(string devicePath, string localFolder, CallBackHandler handler)
        {
            Run(null, CallStatus.END, () =>
            {
                _phone.Export(devicePath, localFolder, true);
                if (handler != null)
                    handler();
            }, DeviceOperation.Transfer, DeviceOperation.MetadataLoading);
        }

        /// <summary>
        /// Deletes one file: COMPLETED with the outcome, then LOAD_COMPLETED with the outcome
        /// (WRONG_PATH when the phone has no such file, Restricted when it would not let the file
        /// go, which the page retries).
        /// </summary>
        public void Delete(IDeviceConnectionInfo conInfo, string path, ITaskProvider provider, ExecCallback callback)
        {
            Delete((DeviceConnectionInfo)conInfo, path, provider, callback, CallStatus.LOAD_COMPLETED);
        }

        /// <summary>
        /// The automated test's delete: it ends with Aborted instead of LOAD_COMPLETED.
        /// </summary>
        public void DeleteFile(EMediaType type, string path, ExecCallback callback)
        {
            Delete(_device.Memory, path, null, callback, CallStatus.Aborted);
        }

        /// <summary>
        /// The page counts each file's end on the task provider; once the count is full and the
        /// page has nothing left to retry, the task is completed here, as the device service does
        /// with the task it is handed.
        /// </summary>
        private void Delete(DeviceConnectionInfo memory, string path, ITaskProvider provider, ExecCallback callback, CallStatus endStatus)
        {
            Run(callback, endStatus, () =>
            {
                string phonePath = StripPuoid(path);
                FileInfo_ fileInfo = memory.CreateFileInfo(phonePath);
                CallError error = CallError.WRONG_PATH;
                if (File.Exists(phonePath) || Directory.Exists(phonePath))
                {
                    try
                    {
                        _phone.Delete(phonePath);
                        DeleteCacheFile(fileInfo, RetrieveFileMediaType(phonePath), CompareDuplicateCache.PUOID);
                        error = CallError.None;
                    }
                    catch (Exception e)
                    {
                        if (!IsFileError(e))
                            throw;
                        error = CallError.Restricted;
                    }
                    Report(callback, error, CallStatus.COMPLETED, fileInfo, provider);
                }
                Report(callback, error, endStatus, fileInfo, provider);
                if (provider != null)
                {
                    Post(() =>
                    {
                        if (provider.Current >= provider.Max)
                            provider.Complete();
                    });
                }
            }, DeviceOperation.Transfer);
        }

        /// <summary>
        /// The cache takes the renamed file in place of the old one, so the phone's own event of
        /// the new file adds nothing to the pages.
        /// </summary>
        public void RenameDeviceFile(IDeviceConnectionInfo conInfo, string oldPath, string newName, ExecCallback callback)
        {
            DeviceConnectionInfo memory = (DeviceConnectionInfo)conInfo;
            Run(callback, CallStatus.RENAME_COMPLETED, () =>
            {
                FileInfo_ oldFile = memory.CreateFileInfo(oldPath);
                FileInfo_ fileInfo = memory.CreateFileInfo(_phone.Rename(oldPath, newName));
                DeleteCacheFile(oldFile, RetrieveFileMediaType(oldPath), CompareDuplicateCache.PUOID);
                AddCacheFile(fileInfo);
                Report(callback, CallError.None, CallStatus.RENAME_COMPLETED, fileInfo);
            }, DeviceOperation.Transfer);
        }

        /// <summary>
        /// Copies PC files into the phone's folders for their kinds (overwriting only with
        /// Override), adding them to the parameter's playlist; UPDATED for each, then
        /// LOAD_COMPLETED. The other flags set the messages of the device service's own windows,
        /// which the stand-in phone has none of.
        /// </summary>
        public void TransferToDevice(TransferDeviceASyncParam param, TransferDeviceASyncFlag flag)
        {
            DeviceConnectionInfo memory = (DeviceConnectionInfo)param.Target;
            bool overwrite = (flag & TransferDeviceASyncFlag.Override) == TransferDeviceASyncFlag.Override;
            CopyFiles(param.Files, file => Import(memory, file, overwrite, param.PlayListName), true,
                CallStatus.UPDATED, CallStatus.LOAD_COMPLETED, param.Callback, DeviceOperation.Transfer, DeviceOperation.UPLOAD);
        }

        /// <summary>
        /// Each file is told with UPDATED and FileComplete, the end with LOAD_COMPLETED and
        /// AllComplete.
        /// </summary>
        public void TransferToPC(DevFileInfo[] files, ulong totalSize, string targetFolder, ExecCallback callback, bool showProgress, bool overwrite = false)
        {
            CopyFiles(files.Select(file => StripPuoid(file.devicePath)), file => Export(file, targetFolder, overwrite), false,
                CallStatus.UPDATED, CallStatus.LOAD_COMPLETED,
                AlsoReport(AlsoReport(callback, CallStatus.UPDATED, CallStatus.FileComplete), CallStatus.LOAD_COMPLETED, CallStatus.AllComplete),
                DeviceOperation.Transfer);
        }

        /// <summary>
        /// The paths are playlist files (TransferPCFlag.PLAYLIST): their items are copied to the PC.
        /// </summary>
        public void TransferToPC(IDeviceConnectionInfo conInfo, string[] paths, ulong totalSize, string targetFolder, ExecCallback callback, TransferPCFlag flag)
        {
            CopyFiles(paths.SelectMany(path => _phone.ListPlaylistItems(Path.GetFileNameWithoutExtension(path))), file => Export(file, targetFolder, false), false,
                CallStatus.UPDATED, CallStatus.LOAD_COMPLETED, callback, DeviceOperation.Transfer);
        }

        /// <summary>
        /// UPDATED for each file, then LOAD_COMPLETED and END.
        /// </summary>
        public void TransferDeviceToDevice(IDeviceConnectionInfo source, string[] paths, IDeviceConnectionInfo target, ExecCallback callback, bool showProgress, bool overwrite)
        {
            DeviceConnectionInfo memory = (DeviceConnectionInfo)target;
            CopyFiles(paths.Select(StripPuoid), file => Import(memory, file, overwrite, null), true,
                CallStatus.UPDATED, CallStatus.LOAD_COMPLETED, AlsoReport(callback, CallStatus.LOAD_COMPLETED, CallStatus.END), DeviceOperation.Transfer);
        }

        /// <summary>
        /// done receives the new phone path, or null when the file was not copied.
        /// </summary>
        public void CopyFileFromPC(string destFolder, string sourcePath, bool overwrite, Action<object> done)
        {
            Run(null, CallStatus.END, () =>
            {
                string phonePath = null;
                try
                {
                    phonePath = _phone.Import(sourcePath, destFolder, overwrite);
                }
                finally
                {
                    done(phonePath);
                }
            }, DeviceOperation.Transfer, DeviceOperation.UPLOAD);
        }

        #endregion

        #region Cache

        /// <summary>
        /// The cache holds the PUOIDs of the phone's files that the pages know of.
        /// </summary>
        public void RefreshDeviceCache()
        {
            lock (_cache)
            {
                _cache.Clear();
                foreach (string path in _phone.ListFiles(string.Empty, true))
                {
                    _cache.Add(_device.GetMemory(path).CreateFileInfo(path).PUOID);
                }
            }
        }

        public bool CheckExistCache(FileInfo_ fileInfo)
        {
            lock (_cache)
            {
                return _cache.Contains(fileInfo.PUOID);
            }
        }

        public void AddCacheFile(FileInfo_ fileInfo)
        {
            lock (_cache)
            {
                _cache.Add(fileInfo.PUOID);
            }
        }

        /// <summary>
        /// Entries are kept by PUOID, the one key that CompareDuplicateCache names, whatever the
        /// media type.
        /// </summary>
        public void DeleteCacheFile(FileInfo_ fileInfo, EMediaType type, CompareDuplicateCache compare)
        {
            lock (_cache)
            {
                _cache.Remove(fileInfo.PUOID);
            }
        }

        #endregion

        #region Playlists

        private FileInfo_ GetPlaylistInfo(string name)
        {
            return _device.Memory.CreateFileInfo(_phone.GetPlaylistPath(name));
        }

        /// <summary>
        /// Reports each playlist file with Progress and PLAYLIST_FILE_INFO_OK; DUPLICATE, on which
        /// the page sorts its playlists, and END close the list.
        /// </summary>
        public void ListPlaylist(EContentsType type, ExecCallback callback)
        {
            Run(callback, CallStatus.DUPLICATE, () =>
            {
                foreach (string name in _phone.ListPlaylists())
                {
                    Report(callback, CallError.None, CallStatus.Progress, GetPlaylistInfo(name));
                    Report(callback, CallError.None, CallStatus.PLAYLIST_FILE_INFO_OK, GetPlaylistInfo(name));
                }
                Report(callback, CallError.None, CallStatus.DUPLICATE, null);
                Report(callback, CallError.None, CallStatus.END, null);
            }, DeviceOperation.Transfer);
        }

        /// <summary>
        /// Reports each item with NONDATA and the playlist's name as message, then END.
        /// </summary>
        public void ListPlaylistItem(EContentsType type, string playlistName, ExecCallback callback)
        {
            Run(callback, CallStatus.END, () =>
            {
                foreach (string item in _phone.ListPlaylistItems(playlistName))
                {
                    Report(callback, CallError.None, CallStatus.NONDATA, _device.Memory.CreateFileInfo(item), null, playlistName);
                }
                Report(callback, CallError.None, CallStatus.END, null, null, playlistName);
            }, DeviceOperation.Transfer);
        }

        public void CreatePlaylist(EContentsType type, string title, ExecCallback callback)
        {
            CreatePlaylist(title, CallStatus.ENQUEUE, callback);
        }

        /// <summary>
        /// The automated test's way of creating a playlist; it is told with CREATE_PLAYLIST_OK.
        /// </summary>
        public void AddPlaylist(EMediaType type, string name, ExecCallback callback)
        {
            CreatePlaylist(name, CallStatus.CREATE_PLAYLIST_OK, callback);
        }

        /// <summary>
        /// A name in use already is reported with AlreadyExist; a new playlist is followed by END.
        /// The new playlist file goes into the cache, so the phone's own event of it adds nothing.
        /// </summary>
        private void CreatePlaylist(string name, CallStatus status, ExecCallback callback)
        {
            Run(callback, status, () =>
            {
                bool created = _phone.CreatePlaylist(name);
                FileInfo_ fileInfo = GetPlaylistInfo(name);
                if (created)
                    AddCacheFile(fileInfo);
                Report(callback, created ? CallError.None : CallError.AlreadyExist, status, fileInfo, null, name);
                if (created)
                    Report(callback, CallError.None, CallStatus.END, fileInfo, null, name);
                EventHandler<PlayListEventArgs> createdEvent = CreatePlayListEvent;
                if (created && createdEvent != null)
                    Post(() => createdEvent(this, new PlayListEventArgs(name, fileInfo.Path, fileInfo.ObjectID, fileInfo.PUOID)));
            }, DeviceOperation.Transfer);
        }

        /// <summary>
        /// Reports the deleted playlist file with DELETE_PLAYLIST_OK and COMPLETED, then END.
        /// </summary>
        public void DeletePlaylist(EContentsType type, string playlistName, ExecCallback callback)
        {
            Run(callback, CallStatus.COMPLETED, () =>
            {
                FileInfo_ fileInfo = GetPlaylistInfo(playlistName);
                _phone.DeletePlaylist(playlistName);
                DeleteCacheFile(fileInfo, EMediaType.PLAYLIST, CompareDuplicateCache.PUOID);
                Report(callback, CallError.None, CallStatus.DELETE_PLAYLIST_OK, fileInfo);
                Report(callback, CallError.None, CallStatus.COMPLETED, fileInfo);
                Report(callback, CallError.None, CallStatus.END, fileInfo);
            }, DeviceOperation.Transfer);
        }

        /// <summary>
        /// Reports the added item with NONDATA and the playlist's name as message, then END.
        /// </summary>
        public void InsertPlaylistItem(EContentsType type, string playlistName, string itemPath, ExecCallback callback)
        {
            Run(callback, CallStatus.END, () =>
            {
                AddPlaylistItem(playlistName, itemPath, CallStatus.NONDATA, callback);
                Report(callback, CallError.None, CallStatus.END, null, null, playlistName);
            }, DeviceOperation.Transfer);
        }

        /// <summary>
        /// The automated test's way of adding a phone file to a playlist; it is told with
        /// INSERT_PLAYLIST_ITEM_OK, then END.
        /// </summary>
        public void AddTrackBATPlaylist(IDeviceConnectionInfo conInfo, string playlistName, EMediaType type, string path, ExecCallback callback)
        {
            Run(callback, CallStatus.INSERT_PLAYLIST_ITEM_OK, () =>
            {
                AddPlaylistItem(playlistName, path, CallStatus.INSERT_PLAYLIST_ITEM_OK, callback);
                Report(callback, CallError.None, CallStatus.END, null, null, playlistName);
            }, DeviceOperation.Transfer);
        }

        private void AddPlaylistItem(string playlistName, string itemPath, CallStatus status, ExecCallback callback)
        {
            string phonePath = _phone.GetFullPath(StripPuoid(itemPath));
            _phone.AddPlaylistItem(playlistName, phonePath);
            Report(callback, CallError.None, status, _device.Memory.CreateFileInfo(phonePath), null, playlistName);
            EventHandler<PlayListItemEventArgs> insertedEvent = InsertPlayListItemEvent;
            if (insertedEvent != null)
                Post(() => insertedEvent(this, new PlayListItemEventArgs(Path.GetFileName(phonePath), phonePath)));
        }

        /// <summary>
        /// Reports the removed item with NOTIFY and the task provider that counts the removals.
        /// </summary>
        public void DeletePlaylistItem(EContentsType type, string playlistName, string itemPath, ITaskProvider provider, ExecCallback callback)
        {
            Run(callback, CallStatus.NOTIFY, () =>
            {
                string phonePath = _phone.GetFullPath(StripPuoid(itemPath));
                _phone.RemovePlaylistItem(playlistName, phonePath);
                Report(callback, CallError.None, CallStatus.NOTIFY, _device.Memory.CreateFileInfo(phonePath), provider, playlistName);
            }, DeviceOperation.Transfer);
        }

        #endregion
    }
}
