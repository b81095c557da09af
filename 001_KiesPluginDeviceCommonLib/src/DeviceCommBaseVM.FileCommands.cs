/*
 * Handles the file operations of a device content view: it records files copied from the device to
 * the PC, adds PC files or a PC folder to the device list, and deletes device files or playlist
 * entries while reporting progress. SaveDeviceDBForTransferPC builds a DeviceMediaFileInfo from a
 * database row, the view's ItemsTable row, or the PC copy's photo metadata, and hands it to the
 * host's DeviceMediaFileManager. The add commands collect paths from a dialog or from dropped
 * files and pass them to AddToList, with CurSelectedItems set first. Deletion runs in a fixed
 * order: DelFilesCommand_Exec asks for confirmation, stops the metadata thread and then calls
 * StartDeleteFiles. StartDeleteFiles snapshots the selection, issues one delete call per item with
 * a shared task provider, and registers that provider with the ProgressManager last.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Kies.MVVM;
using Kies.Interface.Util;
using Kies.Interface.MainUI;
using Kies.Interface.Multimedia;
using Kies.Interface.Multimedia.Metadata;
using Kies.Interface.Multimedia.MediaPlay;
using Kies.Interface.Device;
using Kies.Interface.Framework;
using Kies.Common.Util;
using Kies.UI.Dialogs;
using GongSolutions.Wpf.DragDrop;

namespace Kies.Plugin.DeviceCommonLib
{
    public abstract partial class DeviceCommBaseVM : ViewModelBase, IDropTarget, IDragSource, IDropCallBackObject, IDragInfoObject, IShowLoadingAnimation, IViewProperties, IViewInWindowsExplorer
    {
        /// <summary>
        /// Holds the playlist name captured when a playlist-item delete starts; FindPlaylistItemMgr
        /// and every DeletePlaylistItem call in that run read this value instead of
        /// SelectedPlaylist.
        /// </summary>
        string _deleteFileTargetPlaylistName { get; set; }

        /// <summary>
        /// Stores a record of a file transferred from the device to the PC, choosing its data
        /// source in this order: the device DB row, then the matching ItemsTable row, then (photos
        /// only) metadata read from the PC copy; any exception is logged and swallowed.
        /// </summary>
        public virtual void SaveDeviceDBForTransferPC(CallbackInfo info)
        {
            // Returns without doing anything when the callback, its connection info or its file
            // info is missing, so callers may pass partial results.
            if (info == null || info.ConInfo == null || info.FileInfo == null) return;

            try
            {
                // The memory type string is matched against the Position column, so a file is
                // found only in the memory it was copied from.
                string deviceMemType = GetMemoryTypeByConn(info.ConInfo);
                string pcFilePath = info.FileInfo.Path;
                string devFilePath = info.FileInfo.SourcePath;
                ulong szFile = info.FileInfo.Size;
                string where = string.Empty;
                // On MTP the first path segment can carry a "[PUOID]" marker, e.g.
                // "[PUOID]1234\\DCIM\\a.jpg" gives puoid "1234" and the row is matched by PUOID;
                // otherwise, and on other connections, it is matched by FilePath. Single quotes
                // are doubled so the value stays one literal in the DataTable filter.
                if (ConMode == ConnectionMode.MTP)
                {
                    string[] deviceFilePath = devFilePath.Split('\\');
                    string puoid = deviceFilePath[0].Replace("[PUOID]", "");
                    if (!string.IsNullOrEmpty(puoid))
                    {
                        where = string.Format("PUOID = '{0}' and Position = '{1}' and FileSize = {2}", puoid.Replace("'", "''"), deviceMemType, szFile);
                    }
                    else
                    {
                        where = string.Format("FilePath = '{0}' and Position = '{1}' and FileSize = {2}", devFilePath.Replace("'", "''"), deviceMemType, szFile);
                    }
                }
                else
                {
                    where = string.Format("FilePath = '{0}' and Position = '{1}' and FileSize = {2}", devFilePath.Replace("'", "''"), deviceMemType, szFile);
                }

                // Several rows may satisfy the filter; only the first is used.
                DataRow[] ds = ItemsTable.Select(where);
                DataRow drItem = null;
                if (ds.Length > 0)
                    drItem = ds[0];

                DataRow devFileDataRow = null;

                if (drItem != null)
                {
                    // drItem의 PCFile 정보만 변경
                    drItem["PCFilePath"] = pcFilePath;
                    drItem["PCFileSize"] = szFile.ToString();

                    // Looks the DB row up by the table row's own FilePath rather than the
                    // callback's source path, since the two may be written differently.
                    devFileDataRow = GetDataRowFromDB(drItem["FilePath"].ToString(), deviceMemType);
                }
                else
                    devFileDataRow = GetDataRowFromDB(devFilePath, deviceMemType);

                // A DB row gives the richest data, so it wins; its DeviceFilePath and
                // DeviceSpecificID are copied as stored.
                if (devFileDataRow != null)
                {
                    DeviceMediaFileInfo deviceMedia = new DeviceMediaFileInfo();
                    deviceMedia.DeviceFilePath = devFileDataRow["DeviceFilePath"].ToString();
                    deviceMedia.DeviceMemType = deviceMemType;
                    deviceMedia.DeviceSpecificID = devFileDataRow["DeviceSpecificID"].ToString();
                    deviceMedia.fileSize = szFile;
                    deviceMedia.PCFilePath = pcFilePath;
                    deviceMedia.PCFileSize = szFile;

                    ////DB Caching용 데이터 필드
                    if (IsUseThumbnailDB)
                    {
                        // The `as` cast yields null when the column holds DBNull or another type,
                        // so a missing thumbnail is stored as null rather than throwing.
                        deviceMedia.Image = devFileDataRow["Image"] as byte[];

                        deviceMedia.metaWidth = devFileDataRow["MetaWidth"].ToString();
                        deviceMedia.metaHeight = devFileDataRow["MetaHeight"].ToString();
                        deviceMedia.metaShootingDate = devFileDataRow["MetaShootingDate"].ToString();
                        deviceMedia.metaDuration = devFileDataRow["MetaDuration"].ToString();
                        deviceMedia.metaDimmension = devFileDataRow["MetaDimmension"].ToString();
                    }
                    Plugin.PluginHost.DeviceMediaFileManager.AddDeviceMediaFileItem(deviceMedia);
                }
                else if (drItem != null)
                {
                    DeviceMediaFileInfo deviceMedia = new DeviceMediaFileInfo();
                    deviceMedia.DeviceFilePath = GetPrefixDeviceFilePath(drItem["FilePath"].ToString(), deviceMemType);
                    deviceMedia.DeviceMemType = deviceMemType;
                    deviceMedia.DeviceSpecificID = DeviceID;
                    deviceMedia.fileSize = szFile;
                    deviceMedia.PCFilePath = pcFilePath;
                    deviceMedia.PCFileSize = szFile;

                    ////DB Caching용 데이터 필드
                    if (MyContentsType == EContentsType.Photo && IsUseThumbnailDB)
                    {
                        deviceMedia.Image = drItem["Image"] as byte[];
                        deviceMedia.metaWidth = drItem["Width"].ToString();
                        deviceMedia.metaHeight = drItem["Height"].ToString();
                        deviceMedia.metaShootingDate = drItem["ShootingDate"].ToString();
                        deviceMedia.metaDimmension = drItem["ImageDimmension"].ToString();
                    }
                    Plugin.PluginHost.DeviceMediaFileManager.AddDeviceMediaFileItem(deviceMedia);
                }
                else
                {
                    // With neither row found, only photos are recorded, using metadata read from
                    // the PC copy; other content types store nothing.
                    if (MyContentsType == EContentsType.Photo)
                    {
                        DeviceMediaFileInfo deviceMedia = new DeviceMediaFileInfo();

                        ImageMetadata metaData = GetPhotoMetadata(pcFilePath);

                        deviceMedia.DeviceFilePath = GetPrefixDeviceFilePath(devFilePath, deviceMemType);
                        deviceMedia.DeviceMemType = deviceMemType;
                        deviceMedia.DeviceSpecificID = DeviceID;
                        deviceMedia.fileSize = szFile;

                        ////DB Caching용 데이터 필드
                        if (IsUseThumbnailDB)
                        {
                            deviceMedia.Image = metaData.Image;

                            deviceMedia.metaWidth = metaData.Width.ToString();
                            deviceMedia.metaHeight = metaData.Height.ToString();
                            deviceMedia.metaShootingDate = metaData.DatePictured;
                            // The DPI text gets a unit suffix, e.g. "300" becomes "300dpi"; when
                            // it is empty, metaDimmension is left unset.
                            if (!string.IsNullOrEmpty(metaData.ImageDPIInfo))
                                deviceMedia.metaDimmension = string.Format("{0}dpi", metaData.ImageDPIInfo);
                        }

                        string sPCFile = pcFilePath;
                        string sPcSize = szFile.ToString();
                        // sPcSize comes from a ulong, so it is never empty and parses back to
                        // szFile; the check therefore hinges on the PC path.
                        if (!string.IsNullOrEmpty(sPCFile) && !string.IsNullOrEmpty(sPcSize))
                        {
                            deviceMedia.PCFilePath = sPCFile;
                            deviceMedia.PCFileSize = ulong.Parse(sPcSize);
                            Plugin.PluginHost.DeviceMediaFileManager.AddDeviceMediaFileItem(deviceMedia);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                THNRLogger.OutputDebugString(string.Format("[morgan] Error at SaveDB a tranfered file to PC - {0}", e.Message));
            }
            finally
            {

            }
        }

        /// <summary>
        /// Created once on first access; it is always executable, and each run calls
        /// AddFilesCommand_Exec.
        /// </summary>
        public ICommand AddFilesCommand
        {
            get
            {
                if (_addFilesCommand == null)
                    _addFilesCommand = new RelayCommand((excute) => AddFilesCommand_Exec(), (canexecute) => true);
                return _addFilesCommand;
            }
        }
        /// <summary>
        /// Gathers files from the open dialog or from a pending drop, then passes them to
        /// AddToList; exceptions are logged and end the call.
        /// </summary>
        public void AddFilesCommand_Exec()
        {
            string[] szFile = null;
            try
            {
                if (Plugin.IsDispose)
                    return;

                // Connection info is initialised once on demand; if a device is still missing
                // afterwards, nothing is added.
                if (DevInfo_Current == null)
                {
                    InitConnectionInfo();

                    if (DevInfo_Current == null)
                        return;
                }

                // The drop flag picks the source: dropped paths are used and the flag is cleared,
                // so the next call shows the dialog again.
                if (!_bDragAndDropContextOpened)
                {
                    IOpenFileDialog ofd = Plugin.PluginHost.CommonDialog.OpenFileDlg;
                    ofd.IsMultiSelect = true;
                    bool bShowDialog = true;

                    // Each content type gets its own file filter; any other type shows no dialog
                    // and ends as a cancel.
                    switch (MyContentsType)
                    {
                        case EContentsType.Music:
                            ofd.Filter = Plugin.DeviceHost.GetSupportMusicFromDevice();
                            bShowDialog = ofd.ShowDialog();
                            break;
                        case EContentsType.Photo:
                            ofd.Filter = Plugin.DeviceHost.GetSupportPhotoFromDevice();
                            bShowDialog = ofd.ShowDialog();
                            break;
                        case EContentsType.Video:
                            ofd.Filter = Plugin.DeviceHost.GetAllVideoFormat();
                            bShowDialog = ofd.ShowDialog();
                            break;
                        case EContentsType.EBook:
                            ofd.SetFilter(EMediaType.EBOOK_EPUB, EMediaType.EBOOK_PDF);
                            bShowDialog = ofd.ShowDialog();
                            break;
                        case EContentsType.Ringtone:
                            ofd.SetFilter(EMediaType.AUDIO_WAV | EMediaType.AUDIO_MPEG | EMediaType.AUDIO_WMA);
                            bShowDialog = ofd.ShowDialog();
                            break;
                        default:
                            bShowDialog = false;
                            break;
                    }

                    // AddFileFinished is set on both cancel and confirm, so anything waiting on it
                    // is released either way.
                    if (!bShowDialog)
                    {
                        AddFileFinished = true;
                        return;
                    }

                    AddFileFinished = true;
                    szFile = ofd.FileNames;
                }
                else
                {
                    szFile = _arrDropFiles;
                    _bDragAndDropContextOpened = false;
                }

                if (szFile == null || szFile.Length == 0)
                    return;

                // Checked again because the modal dialog may have stayed open while the plugin was
                // disposed.
                if (Plugin.IsDispose)
                    return;

                if (Plugin.DeviceHost.DeviceHelper.CheckSupportApp(DeviceServiceEnum.QUAVILORAPPS))
                {
                }

                // With a playlist selected, the added files are flagged as an external drop aimed
                // at that playlist's title.
                if (SelectedPlaylist != null)
                {
                    PlayListExternalDND = true;
                    ExternalPlayListTitle = SelectedPlaylist.Name;
                }

                CurSelectedItems = szFile.Length; //추가할 파일이 여러개인 경우 

                AddToList(szFile);
            }
            catch (Exception e)
            {
                THNRLogger.Log(e.Message);
            }
        }

        public ICommand AddFolderCommand
        {
            get
            {
                if (_addFolderCommand == null)
                    _addFolderCommand = new RelayCommand((excute) => AddFolderCommand_Exec(), (canexecute) => true);
                return _addFolderCommand;
            }
        }

        /// <summary>
        /// Adds every file directly inside a chosen folder; subfolders are not searched and files
        /// are not filtered by type here.
        /// </summary>
        public void AddFolderCommand_Exec()
        {
            if (Plugin.IsDispose)
                return;

            IOpenFolderDialog ofd = Plugin.PluginHost.CommonDialog.OpenFolderDlg;
            bool bShowDialog = ofd.ShowDialog();

            if (!bShowDialog)
                return;

            DirectoryInfo di = new DirectoryInfo(ofd.SelectedPath);
            int len = di.GetFiles().Length;
            // An empty folder ends the command before anything is allocated or added.
            if (len == 0) return;

            if (Plugin.IsDispose)
                return;

            // The array is sized from the first listing and filled from a second GetFiles call,
            // with len reused as the write index.
            string[] szFile = new string[len];
            len = 0;
            foreach (FileInfo fi in di.GetFiles())
            {
                szFile[len++] = fi.FullName;
            }

            CurSelectedItems = szFile.Length;

            AddToList(szFile);
        }

        /// <summary>
        /// Created once; its enabled state comes from CanExecuteDisable_Command, the same check
        /// SaveFilesCommand uses.
        /// </summary>
        public ICommand DelFilesCommand
        {
            get
            {
                if (_delFilesCommand == null)
                {
                    _delFilesCommand = new RelayCommand(DelFilesCommand_Exec, DelFilesCommand_CanExecute);
                }

                return _delFilesCommand;
            }
        }
        public bool DelFilesCommand_CanExecute(object sender)
        {
            return CanExecuteDisable_Command();
        }	
        /// <summary>
        /// Does nothing here; deletion calls it with true before removing an item that is playing,
        /// so derived views can stop playback.
        /// </summary>
        public virtual void PlayStop(bool bDelete)
        {

        }

        /// <summary>
        /// Deletes the selected items in one of two modes: device files when no playlist is
        /// selected, otherwise entries of the selected playlist. Each item is sent to DeviceHelper
        /// with one shared provider and a progress callback.
        /// </summary>
        private void StartDeleteFiles()
        {
            try
            {
                if (Plugin.IsDispose)
                    return;

                DataRowView drvDelete = null;

                // One provider is shared by every delete call in this run; it starts at 0 and
                // shows neither a value nor an abort button.
                ITaskProvider provider = new TaskProvider();
                provider.Min = 0;
                provider.Current = 0;
                provider.IsShowValue = false;
                provider.IsShowAbortButton = false;

                // The success counter is reset before any delete is issued so progress callbacks
                // count only this run.
                ShowLoadingAnimation = true;
                _deleteSuccessCnt = 0;
                if (SelectedPlaylist == null)
                {
                    IList<DataRowView> drvlist = new List<DataRowView>();
                    if (SelectedItems == null)
                    {
                        ShowLoadingAnimation = false;
                        return;
                    }

                    // Keeps each file's path and connection, plus its PUOID when it has one, so
                    // entries have two or three elements; it is rebuilt on every file delete.
                    listForRetryDelete = new List<object[]>();

                    foreach (var item in SelectedItems)
                    {
                        drvDelete = (DataRowView)item;
                        drvlist.Add(drvDelete);
                        if (string.IsNullOrEmpty(drvDelete.Row["PUOID"].ToString()))
                        {
                            listForRetryDelete.Add(new object[] { drvDelete.Row["FilePath"].ToString(), GetConnectionInfo(drvDelete.Row["Position"].ToString()) });
                        }
                        else
                        {
                            listForRetryDelete.Add(new object[] { drvDelete.Row["FilePath"].ToString(), GetConnectionInfo(drvDelete.Row["Position"].ToString()), drvDelete.Row["PUOID"].ToString() });
                        }
                    }
                    // The progress maximum equals the item count, one step per delete call.
                    provider.Max = drvlist.Count;

                    // The title names the device and content kind; content types not listed leave
                    // the title unset.
                    if (MyContentsType == EContentsType.Music)
                    {
                        provider.Title = String.Format(Kies.Locale.Resources.Res.MSG_DevFileDeleting, CheckedDeviceName, Kies.Locale.Resources.Res.MNU_Music);
                    }
                    else if (MyContentsType == EContentsType.Photo)
                    {
                        provider.Title = String.Format(Kies.Locale.Resources.Res.MSG_DevFileDeleting, CheckedDeviceName, Kies.Locale.Resources.Res.MNU_Photo);
                    }
                    else if (MyContentsType == EContentsType.Video)
                    {
                        provider.Title = String.Format(Kies.Locale.Resources.Res.MSG_DevFileDeleting, CheckedDeviceName, Kies.Locale.Resources.Res.MNU_Video);
                    }
                    else if (MyContentsType == EContentsType.EBook)
                    {
                        provider.Title = String.Format(Kies.Locale.Resources.Res.MSG_DevFileDeleting, CheckedDeviceName, Kies.Locale.Resources.Res.MNU_EBOOK);
                    }
                    else if (MyContentsType == EContentsType.Ringtone)
                    {
                        provider.Title = String.Format(Kies.Locale.Resources.Res.MSG_DevFileDeleting, CheckedDeviceName, Kies.Locale.Resources.Res.MNU_Ringtones);
                    }

                    // With Current at 0 and five items this yields "  1/5".
                    provider.UnitFormat = "  " + (provider.Current + 1) + "/" + drvlist.Count;
                    _globalProvider = provider;
                    // Marks the start of a delete operation before any device call is made.
                    SetPerformance(PerformanceType.Delete, true, false);
                    // Items are processed from last to first, in reverse selection order.
                    for (int i = drvlist.Count - 1; i >= 0; i--)
                    {
                        drvDelete = drvlist[i];
                        if (MyContentsType == EContentsType.Music || MyContentsType == EContentsType.Video || MyContentsType == EContentsType.Ringtone)
                        {
                            // Items that are playing or stopped in the player are released first;
                            // for video the player handle is closed and the thread waits one
                            // second before PlayStop. A PlayState that is not an integer makes
                            // int.Parse throw, which ends the whole loop in the outer catch.
                            if (int.Parse(drvDelete.Row["PlayState"].ToString()) == (int)PlayerState.PLAYING ||
                                    int.Parse(drvDelete.Row["PlayState"].ToString()) == (int)PlayerState.STOP)
                            {
                                if (MyContentsType == EContentsType.Video)
                                {
                                    Plugin.PluginHost.Player.CloseHandle();

                                    Thread.Sleep(1000);
                                }
                                PlayStop(true);
                            }
                        }

                        // Ringtones always use the ringtone connection, whatever the row's
                        // Position says.
                        if (MyContentsType == EContentsType.Ringtone)
                        {
                            Plugin.DeviceHelper.Delete(DevInfo_Ringtone, drvDelete.Row["FilePath"].ToString(), provider, Callback_DeleteProgress);
                        }
                        else
                        {
                            IDeviceConnectionInfo conInfo = GetConnectionInfo(drvDelete.Row["Position"].ToString());
                            // On MTP photo views a running thumbnail load is stopped before the
                            // file it reads is deleted.
                            if (IsMTPPhoto)
                            {
                                if (PhotoThumbnailLoading)
                                {
                                    StopMetaDataThread();
                                }
                            }

                            // Items with a PUOID are addressed by "[PUOID]", the PUOID and the
                            // file path joined with no separator; others by file path alone.
                            if (!string.IsNullOrEmpty(drvDelete.Row["PUOID"].ToString()))
                            {
                                Plugin.DeviceHelper.Delete(conInfo, "[PUOID]" + drvDelete.Row["PUOID"].ToString() + drvDelete.Row["FilePath"].ToString(), provider, Callback_DeleteProgress);
                            }
                            else
                            {
                                if (MyContentsType == EContentsType.Video)
                                {
                                    if (int.Parse(drvDelete.Row["PlayState"].ToString()) == (int)PlayerState.PLAYING ||
                                        int.Parse(drvDelete.Row["PlayState"].ToString()) == (int)PlayerState.STOP)
                                    {
                                        DataRowView playingRow = drvDelete;
                                        // A video in the player is deleted through the UI
                                        // dispatcher, so the call is queued and runs after this
                                        // loop instead of now; playingRow fixes the row the queued
                                        // call will use.
                                        Application.Current.Dispatcher.BeginInvoke(
                                        new Action(delegate
                                        {
                                            Plugin.DeviceHelper.Delete(conInfo, playingRow.Row["FilePath"].ToString(), provider, Callback_DeleteProgress);
                                        }));
                                    }
                                    else
                                    {
                                        Plugin.DeviceHelper.Delete(conInfo, drvDelete.Row["FilePath"].ToString(), provider, Callback_DeleteProgress);
                                    }

                                }
                                else
                                {
                                    Plugin.DeviceHelper.Delete(conInfo, drvDelete.Row["FilePath"].ToString(), provider, Callback_DeleteProgress);
                                }
                            }
                        }
                    }
                    // Records how many items this delete covered.
                    CurSelectedItems = drvlist.Count;
                }
                else
                {
                    // Playlist mode: only entries are removed from the playlist named by
                    // _deleteFileTargetPlaylistName, not device files.
                    if (ConMode == ConnectionMode.MTP)
                        IsPLdeleting = true;
                    if (SelectedPlaylist == null)
                    {
                        ShowLoadingAnimation = false;
                        return;
                    }
                    _deleteFileTargetPlaylistName = SelectedPlaylist.Name;
                    IList<DataRowView> drvlist = new List<DataRowView>();
                    if (SelectedItems == null)
                    {
                        ShowLoadingAnimation = false;
                        return;
                    }
                    foreach (var item in SelectedItems)
                    {
                        drvDelete = (DataRowView)item;
                        drvlist.Add(drvDelete);
                    }
                    provider.Max = drvlist.Count;

                    if (MyContentsType == EContentsType.Music)
                    {
                        provider.Title = String.Format(Kies.Locale.Resources.Res.MSG_DevPLItemDeleting, CheckedDeviceName, Kies.Locale.Resources.Res.MNU_Music);
                    }
                    else if (MyContentsType == EContentsType.Photo)
                    {
                        provider.Title = String.Format(Kies.Locale.Resources.Res.MSG_DevPLItemDeleting, CheckedDeviceName, Kies.Locale.Resources.Res.MNU_Photo);
                    }
                    else if (MyContentsType == EContentsType.Video)
                    {
                        provider.Title = String.Format(Kies.Locale.Resources.Res.MSG_DevPLItemDeleting, CheckedDeviceName, Kies.Locale.Resources.Res.MNU_Video);
                    }
                    else if (MyContentsType == EContentsType.EBook)
                    {
                        provider.Title = String.Format(Kies.Locale.Resources.Res.MSG_DevPLItemDeleting, CheckedDeviceName, Kies.Locale.Resources.Res.MNU_EBOOK);
                    }
                    else if (MyContentsType == EContentsType.Ringtone)
                    {
                        provider.Title = String.Format(Kies.Locale.Resources.Res.MSG_DevPLItemDeleting, CheckedDeviceName, Kies.Locale.Resources.Res.MNU_Ringtones);
                    }

                    provider.UnitFormat = "  " + (provider.Current + 1) + "/" + drvlist.Count;
                    _globalProvider = provider;

                    // The playlist's item manager is cleared for provider.Max items before any
                    // entry is deleted.
                    if (PlaylistItemMgr != null)
                        ClearPlaylistItemMgr(FindPlaylistItemMgr(_deleteFileTargetPlaylistName, PlaylistFindType.Name), provider.Max, false);


                    for (int i = drvlist.Count - 1; i >= 0; i--)
                    {
                        drvDelete = drvlist[i];
                        // Here only a PLAYING entry is stopped, not a stopped one, and videos are
                        // not checked.
                        if (MyContentsType == EContentsType.Music || MyContentsType == EContentsType.Ringtone)
                        {
                            if (int.Parse(drvDelete.Row["PlayState"].ToString()) == (int)PlayerState.PLAYING)
                                PlayStop(true);
                        }

                        // MTP entries are always addressed by the "[PUOID]" form, even when the
                        // row's PUOID is empty.
                        if (ConMode == ConnectionMode.MTP)
                        {
                            Plugin.DeviceHelper.DeletePlaylistItem(EContentsType.Playlist, _deleteFileTargetPlaylistName, "[PUOID]" + drvDelete.Row["PUOID"].ToString() + drvDelete.Row["FilePath"].ToString(), provider, PlayListItemCallBack);
                        }
                        else
                        {
                            // When the device profile reports "2.1" for this property, the drive
                            // prefix is replaced by "internal\\" or "external\\" by Position; e.g.
                            // with an internal drive "E:\\", "E:\\Music\\a.mp3" becomes
                            // "internal\\Music\\a.mp3".
                            string supportVer = Plugin.DeviceHelper.Device.GetPropertyValueFromProfile("Contents", 131105);
                            if (supportVer != null && supportVer == "2.1")
                            {
                                string filepath = drvDelete.Row["FilePath"].ToString();
                                if (drvDelete.Row["Position"].ToString() == "in")
                                {
                                    filepath = filepath.Replace(DevInfo_Internal.Drive, "internal\\");
                                }
                                else
                                {
                                    filepath = filepath.Replace(DevInfo_External.Drive, "external\\");
                                }

                                Plugin.DeviceHelper.DeletePlaylistItem(EContentsType.Playlist, _deleteFileTargetPlaylistName, filepath, provider, PlayListItemCallBack);
                            }
                            else
                            {
                                Plugin.DeviceHelper.DeletePlaylistItem(EContentsType.Playlist, _deleteFileTargetPlaylistName, drvDelete.Row["FilePath"].ToString(), provider, PlayListItemCallBack);
                            }
                        }
                    }
                }

                // Registered only after every delete call has been issued, in both modes; the
                // early returns above skip registration but first turn the loading animation off.
                Plugin.PluginHost.ProgressManager.RegisterTask(provider);
            }
            catch (Exception e)
            {
                THNRLogger.Log(e.Message);
            }
        }

        /// <summary>
        /// Asks for confirmation unless the user chose not to be asked, then stops the metadata
        /// thread and starts deletion.
        /// </summary>
        public void DelFilesCommand_Exec(object sender)
        {
            if (Plugin.IsDispose)
                return;

            if (Kies.Plugin.DeviceCommonLib.Properties.Settings.Default.DoNotAskLater == false)
            {
                DeleteFileDialog dlg = new DeleteFileDialog();
                var description = "";
                // The message differs by mode: removing playlist entries versus deleting files
                // from the device.
                if (SelectedPlaylist != null)
                    description = Kies.Locale.Resources.Res.MSG_DeviceListDelete + "\r\n" + string.Format(Kies.Locale.Resources.Res.MSG_DeviceListDelete2, CheckedDeviceName);
                else
                    description = string.Format(Kies.Locale.Resources.Res.MSG_DeleteSelectedFile) + "\r\n" + string.Format(Kies.Locale.Resources.Res.MSG_DeleteSelectedFileOnDevice, CheckedDeviceName);

                dlg.DataContext = new DeleteFileDialogVM(description);
                KiesPopupFrame.Show(Application.Current.MainWindow, dlg, Kies.Locale.Resources.Res.MNU_Delete);
                // A false dialog result cancels the delete and leaves the saved preference
                // unchanged.
                if (dlg.DialogResult == false)
                {
                    return;
                }

                try
                {
                    // The "do not ask" choice is saved only after a confirmed dialog; a failed
                    // save is logged and the delete still goes ahead.
                    Kies.Plugin.DeviceCommonLib.Properties.Settings.Default.DoNotAskLater = dlg.IsDoNotAskLater;
                    Kies.Plugin.DeviceCommonLib.Properties.Settings.Default.Save();
                }
                catch (Exception e)
                {
                    THNRLogger.Log(e.ToString());
                }
            }

            if (Plugin.IsDispose)
                return;

            // Metadata loading is stopped before deletion starts so it does not keep reading rows
            // that are being removed.
            StopMetaDataThread();
            StartDeleteFiles();
        }

        public ICommand SaveFilesCommand
        {
            get
            {
                // Created once and enabled by the same CanExecuteDisable_Command check as the
                // delete command.
                if (_saveFilesCommand == null)
                    _saveFilesCommand = new RelayCommand(SaveFilesCommand_Exec, SaveFilesCommand_CanExec);
                return _saveFilesCommand;
            }
        }
        public bool SaveFilesCommand_CanExec(object sender)
        {
            return CanExecuteDisable_Command();
        }
    }
}
