/*
 * Handles the progress callbacks that device operations report back to this view model: deleting
 * files, listing device contents, copying PC files to the device and copying device files to the
 * PC. The callbacks update shared state: the ItemsTable rows, the success and fail counters, the
 * progress provider's counter and title, the loading animation and queued metadata reloads.
 * Deletes run in two passes. Callback_DeleteProgress drops each confirmed file from
 * listForRetryDelete. When the last file has reported, any entries still in that list are sent
 * again through RetryDeleteFailFiles, and Callback_RetryDeleteProgress then closes the provider.
 * Listing reports are filtered by media type and sent either to the root item tables or to
 * DataProcessThread; _listCount makes sure only the final listing runs the wrap-up. The rest of
 * the file finds photos whose PC copy is missing or has the wrong size, and records device-to-PC
 * copies in the media file database.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.IO;
using System.Text;
using Kies.MVVM;
using Kies.Interface.DeviceDataService;
using Kies.Interface.Device;
using Kies.Interface.Util;
using Kies.Interface.MainUI;
using Kies.Interface.Multimedia;

using PluginLocale = Kies.Locale.Resources.Res;
using System.Data;
using Kies.Interface.Framework;
using GongSolutions.Wpf.DragDrop;
using Kies.UI.Dialogs;
using System.Xml;
using Kies.Locale.Resources;
using Kies.UI.Controls;
using Kies.Common.Util;
using System.Linq;

namespace Kies.Plugin.DeviceCommonLib
{
    public abstract partial class DeviceCommBaseVM : ViewModelBase, IDropTarget, IDragSource, IDropCallBackObject, IDragInfoObject, IShowLoadingAnimation, IViewProperties, IViewInWindowsExplorer
    {
        #region Vars

        /// <summary>
        /// Reads and writes the _fileCount field directly and raises no change notification.
        /// </summary>
        private int CurSelectedItems
        {
            get { return _fileCount; }
            set { _fileCount = value; }
        }
        #endregion

        /// <summary>
        /// First-pass delete callback. A COMPLETED report with no error counts a success, drops the
        /// matching retry entry and hands the file to DataProcessThread. A LOAD_COMPLETED report
        /// advances the shared provider. Once the provider reaches Max, the callback either starts
        /// a retry or finishes the delete. It returns false when the plugin is disposed or no info
        /// is given, and true otherwise.
        /// </summary>
        bool Callback_DeleteProgress(CallbackInfo info)
        {
            if (this.Plugin.IsDispose || info == null)
                return false;

            if(info.Status == CallStatus.COMPLETED)
            {
                // A completed report with no connection can't be matched to a retry entry or a
                // table row, so it is ignored and not counted.
                if (info.FileInfo.ConInfo == null)
                    return false;

                if (info.Error == CallError.None)
                {                    
                    // When the last file reports, this count is compared with Provider.Max to
                    // choose between the success outcome and the failure outcome.
                    _deleteSuccessCnt++;
                    foreach (object[] array in listForRetryDelete)
                    {
                        // Breaking right after Remove keeps the foreach enumerator valid.
                        if (IsRetryEntryOf(array, info))
                        {
                            listForRetryDelete.Remove(array);
                            break;
                        }
                    }

                    DataProcessThread(info);                    
                }
            }
            else if(info.Status == CallStatus.LOAD_COMPLETED)
            {
                if (info.Provider != null)
                {
                    // Current counts every reported file, whether it failed or not. After the
                    // third report of ten, UnitFormat reads "  3/10".
                    info.Provider.Current = info.Provider.Current + 1;
                    info.Provider.UnitFormat = "  " + info.Provider.Current + "/" + info.Provider.Max;
                    // A wrong-path failure only advances the counter. It is not counted as a
                    // success and it leaves the retry entry in place.
                    if (info.Error == CallError.WRONG_PATH)
                    {
                        // Do nothing. Do not popup dialog.
                        // the file delete fail because of wrong path.
                    }
                    else if (info.Error == CallError.PROHIBIT)
                    {
                        // A prohibited delete is handled like a finished one: its retry entry is
                        // dropped, its row is removed and a success is counted, so no retry
                        // happens for it.
                        if (info.FileInfo != null && info.FileInfo.ConInfo != null)
                        {
                            string path = info.FileInfo.Path.ToString();
                            // A path such as "[PUOID]42\Music\a.mp3" is cut at its first backslash
                            // to "\Music\a.mp3", so it matches the plain path kept in the retry
                            // entry and the table. A PUOID path with no backslash stays unchanged.
                            if (path.StartsWith("[PUOID]"))
                            {
                                int index = path.IndexOf("\\");
                                if (index > -1)
                                {
                                    path = path.Substring(index);
                                }
                            }

                            foreach (object[] array in listForRetryDelete)
                            {
                                // The connection is compared by reference, as in IsRetryEntryOf.
                                if (array[0].ToString() == path && array[1] == info.FileInfo.ConInfo)
                                {
                                    listForRetryDelete.Remove(array);
                                    break;
                                }
                            }

                            // The memory type taken from the connection, together with the path,
                            // identifies the row to delete.
                            string memoryType = GetMemoryTypeByConn(info.FileInfo.ConInfo);
                            // remove row from DataTable.
                            DelToTable(memoryType, path, info.FileInfo.ConInfo);
                            _deleteSuccessCnt++;
                        }
                    }                    

                    // Only the report that brings Current up to Max finishes the pass. With Max
                    // 10, that is the tenth LOAD_COMPLETED.
                    if (info.Provider.Current == info.Provider.Max)
                    {
                        // The completion title names the current content type. Any other content
                        // type keeps the provider's existing title.
                        if (MyContentsType == EContentsType.Music)
                        {
                            info.Provider.Title = string.Format(Res.MSG_DevFileDeleteComplete, this.CheckedDeviceName, Res.MNU_Music);
                        }
                        else if (MyContentsType == EContentsType.Photo)
                        {
                            info.Provider.Title = string.Format(Res.MSG_DevFileDeleteComplete, this.CheckedDeviceName, Res.MNU_Photo);
                        }
                        else if (MyContentsType == EContentsType.Video)
                        {
                            info.Provider.Title = string.Format(Res.MSG_DevFileDeleteComplete, this.CheckedDeviceName, Res.MNU_Video);
                        }
                        else if (MyContentsType == EContentsType.EBook)
                        {
                            info.Provider.Title = string.Format(Res.MSG_DevFileDeleteComplete, this.CheckedDeviceName, Res.MNU_EBOOK);
                        }
                        else if (MyContentsType == EContentsType.Ringtone)
                        {
                            info.Provider.Title = string.Format(Res.MSG_DevFileDeleteComplete, this.CheckedDeviceName, Res.MNU_Ringtones);
                        }

                        // There has any items before if items was retry deleted
                        ShowLoadingAnimation = false;

                        // Entries still in the list were neither deleted nor prohibited. Current
                        // is wound back by their number so the retry pass, which adds one per
                        // report, ends again at Max. With Max 10 and 3 entries left, Current drops
                        // to 7 and the three retry reports bring it back to 10.
                        if (listForRetryDelete.Count > 0)
                        {
                            KiesLogger.OutputDebugString("JDOE -- Kies can't delete " + listForRetryDelete.Count + "files. and Retry delete files.");

                            info.Provider.Current = info.Provider.Current - listForRetryDelete.Count;
                            // The same provider is reused, and Callback_RetryDeleteProgress
                            // completes it. In this branch the metadata reload and the table
                            // commit are left to that callback.
                            RetryDeleteFailFiles(info.Provider);
                        }
                        else
                        {
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new NoParamTimerDelegete(GetMetaData), null);

                            // A success is counted only for files with no error and for prohibited
                            // files. With Max 10 and 9 successes, for example after one wrong-path
                            // report, the failure flag is set and the fail popup is queued.
                            if (info.Provider.Max == _deleteSuccessCnt)
                            {
                                SetPerformance(PerformanceType.Delete, false, false);
                            }
                            else
                            {
                                SetPerformance(PerformanceType.Delete, false, true);
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(new NoParamTimerDelegete(PopupDeleteFail), null);
                            }

                            // The table is committed twice: once straight away, and once from the
                            // dispatcher queue. The queued commit runs after the GetMetaData call
                            // (and any fail popup) queued above at the same Normal priority.
                            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() =>
                            {
                                // check the view's properties update.
                                // ItemsTable.AcceptChanges() didn't affect the view's properties.
                                ItemsTable.AcceptChanges();
                                UIUpdate = true;
                            }));
                            ItemsTable.AcceptChanges();
                            UIUpdate = true;
                        }

                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Every set raises the change notification, even when the value is already true. Callers
        /// set it to true to push a view refresh.
        /// </summary>
        public bool UIUpdate
        {
            get { return _UIUpdate; }
            set
            {
                _UIUpdate = value;
                OnPropertyChanged("UIUpdate");
            }
        }

        /// <summary>
        /// True when a retry entry is the file a delete callback reports: its path (plain, or in
        /// the "[PUOID]" + id + path form it was deleted by) and its connection both match. The
        /// connection is compared by reference, so it must be the same object that was queued.
        /// </summary>
        private static bool IsRetryEntryOf(object[] array, CallbackInfo info)
        {
            // The length check means slot 2 is read only from entries that carry a PUOID, so
            // two-slot entries are matched by plain path alone.
            return (array[0].ToString() == info.FileInfo.Path || (array.Length > 2 && "[PUOID]" + array[2] + array[0] == info.FileInfo.Path))
                && array[1] == info.FileInfo.ConInfo;
        }

        /// <summary>
        /// Sends a second delete for each entry left in listForRetryDelete, reporting to the same
        /// provider. Each send is preceded by a 100 ms sleep, so n entries block the calling thread
        /// for at least n × 100 ms. If the plugin is disposed or has no DeviceHelper, nothing is
        /// sent.
        /// </summary>
        private void RetryDeleteFailFiles(ITaskProvider provider)
        {
            if (this.Plugin.IsDispose || this.Plugin.DeviceHelper == null)
            {
                return;
            }

            foreach (object[] array in listForRetryDelete)
            {
                // delay on moment.
                System.Threading.Thread.Sleep(100);
                // A two-element entry holds the path and the connection. A longer entry also holds
                // the PUOID in slot 2, and the file is named "[PUOID]" + id + path as in the first
                // pass.
                if (array.ToList().Count == 2)
                {
                    this.Plugin.DeviceHelper.Delete(array[1] as IDeviceConnectionInfo, array[0].ToString(), provider, Callback_RetryDeleteProgress);
                }
                else
                {
                    this.Plugin.DeviceHelper.Delete(array[1] as IDeviceConnectionInfo,
                                                         "[PUOID]" + array[2].ToString() + array[0].ToString(), provider, Callback_RetryDeleteProgress);
                }
            }
        }

        /// <summary>
        /// Retry-pass delete callback. It counts successes and drops confirmed entries like the
        /// first pass, but it has no prohibited-file handling and starts no further retry. Whatever
        /// stays in listForRetryDelete at the end decides the failure outcome. It returns false
        /// when the plugin is disposed or no info is given.
        /// </summary>
        bool Callback_RetryDeleteProgress(CallbackInfo info)
        {
            if (this.Plugin.IsDispose || info == null)
                return false;

            if (info.Status == CallStatus.COMPLETED)
            {
                if (info.Error == CallError.None)
                {
                    // The success is counted even when the file details are missing and no entry
                    // can be matched.
                    _deleteSuccessCnt++;
                    if (info.FileInfo != null && !string.IsNullOrEmpty(info.FileInfo.Path) && info.FileInfo.ConInfo != null)
                    {
                        foreach (object[] array in listForRetryDelete)
                        {
                            if (IsRetryEntryOf(array, info))
                            {
                                listForRetryDelete.Remove(array);
                                break;
                            }
                        }
                    }

                    DataProcessThread(info);
                }
            }
            else if(info.Status == CallStatus.LOAD_COMPLETED)
            {
                if (info.Provider != null)
                {
                    // Current resumes from the value the first pass wound back, so it reaches Max
                    // again once every retried file has reported.
                    info.Provider.Current = info.Provider.Current + 1;
                    info.Provider.UnitFormat = "  " + info.Provider.Current + "/" + info.Provider.Max;

                    if (info.Error == CallError.WRONG_PATH)
                    {
                        // Do nothing. Do not popup dialog.
                        // the file delete fail because of wrong path error.                        
                    }

                    if (info.Provider.Current == info.Provider.Max)
                    {
                        // There has any items before if items was retry deleted
                        ShowLoadingAnimation = false;
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new NoParamTimerDelegete(GetMetaData), null);

                        // Any entry still queued has failed twice. Here the outcome is read from
                        // the list, not from _deleteSuccessCnt.
                        if (listForRetryDelete.Count > 0)
                        {                            
                            SetPerformance(PerformanceType.Delete, false, true);
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new NoParamTimerDelegete(PopupDeleteFail), null);
                        }
                        else
                        {
                            SetPerformance(PerformanceType.Delete, false, false);
                        }

                        // The first pass leaves the provider open whenever it retries, so this is
                        // where it is completed and removed from the progress manager.
                        info.Provider.Complete();
                        if(this.Plugin.PluginHost != null) {
                            this.Plugin.PluginHost.ProgressManager.DeRegisterTask(info.Provider);
                        }
                        ItemsTable.AcceptChanges();
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Builds and shows the delete-failure notice on whichever thread runs it. Every caller in
        /// this file queues it through the application dispatcher.
        /// </summary>
        private void PopupDeleteFail()
        {
            DeleteFailDialog deleteFailDialog = new DeleteFailDialog();
            deleteFailDialog.DataContext = new DeleteFailDialogVM(PluginLocale.MSG_DeleteFail);

            KiesPopupFrame.Show(Application.Current.MainWindow, deleteFailDialog, Res.MNU_Notice);
        }

        #region Device Items Transfer to otherDevice using NPM.
        /// <summary>
        /// convert to typical media type string from device media type string. 
        /// </summary>
        private EContentsType ConvertMediaTypeToContentsType(EMediaType eType)
        {
            // The flags are tested in the order Music, Image, Video, Document, and the first one
            // that is set decides the result. A value matching none of them, or a Document value
            // equal to EMediaType.PDF, keeps the Music default.
            EContentsType type = EContentsType.Music;

            if ((eType & EMediaType.Music) == EMediaType.Music)
            {
                if ((eType & EMediaType.Voice_DetailType_Mask) == eType)
                {
                    type = EContentsType.Music;
                }
                else {
                    type = EContentsType.Music;
                }
            }
            else if ((eType & EMediaType.Image) == EMediaType.Image)
            {
                type = EContentsType.Photo;
            }
            else if ((eType & EMediaType.Video) == EMediaType.Video)
            {
                type = EContentsType.Video;
            }
            else if ((eType & EMediaType.Document) == EMediaType.Document)
            {
                if (eType != EMediaType.PDF)
                {
                    type = EContentsType.EBook;
                }
            }

            return type;
        }

        /// <summary>
        /// Collapses a detailed device media type to one of the four base flags by way of its
        /// content type. An Image subtype, for example, becomes EMediaType.Image.
        /// </summary>
        private EMediaType ConvertDetailsTypeToTypicalType(EMediaType eType)
        {
            EMediaType type = EMediaType.Unknown;

            // change device type to kies typical type.
            EContentsType content = ConvertMediaTypeToContentsType(eType);

            if (content == EContentsType.Music)
                type = EMediaType.Music;
            else if (content == EContentsType.Photo)
                type = EMediaType.Image;
            else if (content == EContentsType.Video)
                type = EMediaType.Video;
            else if (content == EContentsType.EBook)
                type = EMediaType.Document;

            return type;
        }
        #endregion Device Items Transfer to otherDevice using NPM.

        /// <summary>
        /// Listing callback. Each Progress report is one file. It returns false for a file that is
        /// skipped: a directory, an unknown or unsupported type, a voice recording or a podcast.
        /// LOAD_COMPLETED and Cancelled run the end-of-listing wrap-up.
        /// </summary>
        bool Callback_ListProgress(CallbackInfo info)
        {
            if (this.Plugin.IsDispose)
                return false;

            if (info.Status == CallStatus.Progress)
            {
                if (info.Error == CallError.None)
                {
                    if (info.FileInfo.IsDirectory)
                    {
                        return false;
                    }

                    EMediaType eType = EMediaType.Unknown;
                    // The host fills eType from the path, and bSupported says whether the host
                    // accepts that type.
                    bool bSupported = this.Plugin.PluginHost.CheckSupportedMediaType(this.Plugin.DeviceHelper, info.FileInfo.Path, out eType);
                    // For an unknown type, the extension is checked in lower case, so "A.DCF" also
                    // counts as Music. Any other extension, or none at all, skips the file.
                    if(eType == EMediaType.Unknown) {
                        string extInfo = new FileInfo(info.FileInfo.Path).Extension.ToLowerInvariant();
                        if(!string.IsNullOrEmpty(extInfo) && (extInfo.Equals(".dcf") || extInfo.Equals(".sap"))) {
                            eType = EMediaType.Music;
                            bSupported = true;
                        }
                        else {
                            return false;
                        }
                    }

                    // Voice recordings are recognised through the device's DCA program id and kept
                    // out of the music list.
                    if ((eType & EMediaType.Music) == EMediaType.Music)
                    {
                        if (this.Plugin.PluginHost.IsVoiceRecordFile(
                                info.FileInfo.ConInfo.Parent.DCAProgID, info.FileInfo.Path))
                        {
                            return false;
                        }
                    }

                    if (!bSupported)
                    {
                        return false;
                    }

                    if (this.Plugin.DeviceHost.CheckPodCastData(info.FileInfo))
                    {
                        return false;
                    }

                    // A listing from the root fills the host's shared tables by fixed index: 0 for
                    // music, 1 for images, 2 for video and 3 for documents. Any other listing goes
                    // through DataProcessThread.
                    if (this.Plugin.DeviceHost.IsListingFromRoot)
                    {
                        // Music
                        if ((eType & EMediaType.Music) == EMediaType.Music)
                        {
                            // This holds only when every bit of eType lies inside
                            // Voice_DetailType_Mask. Such entries are left out of the root music
                            // table.
                            if ((eType & EMediaType.Voice_DetailType_Mask) == eType)
                            {
                                return false;
                            }

                            this.DataProcessThreadForRootListing(this.Plugin.DeviceHost.ItemTable[0], info, EMediaType.Music);
                        }
                        else if ((eType & EMediaType.Image) == EMediaType.Image)
                        {
                            this.DataProcessThreadForRootListing(this.Plugin.DeviceHost.ItemTable[1], info, EMediaType.Image);
                        }
                        else if ((eType & EMediaType.Video) == EMediaType.Video)
                        {
                            this.DataProcessThreadForRootListing(this.Plugin.DeviceHost.ItemTable[2], info, EMediaType.Video);
                        }
                        else if ((eType & EMediaType.Document) == EMediaType.Document)
                        {

                            // PDF documents are not added to the document table.
                            if (eType != EMediaType.PDF)
                            {
                                this.DataProcessThreadForRootListing(this.Plugin.DeviceHost.ItemTable[3], info,
                                    EMediaType.Document);
                            }
                        }
                    }
                    else
                    {
                        DataProcessThread(info);
                    }
                }
            }
            else if(info.Status == CallStatus.LOAD_COMPLETED)
            {
                _nomediaFolder = string.Empty;
                this.Plugin.DeviceHost.IsModemListing = true;
                // _listCount counts the listings still running. With _listCount at 2, the first
                // completion only brings it to 1, and only the completion that reaches 0 runs the
                // wrap-up below.
                _listCount--;
                if (_listCount == 0)
                {
                    // The main menu command is given true only for a USB connection whose parent
                    // device is connected by Kies over Wi-Fi or over Bluetooth. Every other case
                    // gives false.
                    if (ConMode != ConnectionMode.USB)
                    {
                        SetMainMenuCommand(false);
                    }
                    else
                    {
                        if (DevInfo_Internal.Parent.DeviceConnectionMode == DeviceConnectMode.KiesOverWIFI || DevInfo_Internal.Parent.DeviceConnectionMode == DeviceConnectMode.KiesOverBluetooth)
                            SetMainMenuCommand(true);
                        else
                            SetMainMenuCommand(false);
                    }

                    // A root listing hands the loading animation and the metadata refresh to the
                    // device host. Otherwise this view model stops its own animation and queues
                    // GetMetaData.
                    if (this.Plugin.DeviceHost.IsListingFromRoot)
                    {
                        // show loading image on main app.
                        // listing end it should be OFF.
                        this.Plugin.DeviceHost.ShowLoadingAnimationofDevicePlugin(false);

                        this.Plugin.DeviceHost.RefreshMetadata();
                    }
                    else
                    {
                        ShowLoadingAnimation = false;
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new NoParamTimerDelegete(GetMetaData), null);
                    }

                    if (IsBATTestMode)
                    {
                        EndTest(BATErrorCode.None, string.Empty);
                    }

                    UpdateLoaingControlMessage("");
                }
            }
            else if (info.Status == CallStatus.Cancelled) {

                // A cancel runs the same wrap-up straight away. It does not decrement _listCount
                // or set the menu command, and it reports a cancelled error to a running BAT test.
                if (this.Plugin.DeviceHost.IsListingFromRoot) {

                    this.Plugin.DeviceHost.ShowLoadingAnimationofDevicePlugin(false);
                    this.Plugin.DeviceHost.RefreshMetadata();
                }
                else {

                    ShowLoadingAnimation = false;
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new NoParamTimerDelegete(GetMetaData), null);
                }

                if (IsBATTestMode) {

                    EndTest(BATErrorCode.BATERROR_CANCELED, "Cancelled by User");
                }

                UpdateLoaingControlMessage("");
            }
            return true;
        }

        /// <summary>
        /// Does nothing here. Because it is virtual, a derived view model can override it; the
        /// listing wrap-up calls it with an empty message.
        /// </summary>
        public virtual void UpdateLoaingControlMessage(string message) { }

        /// <summary>
        /// Callback for copying PC files to the device. Each UPDATED report marks that items were
        /// added and counts the file: no error as a success, FILTERED as a failure. LOAD_COMPLETED
        /// records the outcome, handles dropped documents, DRM errors and a running BAT test, and
        /// refreshes the selection state. Cancelled records a failure. It returns false only when
        /// the plugin is disposed.
        /// </summary>
        bool Callback_Progress(CallbackInfo info)
        {
            if (this.Plugin.IsDispose)
                return false;

            if(info.Status == CallStatus.UPDATED)
            {
                // This is set on every update, failed ones included.
                _isItemsAdded = true;
                if (info.Error == CallError.None)
                {
                    _SuccessCnt_Device++;
                }
                else if (info.Error == CallError.FILTERED)
                {
                    _FailCnt_Device++;
                    // do nothing.
                }
                else if (info.Error == CallError.WRONG_PATH)
                {
                    // do nothing! because of don't want to show Fail msg image in Finish window.
                }
            }
            else if(info.Status == CallStatus.LOAD_COMPLETED)
            {
                if (info.Error == CallError.None)
                {
                    SetPerformance(PerformanceType.PC2Device, false, false);
                    // The external playlist drag-and-drop state is cleared once the copy finishes
                    // without error.
                    if (PlayListExternalDND)
                    {
                        PlayListExternalDND = false;
                        ExternalPlayListTitle = string.Empty;
                    }

                    if (arrTempDropFiles != null)
                    {
                        if (null != arrTempDropFiles)
                        {
                            // Only the dropped files that the host's format manager classes as
                            // Document are passed to DeviceItent. If none of them are documents,
                            // no document library update is sent.
                            List<string> droppedDocumentFiles = arrTempDropFiles.ToList().FindAll(x => (this.Plugin.PluginHost.FileFormatManager.RetrieveFileMediaType(x) & EMediaType.Document) == EMediaType.Document);
                            if (0 < droppedDocumentFiles.Count)
                                this.DeviceItent(droppedDocumentFiles);
                        }

                        arrTempDropFiles = null;
                    }

                    ShowLoadingAnimation = false;
                    // On success, metadata is reloaded only for Music content that has been listed
                    // and has gained items.
                    if (IsListed && IsItemsAdded)
                    {
                        if (MyContentsType == EContentsType.Music)
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new NoParamTimerDelegete(GetMetaData), null);
                    }
                }
                else
                {
                    SetPerformance(PerformanceType.PC2Device, false, true);

                    if (info.Error == CallError.DRM_ERROR)
                    {
                        // The media type comes from the path in this report, and only video and
                        // music files get the DRM dialog. The dialog is built here and shown
                        // through the dispatcher, unless the user chose not to be asked again.
                        EMediaType eType = this.Plugin.DeviceHelper.RetrieveFileMediaType(info.FileInfo.Path);
                        if ((eType & EMediaType.Video) == EMediaType.Video)
                        {
                            // popup drm dialogue.
                            if (!this.Plugin.PluginHost.EnvironVar.DoNotAskLaterDRM)
                            {
                                DRMFileDialog PLdlg = new DRMFileDialog();
                                PLdlg.DataContext = new DRMFileDialogVM(this.Plugin.PluginHost, string.Format(Res.MSG_TransferDRMFile, Res.MNU_Video), false);
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() =>
                                    {
                                        KiesPopupFrame.Show(Application.Current.MainWindow, PLdlg, Res.MSG_DRMErrorDialogHeader);
                                    }));
                            }
                        }
                        else if ((eType & EMediaType.Music) == EMediaType.Music)
                        {
                            // popup drm dialogue.
                            if (!this.Plugin.PluginHost.EnvironVar.DoNotAskLaterDRM)
                            {
                                DRMFileDialog PLdlg = new DRMFileDialog();
                                PLdlg.DataContext = new DRMFileDialogVM(this.Plugin.PluginHost, string.Format(Res.MSG_TransferDRMFile, Res.MNU_Audio), false);
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() =>
                                    {
                                        KiesPopupFrame.Show(Application.Current.MainWindow, PLdlg, Res.MSG_DRMErrorDialogHeader);
                                    }));
                            }
                        }

                        ShowLoadingAnimation = false;
                    }
                    else
                    {
                        ShowLoadingAnimation = false;

                        // In the non-DRM error case, metadata is reloaded only for an MTP photo
                        // view that needs photo metadata.
                        if (IsMTPPhoto)
                        {
                            if (NeedMTPPhotoMetadata)
                            {
                                Application.Current.Dispatcher.BeginInvoke(new NoParamTimerDelegete(GetMetaData), null);
                            }
                        }
                    }
                }

                if (!string.IsNullOrEmpty(BatActionID))
                    EndBATTest(info.Error);

                UIUpdate = true;

                // The selection counts as all selected when it holds as many rows as the view
                // shows. With 20 rows in the view and 20 selected, IsAllSelected becomes true.
                if (this.ItemsTable != null && this.ItemsTable.Columns != null && SelectedItems != null)
                {
                    // All rows are selected when the selection holds every row of the view.
                    if ((this.ItemsTable.DefaultView.Count) == SelectedItems.Count)
                        IsAllSelected = true;
                    else
                        IsAllSelected = false;
                }
            }
            else if(info.Status == CallStatus.Cancelled)
            {
				// transferring progress cancelled.
				// maybe this message show first and after this message sends more more updateprogress message.
                SetPerformance(PerformanceType.PC2Device, false, true);
				ShowLoadingAnimation = false;
                // After a cancel, metadata is reloaded whenever items were listed and some were
                // added; unlike the completed path, this is not limited to Music.
                if (IsListed && IsItemsAdded)
                { 
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new NoParamTimerDelegete(GetMetaData), null);
                }

                // check the view's properties update.
                UIUpdate = true;
            }

            return true;
        }

        #region
        /// <summary>
        /// Sends the BAT result for the plugin's current action id. No error maps to
        /// BATErrorCode.None, and every other error maps to BATERROR_ALREADY_OPERATING.
        /// </summary>
        private void EndBATTest(CallError error)
        {
            ActionResponse reponse = new ActionResponse();
            reponse.ActionID = this.Plugin.BatActionID;

            if (error == CallError.None)
            {
                reponse.Parameter.ErrorCode = BATErrorCode.None;
            }
            else
            {
                reponse.Parameter.ErrorCode = BATErrorCode.BATERROR_ALREADY_OPERATING;
            }
            this.Plugin.PluginHost.SendBATResult(reponse);
        }
        #endregion BATest

        /// <summary>
        /// Builds a UTF-8 XML library document with one MediaItem per file and passes its bytes to
        /// EBookDataService.Refresh. Each item holds the fixed Path "internal:/Ebook/import" and
        /// the file's name alone. For "C:\Docs\a.epub", Filename is "a.epub". If building an item
        /// throws, that file is skipped. An empty list still sends a root element with no items.
        /// </summary>
        public void DeviceItent(List<string> filePaths)
        {
            string sFileName = string.Empty;
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));

            XmlNode mediaLibrary = doc.CreateElement("MedialLibrary");


            List<XmlNode> itemList = new List<XmlNode>();
            foreach (string filePath in filePaths)
            {
                try
                {
                    sFileName = Path.GetFileName(filePath);

                    XmlNode itemNode = doc.CreateElement("MediaItem");

                    XmlAttribute idAttr = doc.CreateAttribute("ID");
                    idAttr.Value = "4000";

                    XmlAttribute typeAttr = doc.CreateAttribute("Type");
                    typeAttr.Value = "Ebook";

                    XmlNode pathNode = doc.CreateElement("Path");
                    pathNode.InnerText = "internal:/Ebook/import";

                    XmlNode fileNameNode = doc.CreateElement("Filename");
                    fileNameNode.InnerText = sFileName;

                    itemNode.AppendChild(pathNode);
                    itemNode.AppendChild(fileNameNode);

                    itemList.Add(itemNode);
                }
                catch (Exception)
                {
                }
            }

            // The items are collected first and appended to the root after the loop, so a failed
            // file leaves no half-built node.
            foreach (XmlNode item in itemList)
            {
                mediaLibrary.AppendChild(item);
            }            

            doc.AppendChild(mediaLibrary);

            UTF8Encoding encodingUTF = new UTF8Encoding();
            // OuterXml includes the declaration appended first, so the bytes begin with the xml
            // version and utf-8 encoding declaration.
            var result = encodingUTF.GetBytes(doc.OuterXml);

            THNRLogger.Log(string.Format("[Ebook] {0}", doc.OuterXml));
            this.EBookDataService.Refresh(result);
        }

        /// <summary>
        /// Callback for copying device files to the PC. Each UPDATED report counts a success or a
        /// filtered failure, and a successful image is recorded in the device database unless the
        /// host runs in demo mode. LOAD_COMPLETED stops the animation, queues a metadata reload and
        /// calls TransferEnd_PC. Cancelled records a failure.
        /// </summary>
        bool Callback_TransferToPC(CallbackInfo info)
        {
            if (this.Plugin.IsDispose)
                return false;

            if(info.Status == CallStatus.LOAD_COMPLETED)
            {
                ShowLoadingAnimation = false;
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new NoParamTimerDelegete(GetMetaData), null);
                TransferEnd_PC();
            }
            else if(info.Status == CallStatus.UPDATED)
            {
                if (info.Error == CallError.None)
                {
                    _SuccessCnt_PC++;
                    if (!this.Plugin.PluginHost.EnvironVar.IsDemoMode)
                    {
                        EMediaType eType = this.Plugin.DeviceHelper.RetrieveFileMediaType(info.FileInfo.Path);
                        if ((eType & EMediaType.Image) == EMediaType.Image)
                        {
                            SaveDeviceDBForTransferPC(info); //Register DB
                        }
                    }
                }
                else if (info.Error == CallError.FILTERED)
                {
                    _FailCnt_PC++;
                    // do nothing.
                }
            }
            else if (info.Status == CallStatus.Cancelled)
            {
                SetPerformance(PerformanceType.Device2PC, false, true);
                ShowLoadingAnimation = false;
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new NoParamTimerDelegete(GetMetaData), null);
            }

            return true;
        }

        public Visibility OpenProperties
        {
            get
            {
                return _openProperties;
            }
            set
            {
                _openProperties = value;
                OnPropertyChanged("OpenProperties");
            }
        }

        #region SelectFileNotPCSave
        /// <summary>
        /// The command is enabled only while the list view has at least one item.
        /// </summary>
        public bool SelectFileNotPCSaveCommand_CanExec(object sender)
        {
            if (_mdListView != null && _mdListView.Items != null && _mdListView.Items.Count > 0)
            {
                return true;
            }

            return false;
        }
        public ICommand SelectFileNotPCSaveCommand
        {
            get
            {
                // The command is created on first access and the same instance is returned
                // afterwards.
                if (null == this._SelectFileNotPCSaveCommand)
                {
                    this._SelectFileNotPCSaveCommand = new RelayCommand(this.SelectFileNotPCSaveCommand_Exec, this.SelectFileNotPCSaveCommand_CanExec);
                }
                return this._SelectFileNotPCSaveCommand;
            }
        }        

        /// <summary>
        /// Treats a row as not saved on the PC when the stored PC file doesn't exist, its stored
        /// size is empty, or the file's length differs from that size. With a stored size of "2048"
        /// and a 1024-byte file, the result is true. When bFixedErr is set, that size mismatch also
        /// clears the row's PC path and size. An existing file with a matching length gives false.
        /// </summary>
        private bool IsNotSavedFile(DataRow dataRow, bool bFixedErr)
        {
            bool result = false;
            string sPCFilePath = dataRow["PCFilePath"].ToString();
            string sPCFileSize = dataRow["PCFileSize"].ToString();

            if (!File.Exists(sPCFilePath))
            {
                result = true;
            }
            else
            {
                FileInfo file = new FileInfo(sPCFilePath);
                if (string.IsNullOrEmpty(sPCFileSize))
                {
                    result = true;
                }
                else if (file.Length != Int64.Parse(sPCFileSize))
                {
                    if (bFixedErr)
                    {
                        dataRow["PCFilePath"] = string.Empty;
                        dataRow["PCFileSize"] = string.Empty;
                    }
                    result = true;
                }
            }

            return result;
        }
        
        /// <summary>
        /// Works only for Photo content. It checks every row in the list view, passing true so rows
        /// with a size mismatch lose their stored PC path. It then selects exactly the unsaved
        /// rows, or shows a notice when there are none. Exceptions are logged and the selection is
        /// left as it was at that point.
        /// </summary>
        public void SelectFileNotPCSaveCommand_Exec(object sender)
        {
            if (MyContentsType != EContentsType.Photo)
                return;
            try
            {                
                if (this.Plugin.IsDispose || this.Plugin.PluginHost == null)
                    return;

                IList feed = new System.Collections.Generic.List<DataRowView>();
                foreach (DataRowView datarowView in _mdListView.Items)
                {
                    if (IsNotSavedFile(datarowView.Row, true))
                    {   
                        feed.Add(datarowView);
                    }
                }

                if (!(feed.Count > 0))
                {                
                    KiesMessageBox.Show(Res.MSG_AllPhotoSavedAtPC, Res.MNU_Notify);
                }
                else
                {
                    // The old selection is cleared first, so the selection ends up holding only
                    // the unsaved rows.
                    _mdListView.UnselectAll();
                    foreach (var item in feed)
                    {
                        _mdListView.SelectedItems.Add(item);
                    }
                }                                    
            }
            catch (Exception ex)
            {
                THNRLogger.Log(string.Format("[jdoe] {0}", ex.Message.ToString()));
            }
        }
        #endregion

        #region
        /// <summary>
        /// Returns true when the PC copy of a device file is missing or doesn't match. It also
        /// returns true when the info or connection is missing, or when no row can be found. The
        /// row is looked up by path and memory type, which relies on ItemsTable's primary key being
        /// those two columns; the database is searched only when the table has no such row. Stored
        /// values are not cleared here.
        /// </summary>
        public virtual bool CheckNotSavePCFile(FileInfo_ fileInfo)
        {
            if (fileInfo != null && fileInfo.ConInfo != null)
            {
                DataRow dataRow = null;

                string memoryType = GetMemoryTypeByConn(fileInfo.ConInfo);
                // Find is skipped on an empty table, and the database lookup is used instead.
                if (ItemsTable.Rows.Count > 0)
                {
                    dataRow = ItemsTable.Rows.Find(new object[] { fileInfo.Path, memoryType });
                }

                if (dataRow == null)
                {
                    dataRow = GetDataRowFromDB(fileInfo.Path, memoryType);
                }

                if (dataRow != null)
                {
                    return IsNotSavedFile(dataRow, false);
                }
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Refresh DB for transferred files. 
        /// When device to PC in Moderm only.
        /// </summary>
        /// <param name="localDataRow">file info.</param>
        protected void SaveDeviceDBForPreListing(DataRow localDataRow)
        {
            if (localDataRow == null || this.Plugin == null || this.Plugin.PluginHost == null || this.Plugin.PluginHost.DeviceMediaFileManager == null)
                return;

            try
            {
                DataRow deviceDataRow = null;
                string memType = localDataRow["Position"].ToString();
                // The prefixed device path is used both to look up the database and as the path
                // stored in the new record, so later lookups of the same file find it.
                string tempDevicePath = GetPrefixDeviceFilePath(localDataRow["FilePath"].ToString(), memType);
                deviceDataRow = GetDataRowFromDB(tempDevicePath, memType);

                // An empty or non-numeric size makes Parse throw. The catch below only logs it,
                // and no record is added.
                ulong devFileSize = ulong.Parse(localDataRow["FileSize"].ToString());
                ulong pcFileSize = ulong.Parse(localDataRow["PCFileSize"].ToString());

                // A record is added only when the database has no entry for this device path, both
                // sizes are above zero and a PC path is stored.
                if (deviceDataRow == null && devFileSize > 0 && pcFileSize > 0 && !String.IsNullOrEmpty(
                                    localDataRow["PCFilePath"].ToString()))
                {
                    DeviceMediaFileInfo info = new Kies.Interface.Util.DeviceMediaFileInfo();
                    info.DeviceFilePath = tempDevicePath;
                    info.DeviceMemType = memType;
                    info.DeviceSpecificID = DeviceID;
                    info.fileSize = devFileSize;
                    info.PCFilePath = localDataRow["PCFilePath"].ToString();
                    info.PCFileSize = pcFileSize;
                    this.Plugin.PluginHost.DeviceMediaFileManager.AddDeviceMediaFileItem(info);
                }
            }
            catch (Exception e)
            {
                THNRLogger.OutputDebugString("[jdoe] Save DB for transferred Error : " + e.Message);
            }
        }
    }
}
