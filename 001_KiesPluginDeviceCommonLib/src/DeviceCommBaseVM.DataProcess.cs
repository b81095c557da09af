/*
 * Keeps the view model's ItemsTable in step with device file listings and their metadata. Listing
 * callbacks enter through DataProcessThread or DataProcessThreadForRootListing. Both resolve media
 * and memory type through MakePartialDataRowFromCallback, then add rows positionally through
 * InsertDataRowOthers or InsertDataRowMSC; COMPLETED callbacks and DelToTable remove rows. A
 * background pass, GetMetaDataThreadFunc, walks existing rows to fill in metadata: through
 * AddtoTable on the UI dispatcher for mass-storage and wireless connections, or by queuing MTP
 * requests coordinated through the shared _waitMTPTransfer handle, while MetaData_Callback applies
 * a metadata result to its row. Rows are located by the pair of file path and memory-type string,
 * and the entry points raise an ItemsTable property change in their finally blocks.
 */
namespace Kies.Plugin.DeviceCommonLib {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Xml.Serialization;
    using GongSolutions.Wpf.DragDrop;
    using Kies.Common.Util;
    using Kies.Interface;
    using Kies.Interface.Device;
    using Kies.Interface.Framework;
    using Kies.Interface.MainUI;
    using Kies.Interface.Multimedia;
    using Kies.Interface.Multimedia.Metadata;
    using Kies.Interface.Util;
    using Kies.Locale;
    using Kies.MVVM;
    using Kies.UI;

    public abstract partial class DeviceCommBaseVM : ViewModelBase, IDropTarget, IDragSource, IDropCallBackObject, IDragInfoObject, IShowLoadingAnimation, IViewProperties, IViewInWindowsExplorer {
        /// <summary>
        /// Runs on the metadata worker; obj must be an IList&lt;DataRow&gt;, otherwise the foreach
        /// throws and the catch below only logs it. Rows are handled one at a time, and the finally
        /// clears the loading flags and _getMetaDataThread even after an early return on dispose or
        /// a thrown exception.
        /// </summary>
        private void GetMetaDataThreadFunc(object obj) {
            try {
                var fileInfoList = obj as IList<DataRow>;
                // Root folder under which MTP thumbnails are mirrored by device directory.
                var tempFilePath = LocalThumbnailFolder;

                // Plugin-wide flag marking that a photo metadata pass is running; the finally
                // resets it.
                if (this.MyContentsType == EContentsType.Photo) {
                    Plugin.IsGetMetaData = true;
                }

                foreach (var boundRow in fileInfoList) {
                    var conInfo = new {
                        ConInfo = default(IDeviceConnectionInfo)
                    };

                    // Checked per row so disposal stops the pass between rows; the return skips
                    // the post-loop updates but still runs the finally.
                    if (Plugin.IsDispose) {
                        return;
                    }

                    // Deleted or detached rows are passed over rather than read.
                    if (boundRow.RowState.Equals(DataRowState.Deleted) || boundRow.RowState.Equals(DataRowState.Detached)) {
                        continue;
                    }

                    conInfo = new { ConInfo = (IDeviceConnectionInfo)null };
                    // Ringtone rows use the fixed ringtone connection; other types look the
                    // connection up from the row's Position memory string.
                    if (MyContentsType == EContentsType.Ringtone)
                        conInfo = new { ConInfo = DevInfo_Ringtone };
                    else
                        conInfo = new { ConInfo = GetConnectionInfo(boundRow["Position"].ToString()) };
                    // A row with no connection ends the whole pass, not just this row, and the
                    // post-loop updates still run.
                    if (conInfo.ConInfo == null) {
                        break;
                    }

                    if ((conInfo.ConInfo.ConnectionMode == ConnectionMode.MassStorageClass) || (conInfo.ConInfo.ConnectionMode == ConnectionMode.WirelessFileConnection)) {
                        // Dispatcher.Invoke blocks this worker until AddtoTable has run on the UI
                        // thread at SystemIdle priority, so rows are processed one after another
                        // and the table is only touched on the UI thread.
                        Application.Current.Dispatcher.Invoke(new DataThreadProcDelegate(AddtoTable), System.Windows.Threading.DispatcherPriority.SystemIdle, boundRow["FilePath"], conInfo.ConInfo, boundRow, CallStatus.Detail);
                    }
                    else if (conInfo.ConInfo.ConnectionMode == ConnectionMode.USBFileConnection) {
                        // cb stays at its default and is what the non-photo MTP request receives.
                        var cb = default(CallBackHandler);
                        #region prepare for MTP

                        string strFilePath = boundRow["FilePath"].ToString();
                        // The thumbnail folder mirrors the device directory by plain
                        // concatenation, e.g. LocalThumbnailFolder "C:\t" and FilePath
                        // "\DCIM\a.jpg" give "C:\t\DCIM"; no separator is inserted between the
                        // two.
                        string tempFilePath1 = tempFilePath + Path.GetDirectoryName(strFilePath);

                        // Done after the folder is computed, so the folder uses the unprefixed
                        // path; with PUOID "12" and FilePath "\DCIM\a.jpg" the request path
                        // becomes "[PUOID]12\DCIM\a.jpg".
                        if (!string.IsNullOrEmpty(boundRow["PUOID"].ToString())) {
                            strFilePath = "[PUOID]" + boundRow["PUOID"] + boundRow["FilePath"];
                        }

                        if (!Plugin.IsDispose) {
                            if (this.MyContentsType == EContentsType.Photo) {
                                ShowThumbnailStatusBar = true;
                                PhotoThumbnailLoading = true;

                                // The thumbnail target directory must exist before the transfer
                                // writes into it.
                                if (!Directory.Exists(tempFilePath1)) {
                                    Directory.CreateDirectory(tempFilePath1);
                                }

                                // An empty FileSize is read as 0 rather than failing the parse.
                                var fileSize = ulong.Parse((boundRow["FileSize"].ToString() == "") ? "0" : boundRow["FileSize"].ToString());

                                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action(() => {

                                    // Queued at ApplicationIdle, this action blocks the UI thread
                                    // on _waitMTPTransfer when it runs.
                                    _waitMTPTransfer.WaitOne();

                                }));
                                // The worker also blocks on _waitMTPTransfer, so the next row is
                                // not started until that handle is signalled.
                                _waitMTPTransfer.WaitOne();
                            }
                            else {
                                // For other content types the MTP metadata request is queued on
                                // the UI dispatcher and the worker moves on without waiting; the
                                // queued action waits on _waitMTPTransfer after issuing the
                                // request.
                                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.SystemIdle, new Action(() => {
                                    Plugin.DeviceHelper.GetMetaData_MTP(strFilePath, tempFilePath1, cb);
                                    _waitMTPTransfer.WaitOne();
                                }));
                            }
                        }
                        #endregion
                    }
                    else {
                        #region prepare for zune or p_msc
                        // On the remaining connection modes only photos are handled: a row that
                        // already has a PC copy path and size is registered with the host's device
                        // media file manager.
                        if (MyContentsType == EContentsType.Photo) {
                            string mPCFilePath = boundRow["PCFilePath"].ToString();
                            string mFileSize = boundRow["PCFileSize"].ToString();

                            if (!string.IsNullOrEmpty(mPCFilePath) && !string.IsNullOrEmpty(mFileSize)) {
                                var info = new DeviceMediaFileInfo();
                                info.DeviceSpecificID = DeviceID;
                                // Unlike the MTP branch, an empty FileSize here makes ulong.Parse
                                // throw, which the outer catch logs and which ends the remaining
                                // rows.
                                info.fileSize = ulong.Parse(boundRow["FileSize"].ToString());
                                info.DeviceMemType = boundRow["Position"].ToString();
                                // The device path gets its memory-type prefix from
                                // GetPrefixDeviceFilePath.
                                info.DeviceFilePath = GetPrefixDeviceFilePath(boundRow["FilePath"].ToString(), info.DeviceMemType);

                                info.PCFilePath = mPCFilePath;
                                info.PCFileSize = ulong.Parse(mFileSize);

                                Plugin.PluginHost.DeviceMediaFileManager.AddDeviceMediaFileItem(info);
                            }
                        }
                        #endregion
                    }
                }

                // Reached after the loop finishes or breaks; for music on mass storage the player
                // is relocated once metadata is in.
                if (ConMode == ConnectionMode.MassStorageClass && MyContentsType == EContentsType.Music) {
                    PlayerRelocate(true);
                }

                if (NeedMTPPhotoMetadata)
                    NeedMTPPhotoMetadata = false;

                // These UI updates are skipped when the loop returned on dispose or threw.
                ShowThumbnailStatusBar = false;
                UIUpdate = true;
            }
            catch (Exception e) {
                THNRLogger.OutputDebugString(string.Format("[jdoe] There is a problem at GetMetaDataThreadFunc <{0}>", e.Message));
            }
            finally {
                THNRLogger.OutputDebugString("[jdoe] GetMetadataThreadFunc finally");
                PhotoThumbnailLoading = false;

                if (MyContentsType == EContentsType.Photo) {
                    Plugin.IsGetMetaData = false;
                }

                // Clearing the reference means StopMetaDataThread finds no running pass
                // afterwards.
                if (_getMetaDataThread != null) {
                    _getMetaDataThread = null;
                }
            }
        }

        /// <summary>
        /// Reads the field once into a local because the worker clears _getMetaDataThread in its
        /// own finally; this way Abort is never called on a reference that turned null between the
        /// check and the call.
        /// </summary>
        public void StopMetaDataThread() {
            var metaDataThread = _getMetaDataThread;
            if (metaDataThread != null) {
                metaDataThread.Abort();
                _getMetaDataThread = null;
            }

            // Flags are reset here as well as in the worker's finally, so they end up cleared even
            // when no worker was running.
            PhotoThumbnailLoading = false;

            if (MyContentsType == EContentsType.Photo) {
                if (Plugin.IsGetMetaData) {
                    Plugin.IsGetMetaData = false;
                }
            }
        }

        /// <summary>
        /// Applies one metadata result to its table row. Returns false when there is no metadata,
        /// no source path or no matching row; otherwise true, even if updating the row threw and
        /// was logged. The finally raises the ItemsTable change for every outcome, including the
        /// early false returns.
        /// </summary>
        private bool MetaData_Callback(CallbackInfo info) {
            try {
                var metadata = info.MetaDataInfo as IMetaDataInfo_;

                if (metadata == null) return false;

                if(String.IsNullOrEmpty(metadata.SourcePath))
                    return false;

                string curMemType = "";

                EMemoryType emt = EMemoryType.Internal;
                // Only the DevInfo_Internal connection maps to internal memory; every other
                // connection is treated as the first external memory when building the lookup key.
                if (metadata.ConInfo == DevInfo_Internal) {
                    emt = EMemoryType.Internal;
                }
                else {
                    emt = EMemoryType.External_Add1;
                }

                curMemType = GetStringMemoryType(emt);

                // Rows.Find needs the table's primary key to be (file path, memory type) in this
                // order.
                DataRow row = ItemsTable.Rows.Find(new object[] { metadata.SourcePath, curMemType });

                if (row == null) return false;
                // Content types not listed leave the row untouched but are still counted below.
                switch (MyContentsType) {
                    case EContentsType.Music:
                        row["IsListing"] = true;

                        // Title falls back to the stored FileName, then to the file name from
                        // SourcePath; a null TrackTitle throws here and is only logged.
                        if (metadata.TrackTitle.Equals(string.Empty)) {
                            if (!row["FileName"].Equals(string.Empty))
                                row["Title"] = row["FileName"];
                            else
                                row["Title"] = Path.GetFileName(metadata.SourcePath);
                        }
                        else {
                            row["Title"] = metadata.TrackTitle;
                        }

                        row["Artist"] = metadata.Artist;
                        row["Album"] = metadata.AlbumTitle;
                        row["Genre"] = metadata.AlbumGenre;
                        // PlayTime holds the formatted length for display, OriPlayTime the raw
                        // duration as text.
                        row["PlayTime"] = Util.GetPlayLength(metadata.Duration);
                        row["OriPlayTime"] = metadata.Duration.ToString();

                        // When a playlist view is showing and PreGetPlaylist is set, the row is
                        // bound if its PUOID is among that playlist's items; matching stops at the
                        // first hit.
                        if (SelectedPlaylist != null && _isShowPlayListTable) {
                            if (PreGetPlaylist != null) {
                                PlayListItemManager pi = FindPlaylistItemMgr(PreGetPlaylist.Name, PlaylistFindType.Name);
                                if (pi != null) {
                                    foreach (PlayListItem item in pi.iteminPlaylist) {
                                        if (item.ID == row["PUOID"].ToString()) {
                                            BindingTable(row["PUOID"].ToString(), true);
                                            break;
                                        }
                                    }
                                }

                                // Cleared whether or not a match was found, so only the first
                                // music callback after PreGetPlaylist is set does this check.
                                PreGetPlaylist = null;
                            }
                        }

                        break;
                    case EContentsType.Photo:
                        row["IsListing"] = true;
                        break;
                    case EContentsType.Video:
                        row["IsListing"] = true;
                        break;
                    case EContentsType.Contact_Face:
                        row["IsListing"] = true;
                        // Contact face rows take their size from the metadata in both the display
                        // and original size columns.
                        row["FileSize"] = metadata.FileSize;
                        row["OriFileSize"] = metadata.FileSize;
                        break;
                }

                // Counts processed metadata items before the contents summary is refreshed.
                _GetMetaDataFile++;

                SetContentsInfo();
            }
            catch (Exception ex) {
                THNRLogger.Log(ex.Message);
            }
            finally {
                OnPropertyChanged("ItemsTable");
            }

            return true;
        }

        /// <summary>
        /// 플레이리스트에 선택한 항목 추가. File path를 이용함
        /// </summary>
        private void InsertPlayListItem(string FilePath, string MemoryType, string PlayListName) {
            // Sends one playlist insert to the device helper, choosing the path form by connection
            // mode, then sets IsNeedUpdate on that playlist's manager if one exists. Modes other
            // than mass storage and USB file connection send nothing but still set the flag; any
            // exception is logged and skips the flag.
            try {
                if (Plugin.IsDispose) return;

                if (DeviceType == DeviceType.MassStorage || ConMode == ConnectionMode.MassStorageClass) {
                    // Profile value 131105 in the Contents section selects the path form; only the
                    // exact string "2.1" switches to the rewritten form.
                    string dev = Plugin.DeviceHelper.Device.GetPropertyValueFromProfile("Contents", 131105);

                    if (dev != null && dev == "2.1") {
                        string internal_filepath = string.Empty;

                        // The path keeps everything from the first colon on and swaps the drive
                        // part for a memory word: "E:\Music\a.mp3" with MemoryType "in" becomes
                        // "internal:\Music\a.mp3", any other MemoryType gives
                        // "external:\Music\a.mp3". A path without a colon makes Substring(-1)
                        // throw, which is logged.
                        int index = FilePath.IndexOf(":");
                        if (MemoryType == "in") {
                            internal_filepath = "internal" + FilePath.Substring(index);
                        }
                        else {
                            internal_filepath = "external" + FilePath.Substring(index);
                        }
                        Plugin.DeviceHelper.InsertPlaylistItem(EContentsType.Playlist, PlayListName, internal_filepath, PlayListItemCallBack);
                    }
                    else {
                        Plugin.DeviceHelper.InsertPlaylistItem(EContentsType.Playlist, PlayListName, FilePath, PlayListItemCallBack);
                    }
                }
                else if (ConMode == ConnectionMode.USBFileConnection) {
                    Plugin.DeviceHelper.InsertPlaylistItem(EContentsType.Playlist, PlayListName, FilePath, PlayListItemCallBack);
                }

                PlayListItemManager pim = FindPlaylistItemMgr(PlayListName, PlaylistFindType.Name);
                if (pim != null)
                    pim.IsNeedUpdate = true;
            }
            catch (Exception e) {
                THNRLogger.Log(e.Message);
            }
        }

        /// <summary>
        /// Builds the insert path from a table row, e.g. PUOID "7" and FilePath "\Music\a.mp3" give
        /// "[PUOID]7\Music\a.mp3" in the MTP modes.
        /// </summary>
        private void InsertPlayListItem(DataRow row, string MemoryType, string PlayListName) {
            string insertPath = string.Empty;

            // Only the MTP modes (USBFileConnection, MTP), which name a file by PUOID and path, and
            // mass storage build a path. Any other mode passes an empty path on.
            if (ConMode == ConnectionMode.USBFileConnection || ConMode == ConnectionMode.MTP) {
                insertPath = "[PUOID]" + row["PUOID"] + row["FilePath"];
            }
            else if (ConMode == ConnectionMode.MassStorageClass) {
                insertPath = row["FilePath"].ToString();
            }

            InsertPlayListItem(insertPath, MemoryType, PlayListName);
        }

        /// <summary>
        /// Same as the row overload but from a FileInfo_; here only USBFileConnection uses the
        /// PUOID form, so ConnectionMode.MTP ends with an empty path.
        /// </summary>
        private void InsertPlayListItem(FileInfo_ fileInfo, string MemoryType, string PlayListName) {
            string insertPath = string.Empty;

            if (ConMode == ConnectionMode.USBFileConnection) {
                insertPath = "[PUOID]" + fileInfo.PUOID + fileInfo.Path;
            }
            else if (ConMode == ConnectionMode.MassStorageClass) {
                insertPath = fileInfo.Path;
            }

            InsertPlayListItem(insertPath, MemoryType, PlayListName);
        }

        /// <summary>
        /// Runs on the UI thread via the dispatcher from GetMetaDataThreadFunc. strFilePos is the
        /// row's FilePath and is read directly as a local path, so only mass storage and wireless
        /// connections do any work; USB file and Storaged_MSC connections return without changes.
        /// </summary>
        private void AddtoTable(string strFilePos, IDeviceConnectionInfo _connMode, System.Data.DataRow dtRow, CallStatus status) {

            try {
                if (_connMode.ConnectionMode == ConnectionMode.USBFileConnection || _connMode.ConnectionMode == ConnectionMode.Storaged_MSC) {
                }
                else if ((_connMode.ConnectionMode == ConnectionMode.MassStorageClass) || (_connMode.ConnectionMode == ConnectionMode.WirelessFileConnection)) {
                    if (dtRow != null) {
                        // The row is marked as listed before metadata is read, so it stays marked
                        // even if a reader returns null or throws.
                        dtRow["IsListing"] = true;
                        switch (MyContentsType) {
                            case EContentsType.Music:
                                var md = GetMusicMetadata(strFilePos);

                                if (md == null) {
                                    // Without readable music metadata the title is just the file
                                    // name.
                                    dtRow["Title"] = Path.GetFileName(strFilePos);
                                }
                                else {
                                    SetMetaData(ref dtRow, md);
                                }

                                if (SelectedPlaylist != null && _isShowPlayListTable) {
                                    // Passes the path with false, whereas MetaData_Callback passes
                                    // a PUOID with true.
                                    BindingTable(strFilePos, false);
                                }

                                break;

                            case EContentsType.Photo:
                                var mdPhoto = GetPhotoMetadata(strFilePos);
                                if (mdPhoto != null) {
                                    SetMetaData(ref dtRow, mdPhoto);
                                    // Photo and video metadata go to both the row and
                                    // SetMetaDataToDB; music only updates the row.
                                    SetMetaDataToDB(dtRow, mdPhoto);
                                }

                                break;
                            case EContentsType.Video:
                                var mdVideo = GetVideoMetadata(strFilePos);
                                if (mdVideo != null) {
                                    SetMetaData(ref dtRow, mdVideo);
                                    SetMetaDataToDB(dtRow, mdVideo);
                                }

                                break;

                            case EContentsType.Contact_Face:
                                break;

                            case EContentsType.Ringtone:
                                var mdAudio = GetMusicMetadata(strFilePos);

                                if (mdAudio != null) {
                                    if (!String.IsNullOrEmpty(mdAudio.Extention)) {
                                        // Ringtone rows are written by column index: index 5 gets
                                        // the extension minus its first character (".mp3" becomes
                                        // "mp3"), index 6 the formatted length and index 9 the raw
                                        // duration, so these indexes must match the ringtone
                                        // table's column order.
                                        dtRow[5] = mdAudio.Extention.Substring(1);
                                    }

                                    dtRow[6] = Util.GetPlayLength(mdAudio.Duration);

                                    dtRow[9] = mdAudio.Duration;
                                }

                                break;
                        }

                        // Counted whenever a row was passed in, whatever the content type and even
                        // if no metadata was found.
                        _GetMetaDataFile++;

                        SetContentsInfo();
                    }
                }
            }
            catch (Exception e) {
                THNRLogger.Log(e.Message);
            }
            finally {
                OnPropertyChanged("ItemsTable");
            }
        }

        #region DelToTabal
        /// <summary>
        /// Used for Instant Update
        /// </summary>
        protected virtual void DelToTable(string _curMemType, string strFilePos, IDeviceConnectionInfo _connMode) {
            // Removes the row keyed by path and memory type; for every type but music its device
            // media DB entry is deleted first. A missing row is ignored and errors are only
            // logged.
            try {
                DataRow row = ItemsTable.Rows.Find(new object[] { strFilePos, _curMemType });

                if (row != null) {
                    if (MyContentsType != EContentsType.Music) {
                        DelDeviceMediaDBItem(row);
                    }

                    ItemsTable.Rows.Remove(row);
                }
            }
            catch (Exception e) {
                THNRLogger.Log(e.Message);
            }
            finally {
            }
        }

        /// <summary>
        /// Variant keyed by PUOID and Position through a DataTable.Select filter; only the first
        /// matching row is removed, even when several match.
        /// </summary>
        protected virtual void DelToTable(string _curMemType, string strPUOID) {
            try {
                string conditionStr = string.Empty;

                conditionStr = string.Format("PUOID = '{0}' AND Position = '{1}'", strPUOID, _curMemType);

                DataRow[] rows = ItemsTable.Select(conditionStr);

                if (rows.Length > 0) {
                    if (MyContentsType != EContentsType.Music) {
                        DelDeviceMediaDBItem(rows[0]);
                    }

                    ItemsTable.Rows.Remove(rows[0]);
                }
            }
            catch (Exception e) {
                THNRLogger.Log(e.Message);
            }
            finally {
            }
        }
        #endregion

        /// <summary>
        /// Fills the ref values shared by both listing entry points. Returns false when the plugin
        /// is disposing, the file has no connection, or the media type can't be resolved; a type
        /// already set by the caller is kept without checking.
        /// </summary>
        private bool MakePartialDataRowFromCallback(CallbackInfo callbackinfo, ref EMediaType eType, ref string MemType, ref string strName, ref string strFilePath) {
            if (Plugin.IsDispose || callbackinfo.FileInfo.ConInfo == null) return false;

            strFilePath = callbackinfo.FileInfo.Path;

            // Unknown types are resolved by the device helper, then by extension: only ".dcf" and
            // ".sap" (case-insensitive) fall back to Music, and anything else rejects the file.
            if (eType == EMediaType.Unknown) {
                eType = Plugin.DeviceHelper.RetrieveFileMediaType(strFilePath);

                if (eType == EMediaType.Unknown) {
                    var fileExtension = new System.IO.FileInfo(strFilePath).Extension.ToLowerInvariant();

                    if (!string.IsNullOrEmpty(fileExtension) && (fileExtension.Equals(".dcf") || fileExtension.Equals(".sap")))
                        eType = EMediaType.Music;
                    else
                        return false;
                }
            }

            // Whole is only an initial value; every branch replaces it. Internal and ringtone
            // connections map to Internal, the second and third internal connections to their own
            // types, and anything else to External_Add1.
            EMemoryType emt = EMemoryType.Whole;
            if (callbackinfo.FileInfo.ConInfo == DevInfo_Internal || callbackinfo.FileInfo.ConInfo == DevInfo_Ringtone) {
                emt = EMemoryType.Internal;
            }
            else if (callbackinfo.FileInfo.ConInfo == DevInfo_Internal_2) {
                emt = EMemoryType.Internal_Add2;
            }
            else if (callbackinfo.FileInfo.ConInfo == DevInfo_Internal_3) {
                emt = EMemoryType.Internal_Add3;
            }
            else {
                emt = EMemoryType.External_Add1;
            }

            // The string form is what the row lookups use, both in Rows.Find keys and in the
            // Position filter.
            MemType = GetStringMemoryType(emt);

            strName = Path.GetFileName(strFilePath);

            return true;
        }

        /// <summary>
        /// Handles one listing callback for the current ItemsTable. The null check runs before the
        /// lock; the lock on this serializes callbacks so inserts and deletes do not interleave.
        /// Every return inside the lock still raises the ItemsTable change from the finally.
        /// </summary>
        public void DataProcessThread(object objParam) {
            if (_itemsTable == null) return;

            lock (this) {
                try {
                    if (Plugin.IsDispose) return;
                    CallbackInfo callbackinfo = objParam as CallbackInfo;

                    EMediaType eType = EMediaType.Unknown; string MemType = string.Empty, strFilePath = string.Empty, strName = string.Empty;

                    if (!MakePartialDataRowFromCallback(callbackinfo, ref eType, ref MemType, ref strName, ref strFilePath))
                        return;

                    DataRow dtRow = null;

                    switch (callbackinfo.Status) {
                        case CallStatus.Progress:
                        case CallStatus.Detail:
                            // Called for every Progress or Detail callback before the content-type
                            // filter, so it runs even for files this view then rejects.
                            OverlappedRow(MemType, strFilePath);

                            EMediaType mediaType = EMediaType.Unknown;

                            // Only music, photo and video views insert rows; for any other content
                            // type mediaType stays Unknown and nothing is added.
                            switch (MyContentsType) {
                                case EContentsType.Music:
                                    if ((eType & EMediaType.Music) == EMediaType.Music) {
                                        // A music-flagged type whose set bits all lie within
                                        // PlayListMask is skipped rather than listed.
                                        if ((eType & EMediaType.PlayListMask) == eType) {
                                            return;
                                        }

                                        mediaType = EMediaType.Music;
                                    }
                                    else {
                                        return;
                                    }
                                    break;
                                case EContentsType.Photo:
                                    if ((eType & EMediaType.Image) == EMediaType.Image) {
                                        mediaType = EMediaType.Image;
                                    }
                                    else {
                                        return;
                                    }
                                    break;
                                case EContentsType.Video:
                                    // Either the Video or the ExternalVideo bit is enough for the
                                    // video view.
                                    if ((eType & EMediaType.Video) == EMediaType.Video || (eType & EMediaType.ExternalVideo) == EMediaType.ExternalVideo) {
                                        mediaType = EMediaType.Video;
                                    }
                                    else {
                                        return;
                                    }
                                    break;
                            }

                            if (mediaType != EMediaType.Unknown) {
                                // Mass storage and wireless files go through InsertDataRowMSC,
                                // which receives strFilePath by ref; all other modes use
                                // InsertDataRowOthers.
                                if (callbackinfo.FileInfo.ConInfo.ConnectionMode == ConnectionMode.MassStorageClass ||
                                    callbackinfo.FileInfo.ConInfo.ConnectionMode == ConnectionMode.WirelessFileConnection) {
                                    InsertDataRowMSC(ItemsTable, mediaType, callbackinfo, strName, ref strFilePath, MemType, ref dtRow);
                                }
                                else {
                                    InsertDataRowOthers(ItemsTable, mediaType, callbackinfo, strName, strFilePath, MemType, ref dtRow);
                                }

                                // Contents info is refreshed only for Detail callbacks that
                                // produced a row. Progress callbacks insert without refreshing.
                                if (callbackinfo.Status == CallStatus.Detail && dtRow != null) {
                                    SetContentsInfo();
                                }
                            }

                            break;

                        case CallStatus.COMPLETED:
                            // COMPLETED removes the row by path. It is not re-inserted here.
                            DelToTable(MemType, strFilePath, callbackinfo.FileInfo.ConInfo);
                            break;
                    }
                }
                catch (Exception e) {
                    // Errors go to the console rather than the log; the finally still raises the
                    // change.
                    Console.WriteLine("(+)@@@@@@@@Kies 2.0 Datathread@@@@@@@@@");
                    Console.WriteLine(e.ToString());
                    Console.WriteLine("(-)@@@@@@@@Kies 2.0 Datathread@@@@@@@@@");
                }
                finally {
                    OnPropertyChanged("ItemsTable");
                }
            }
        }

        #region DataProcessThreadForRootListing

        /// <summary>
        /// Root-listing variant: the caller supplies the target table and media type. Unlike
        /// DataProcessThread it takes no lock, has no content-type filter or status switch, skips
        /// type resolution when eType is already known, and refreshes contents info for any status
        /// once a row is made.
        /// </summary>
        public void DataProcessThreadForRootListing(object objParam1, object objParam2, EMediaType objParam3) {
            if (_itemsTable == null) {
                return;
            }

            try {
                if (Plugin.IsDispose) return;

                // The inserts below go into this local, the passed table, not the _itemsTable
                // field.
                DataTable targetTable = objParam1 as DataTable;
                EMediaType eType = objParam3;

                // A null or wrong-typed callback makes MakePartialDataRowFromCallback throw unless
                // the plugin is disposing, and the catch writes it to the console.
                CallbackInfo callbackinfo = objParam2 as CallbackInfo;

                string MemType = string.Empty, strName = string.Empty, strFilePath = string.Empty;

                if (!MakePartialDataRowFromCallback(callbackinfo, ref eType, ref MemType, ref strName, ref strFilePath))
                    return;

                DataRow dtRow = null;

                if (callbackinfo.FileInfo.ConInfo.ConnectionMode == ConnectionMode.MassStorageClass ||
                    callbackinfo.FileInfo.ConInfo.ConnectionMode == ConnectionMode.WirelessFileConnection
                    ) {
                    InsertDataRowMSC(targetTable, eType, callbackinfo, strName, ref strFilePath, MemType, ref dtRow);
                }
                else {
                    InsertDataRowOthers(targetTable, eType, callbackinfo, strName, strFilePath, MemType, ref dtRow);
                }

                if (dtRow != null) {
                    SetContentsInfo();
                }
            }
            catch (Exception e) {
                Console.WriteLine(e.ToString());
            }
            finally {
                OnPropertyChanged("ItemsTable");
            }
        }
        #endregion

        /// <summary>
        /// Adds one row by position, so each object array must follow the column order of the table
        /// for that media type; MemType and strFilePath sit one index later for video than for
        /// music or image. dtRow receives the new row, or keeps its incoming value if no branch
        /// matches or the add throws, which is only logged.
        /// </summary>
        private void InsertDataRowOthers(DataTable dataTable, EMediaType dataType, CallbackInfo callbackinfo, string strName, string strFilePath, string MemType, ref DataRow dtRow) {
            try {
                if (Plugin.IsDispose || callbackinfo.FileInfo.ConInfo == null) return;
                if (dataType == EMediaType.Music) {
                    dtRow =
                        dataTable.Rows.Add(
                            new object[] {false,false,(int)PlayStates.UNKNOWN, strName,
                            (long)callbackinfo.FileInfo.Size,strName,"","","","",MemType,strFilePath,"",
                            callbackinfo.FileInfo.ConInfo.VolumeInfo.ToString(),
                            callbackinfo.FileInfo.PUOID,null,callbackinfo.FileInfo.ObjectID});

                    PlayStates ps = PlayStates.UNKNOWN;

                    // PlayState starts as UNKNOWN and is overwritten only when IsItemPlayed
                    // reports a state for this path and memory.
                    if (IsItemPlayed(strFilePath, MemType, ref ps)) {
                        dtRow["PlayState"] = (int)ps;
                    }
                }
                else if (dataType == EMediaType.Image) {
                    string dateCreated = string.Empty;
                    string dateModified = string.Empty;

                    // A time whose short date text contains "1899" is stored as an empty string
                    // instead of a date.
                    if (callbackinfo.FileInfo.CreatedTime.ToShortDateString().Contains("1899"))
                        dateCreated = string.Empty;
                    else
                        dateCreated = callbackinfo.FileInfo.CreatedTime.ToString();

                    if (callbackinfo.FileInfo.ModifiedTime.ToShortDateString().Contains("1899"))
                        dateModified = string.Empty;
                    else
                        dateModified = callbackinfo.FileInfo.ModifiedTime.ToString();

                    // The folder path is the volume's display name directly followed by the device
                    // path, e.g. "Phone" and "\DCIM\a.jpg" give "Phone\DCIM\a.jpg".
                    var folderPath = callbackinfo.FileInfo.ConInfo.DisplayVolumeName + strFilePath;

                    // The modified date fills two positions, and the size is stored as long.
                    dtRow =
                        dataTable.Rows.Add(
                            new object[] {false,false,DBNull.Value,strName,dateCreated,dateModified,
												(long)callbackinfo.FileInfo.Size,
                                                0,0,"",
                                                MemType,
                                                strFilePath,
                                                callbackinfo.FileInfo.ConInfo.VolumeInfo.ToString(),
                                                callbackinfo.FileInfo.PUOID,
                                                "","","",
                                                dateModified,folderPath,callbackinfo.FileInfo.ObjectID,""});

                    if (callbackinfo.Status == CallStatus.Progress) {
                        // For Progress callbacks only, a PC copy outside the system temp folder is
                        // recorded with its size and saved to the device DB. Temp copies are not
                        // recorded.
                        if (!String.IsNullOrEmpty(callbackinfo.FileInfo.SourcePath)
                            && !callbackinfo.FileInfo.SourcePath.Contains(Path.GetTempPath())) {
                            dtRow["PCFilePath"] = callbackinfo.FileInfo.SourcePath;
                            // FileInfo.Length throws if the PC file is gone; the row then stays in
                            // the table with PCFilePath set but no size, and the DB save is
                            // skipped.
                            var fInfo = new FileInfo(callbackinfo.FileInfo.SourcePath);

                            dtRow["PCFileSize"] = fInfo.Length.ToString();
                            SaveDeviceDBForPreListing(dtRow);
                        }
                    }
                }
                else if (dataType == EMediaType.Video) {
                    string dateCreated = string.Empty;
                    string dateModified = string.Empty;

                    if (callbackinfo.FileInfo.CreatedTime.ToShortDateString().Contains("1899"))
                        dateCreated = string.Empty;
                    else
                        dateCreated = callbackinfo.FileInfo.CreatedTime.ToString();

                    if (callbackinfo.FileInfo.ModifiedTime.ToShortDateString().Contains("1899"))
                        dateModified = string.Empty;
                    else
                        dateModified = callbackinfo.FileInfo.ModifiedTime.ToString();

                    var folderPath = callbackinfo.FileInfo.ConInfo.DisplayVolumeName + strFilePath;

                    // Video rows carry an UNKNOWN play state and an extra empty string before the
                    // dates, so the dates sit one position later than in image rows.
                    dtRow =
                        dataTable.Rows.Add(
                            new object[] {false,false,(int)PlayStates.UNKNOWN, strName,
                                                "",
                                                dateCreated,
                                                dateModified,
												(long)callbackinfo.FileInfo.Size,
                                                0,0,"",
                                                MemType,
                                                strFilePath,
                                                "",
                                                 callbackinfo.FileInfo.ConInfo.VolumeInfo.ToString(),
                                                callbackinfo.FileInfo.PUOID,
                                                DBNull.Value,"",
                                                dateModified,folderPath,callbackinfo.FileInfo.ObjectID});
                }
            }
            catch (Exception e) {
                THNRLogger.Log(e.Message);
            }
        }
    }
}
