/*
 * Copies device files to the PC when they are dragged out, and also handles list refresh, metadata
 * loading and teardown for the device view model. DoDrop checks that external memory is present
 * for the selected rows. It then sorts the rows by their "Position" column into four lists, each
 * tied to a connection info, and hands them to the device helper's TransferToPC with
 * TransferPC_DragDrop as the progress callback. That callback collects the PC paths of finished
 * files in _listDragDropFiles and passes them to FileRegisterCallback when the transfer completes
 * or is cancelled. GetMetaData fills rows from the device media database and hands the rest to a
 * background thread, or to a dispatcher-started SyncJob for e-books. RefreshList clears and
 * reloads the tables, and Dispose stops the metadata thread, unsubscribes device events and drops
 * cached commands.
 */
using System;
using System.Data;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Threading;
using Kies.Interface;
using Kies.Interface.Device;
using Kies.Interface.Multimedia;
using Kies.Interface.Util;
using Kies.UI;
using Kies.UI.Dialogs;
using Kies.MVVM;
using Kies.Common.Util;
using Kies.Locale.Resources;
using System.Linq;


namespace Kies.Plugin.DeviceCommonLib
{
    public abstract partial class DeviceCommBaseVM : ViewModelBase, GongSolutions.Wpf.DragDrop.IDropTarget, GongSolutions.Wpf.DragDrop.IDragSource, Kies.Interface.Util.IDropCallBackObject, Kies.Interface.Util.IDragInfoObject, Kies.Interface.MainUI.IShowLoadingAnimation, Kies.Interface.Multimedia.IViewProperties, Kies.Interface.Multimedia.IViewInWindowsExplorer
    {
        /// <summary>
        /// Overload for list-view rows; it passes the underlying DataRow to the DataRow version.
        /// </summary>
        protected virtual byte[] GetThumbnail(DataRowView row)
        {
            return GetThumbnail(row.Row);
        }

        /// <summary>
        /// Returns a fixed drag image for the manager type, BMP-encoded, not a thumbnail of the
        /// row. A type other than Photo, Video or Music has no image and gets null.
        /// </summary>
        protected virtual byte[] GetThumbnail(DataRow row)
        {
            // A null row yields null; apart from this check the row's contents are never read, so
            // the image depends only on Type.
            if (row != null)
            {
                byte[] btImage = null;
                string uri = string.Empty;
                if (Type == ManagerType.Photo)
                {
                    uri = "pack://application:,,,/Kies.Theme;component/Images/Basic/drag_image_photo.png";
                }
                else if (Type == ManagerType.Video)
                {
                    uri = "pack://application:,,,/Kies.Theme;component/Images/Basic/drag_image_video.png";
                }
                else if (Type == ManagerType.Music)
                {
                    uri = "pack://application:,,,/Kies.Theme;component/Images/Basic/drag_image_music.png";
                }
                else
                {
                    return null;
                }

                // The BitmapImage only carries the pack URI here; BitmapFrame.Create below loads
                // the resource again from bi.UriSource.
                BitmapImage bi = new BitmapImage();
                bi.BeginInit();
                bi.UriSource = new Uri(uri);
                bi.EndInit();

                // The image is re-encoded as BMP into memory, and ToArray copies the whole stream
                // into the returned byte array.
                MemoryStream strmBmp = new MemoryStream();

                BmpBitmapEncoder enc = new BmpBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(bi.UriSource));
                enc.Save(strmBmp);
                strmBmp.Flush();

                btImage = strmBmp.ToArray();
                return btImage;
            }
            return null;
        }

        #region ---------- [ interface ] ----------

        public DragFromType DragFrom
        {
            get
            {
                // Drags from this view always report the PC as their origin.
                return DragFromType.PC;
            }
        }

        /// <summary>
        /// Set by the drag-drop consumer; TransferPC_DragDrop calls it with the PC paths of files
        /// that finished copying.
        /// </summary>
        public Action<IEnumerable<string>> FileRegisterCallback
        {
            get => _filesAction;
            set => _filesAction = value;
        }
        /// <summary>
        /// Only stores and returns _syncObject.
        /// </summary>
        public object CallbackParam
        {
            get => _syncObject;
            set => _syncObject = value;
        }
        /// <summary>
        /// draganddoprop에서만 사용한다
        /// </summary>
        public bool DoDrop()
        {
            try
            {
                // After plugin disposal the drop is refused and nothing is transferred.
                if (Plugin.IsDispose) return false;

                // A fresh list per drop, so the callback reports only files copied by this
                // transfer.
                _listDragDropFiles = new List<string>();

                // One bucket per memory position: "in", "in_2", "in_3", and a fourth for every
                // other position, which is sent from external memory.
                List<string> listTransferFiles1 = new List<string>();
                List<string> listTransferFiles2 = new List<string>();
                List<string> listTransferFiles3 = new List<string>();
                List<string> listTransferFiles4 = new List<string>();
                DataRowView row = null;
                // Running sum of the FileSize column of every queued row; it is passed to
                // TransferToPC as the total size.
                ulong transferFilesTotalSize = 0;
                IList dragItemsSource = new List<DataRowView>();
                bool isErrorExternalMemory = false;
                IDeviceConnectionInfo conInfo;
                long totalMemory;
                long availableMemory;
                // First pass: copies the selection into dragItemsSource and checks only rows on
                // "out_add1". The first row whose memory fails the check stops the loop.
                foreach (DataRowView r in SelectedItems)
                {
                    dragItemsSource.Add(r);
                    if (r.Row["Position"].ToString().Equals("out_add1"))
                    {
                        conInfo = null;
                        // Ringtone views use their own connection info; other views resolve it by
                        // position, which for "out_add1" gives DevInfo_External.
                        if (MyContentsType == EContentsType.Ringtone)
                            conInfo = DevInfo_Ringtone;
                        else
                            conInfo = GetConnectionInfo(r.Row["Position"].ToString());
                        
                        // In WLAN or USB_Explorer mode readiness is judged by IsDriveReady. Other
                        // modes query the memory size and treat zero available bytes as a missing
                        // card.
                        if (ConMode == ConnectionMode.WLAN || ConMode == ConnectionMode.USB_Explorer)
                        {
                            if (conInfo == null || !Plugin.DeviceHelper.IsDriveReady(conInfo))
                            {
                                isErrorExternalMemory = true;
                                // Marks the external memory as gone and flags the MusicTable rows
                                // at "out_add1" with LinkError.
                                ExternalMemoryEject();
                                break;
                            }
                        }
                        else
                        {
                            totalMemory = 0;
                            availableMemory = 0;
                            if (conInfo == null)
                            {
                                isErrorExternalMemory = true;
                                ExternalMemoryEject();
                                break;
                            }

                            Plugin.DeviceHelper.GetMemorySize(conInfo, ref totalMemory, ref availableMemory);
                            if (availableMemory == 0)
                            {
                                isErrorExternalMemory = true;
                                ExternalMemoryEject();
                                break;
                            }
                        }
                    }
                }

                if (isErrorExternalMemory)
                {
                    // The list is reloaded only when the error popup returns true; in every case
                    // the drop returns false without transferring anything.
                    if (PopUpErrorMsgBox(CheckedDeviceName))
                    {
                        RefreshList();                       
                    }
                    return false;
                }

                int i;
                // Walks the selection backwards, so within each bucket files are queued in reverse
                // selection order.
                for (i = dragItemsSource.Count - 1; i >= 0; i--)
                {
                    row = (DataRowView)dragItemsSource[i];

                    //DRM Contents는 exoprt에서만 전송가능. 그전에 걸러야함.
                    if (MyContentsType == EContentsType.EBook && ConMode == ConnectionMode.WLAN && row.Row["DRM"].ToString() == "MP_DRM_PROTECTED")
                    {
                        // Skipped DRM e-books land in none of the four lists; the count check
                        // after this loop detects them.
                        continue;
                    }
                    if (row.Row["Position"].ToString() == "in")
                    {
                        // An empty FileSize counts as 0. A non-numeric value makes ulong.Parse
                        // throw, which the outer catch turns into a false result.
                        transferFilesTotalSize += ulong.Parse(row.Row["FileSize"].ToString() == "" ? "0" : row.Row["FileSize"].ToString());
                        if (!string.IsNullOrEmpty(row.Row["PUOID"].ToString()))
                        {
                            // With a PUOID the path becomes "[PUOID]" + PUOID + FilePath. For
                            // example, PUOID "1A" with "/DCIM/a.jpg" gives "[PUOID]1A/DCIM/a.jpg",
                            // the same form GetPUOIDPath builds.
                            string puoidPath = string.Format("[PUOID]{0}{1}", row.Row["PUOID"], row.Row["FilePath"]);
                            listTransferFiles1.Add(puoidPath);
                        }
                        else
                        {
                            listTransferFiles1.Add(row.Row["FilePath"].ToString());
                        }
                    }
                    else if (row.Row["Position"].ToString() == "in_2")
                    {
                        transferFilesTotalSize += ulong.Parse(row.Row["FileSize"].ToString() == "" ? "0" : row.Row["FileSize"].ToString());
                        if (!string.IsNullOrEmpty(row.Row["PUOID"].ToString()))
                        {
                            string puoidPath = string.Format("[PUOID]{0}{1}", row.Row["PUOID"], row.Row["FilePath"]);
                            listTransferFiles2.Add(puoidPath);
                        }
                        else
                        {
                            listTransferFiles2.Add(row.Row["FilePath"].ToString());
                        }
                    }
                    else if (row.Row["Position"].ToString() == "in_3")
                    {
                        transferFilesTotalSize += ulong.Parse(row.Row["FileSize"].ToString() == "" ? "0" : row.Row["FileSize"].ToString());
                        if (!string.IsNullOrEmpty(row.Row["PUOID"].ToString()))
                        {
                            string puoidPath = string.Format("[PUOID]{0}{1}", row.Row["PUOID"], row.Row["FilePath"]);
                            listTransferFiles3.Add(puoidPath);
                        }
                        else
                        {
                            listTransferFiles3.Add(row.Row["FilePath"].ToString());
                        }
                    }
                    else
                    {
                        // Fallback bucket: "out_add1" and any other unrecognised position go here
                        // and are sent with DevInfo_External.
                        transferFilesTotalSize += ulong.Parse(row.Row["FileSize"].ToString() == "" ? "0" : row.Row["FileSize"].ToString());
                        if (!string.IsNullOrEmpty(row.Row["PUOID"].ToString()))
                        {
                            string puoidPath = string.Format("[PUOID]{0}{1}", row.Row["PUOID"], row.Row["FilePath"]);
                            listTransferFiles4.Add(puoidPath);
                        }
                        else
                        {
                            listTransferFiles4.Add(row.Row["FilePath"].ToString());
                        }
                    }


                    #region ---------- [ Power Mode에서 Play Stop ] ----------
                    // For ringtones, a row whose PlayState equals Playing stops playback before
                    // the copy starts; PlayState must parse as an int.
                    if (MyContentsType == EContentsType.Ringtone)
                    {
                        if (int.Parse(row.Row["PlayState"].ToString()) == (int)PlayStates.Playing)
                            PlayStop(false);
                    }
                    #endregion
                }

                // E-books only: fewer queued paths than selected rows means some were skipped as
                // DRM. For example, 5 selected and 3 queued shows the DRM dialog unless the user
                // opted out, and a false dialog result cancels the whole drop.
                if (MyContentsType == EContentsType.EBook && SelectedItems.Count > (listTransferFiles1.Count + listTransferFiles2.Count + listTransferFiles3.Count + listTransferFiles4.Count))
                {
                    if (!Plugin.PluginHost.EnvironVar.DoNotAskLaterDRM)
                    {
                        var dialog = new DRMFileDialog();
                        string multiMessage = string.Format(Res.MSG_DeviceDRMFileTransfer, CheckedDeviceName);
                        dialog.DataContext = new DRMFileDialogVM(Plugin.PluginHost, multiMessage, false);
                        KiesPopupFrame.Show(Application.Current.MainWindow, dialog, Res.MNU_Notice);
                        if (!dialog.DialogResult)
                            return false;
                    }
                }

                // When nothing was queued, for example when every row was a skipped DRM e-book, no
                // transfer starts but true is still returned.
                if (listTransferFiles1.Count > 0 || listTransferFiles2.Count > 0 || listTransferFiles3.Count > 0 || listTransferFiles4.Count > 0)
                {
                    //In Local Player가 아니라면 animation
                    if (ConMode != ConnectionMode.USB_Explorer && ConMode != ConnectionMode.WLAN)
                        ShowLoadingAnimation = true;

                    // Records how many files this drop queued.
                    CurSelectedItems = listTransferFiles1.Count + listTransferFiles2.Count + listTransferFiles3.Count + listTransferFiles4.Count;
                    List<DevFileInfo> devFileList = new List<DevFileInfo>();
                    // Each bucket is paired with the connection info of its memory; devFileList
                    // holds internal, internal 2, internal 3, then external entries.
                    foreach (string devPath in listTransferFiles1)
                    {
                        string _tmp = devPath;
                        DevFileInfo devFileInfo = new DevFileInfo()
                        {
                            conInfo = DevInfo_Internal,
                            devicePath = _tmp
                        };
                        devFileList.Add(devFileInfo);
                    }
                    foreach (string devPath in listTransferFiles2)
                    {
                        string _tmp = devPath;
                        DevFileInfo devFileInfo = new DevFileInfo()
                        {
                            conInfo = DevInfo_Internal_2,
                            devicePath = _tmp
                        };
                        devFileList.Add(devFileInfo);
                    }
                    foreach (string devPath in listTransferFiles3)
                    {
                        string _tmp = devPath;
                        DevFileInfo devFileInfo = new DevFileInfo()
                        {
                            conInfo = DevInfo_Internal_3,
                            devicePath = _tmp
                        };
                        devFileList.Add(devFileInfo);
                    }
                    foreach (string devPath in listTransferFiles4)
                    {
                        string _tmp = devPath;
                        DevFileInfo devFileInfo = new DevFileInfo()
                        {
                            conInfo = DevInfo_External,
                            devicePath = _tmp
                        };
                        devFileList.Add(devFileInfo);
                    }

                    //시작시 connInfo.Status 가 IDLE이 아니면 DB[internal|external] metadata에 해당 단말의
                    //외부에서 추가한 정보가 빠져있을 수 있으므로 아래 이벤트함수를 타기전에 STOP 시켜줌
                    StopMetaDataThread();
                    // Sends the start marker; TransferPC_DragDrop sends the matching finish marker
                    // on AllComplete or Cancelled.
                    SetPerformance(PerformanceType.Device2PC, true, false);
                    // The destination is the default folder for the content type, created by
                    // GetDefaultPCPos if missing. Progress reports arrive at TransferPC_DragDrop.
                    Plugin.DeviceHelper.TransferToPC(devFileList.ToArray(), transferFilesTotalSize, GetDefaultPCPos(), TransferPC_DragDrop, true, true);
                }
                
                return true;
            }
            catch (Exception e)
            {
                // Any exception is only logged, and the drop reports failure.
                THNRLogger.Log(e.Message);
                return false;
            }
        }

        private bool TransferPC_DragDrop(CallbackInfo info)
        {
            try
            {
                // After disposal every report returns false without touching state.
                if (Plugin.IsDispose) return false;

                if (info.Status == CallStatus.FileComplete)
                {
                    // Only files that completed without error are collected; photos are also
                    // written back to the device DB through SaveDeviceDBForTransferPC.
                    if (info.Error == CallError.None)
                    {                        
                        _listDragDropFiles.Add(info.FileInfo.Path);

                        if (MyContentsType == EContentsType.Photo)
                        {
                            SaveDeviceDBForTransferPC(info);
                        }
                    }
                }
                else if (info.Status == CallStatus.AllComplete)
                {
                    // The finish marker's failed flag follows the overall error. After that the
                    // animation stops, metadata is reloaded, and the collected paths are
                    // registered.
                    if (info.Error == CallError.None)
                    {
                        SetPerformance(PerformanceType.Device2PC, false, false);
                    }
                    else
                    {
                        SetPerformance(PerformanceType.Device2PC, false, true);
                    }
                    ShowLoadingAnimation = false;
               
                    GetMetaData();

                    // Called only when at least one file arrived; the callback is invoked without
                    // a null check, so it has to be set before a transfer finishes.
                    if (_listDragDropFiles != null && _listDragDropFiles.Count > 0)
                        FileRegisterCallback(_listDragDropFiles);
                }
                else if (info.Status == CallStatus.Cancelled)
                {
                    // A cancel is reported as a failed finish. Files copied before the cancel are
                    // still registered, but metadata is not reloaded on this path.
                    SetPerformance(PerformanceType.Device2PC, false, true);

                    ShowLoadingAnimation = false;
                  
                    if (_listDragDropFiles != null && _listDragDropFiles.Count > 0)
                        FileRegisterCallback(_listDragDropFiles);
                }

                // Statuses other than the three handled ones are accepted and ignored.
                return true;
            }
            catch (Exception e)
            {
                THNRLogger.Log(e.Message);
                return false;
            }
        }
        #endregion

        public void ExternalMemoryEject()
        {
            try
            {
                if (Plugin.IsDispose)
                    return;
                // The memory selector is hidden only when there is no second internal memory
                // either.
                IsExistExternalMemory = false;
                if (DevInfo_Internal_2 == null)
                {
                    IsShowMemorySelectTool = false;                   
                }

                // Rows on the external card are flagged with LinkError rather than removed from
                // the table.
                DataRow[] deleteRows = MusicTable.Select("Position='out_add1'");
                if (deleteRows != null)
                {
                    foreach (DataRow row in deleteRows)
                        row["LinkError"] = true;
                }
            }
            catch (Exception e)
            {
                THNRLogger.Log(e.Message);
            }
        }

        public IDeviceConnectionInfo GetConnectionInfo(string MemPosion)
        {
            // Any position other than the three internal ones, including "out_add1", unknown
            // values and null, maps to external memory.
            if (MemPosion == "in")
            {
                return DevInfo_Internal;
            }
            else if (MemPosion == "in_2")
            {
                return DevInfo_Internal_2;
            }
            else if (MemPosion == "in_3")
            {
                return DevInfo_Internal_3;
            }
            else
            {
                return DevInfo_External;
            }
        }

      
        private string GetDefaultPCPos()
        {
            if (Plugin.IsDispose) return string.Empty;

            string defaultPCPos = string.Empty;

            // Content types without a case leave the path as an empty string.
            switch (MyContentsType)
            {
                case EContentsType.Music:
                    defaultPCPos = Plugin.PluginHost.EnvironVar.DefaultAudioFolder;
                    break;

                case EContentsType.Photo:
                    defaultPCPos = Plugin.PluginHost.EnvironVar.DefaultPhotoFolder;
                    break;

                case EContentsType.Video:
                    defaultPCPos = Plugin.PluginHost.EnvironVar.DefaultVideoFolder;
                    break;

                case EContentsType.EBook:
                    defaultPCPos = Plugin.PluginHost.EnvironVar.DefaultEbookFolder;
                    break;

                case EContentsType.Ringtone:
                    defaultPCPos = Plugin.PluginHost.EnvironVar.DefaultRingtoneFolder;
                    break;
            }

            // A failed create is only logged and the path is still returned. An empty path fails
            // Directory.Exists and makes CreateDirectory throw an ArgumentException, which lands
            // here.
            try
            {
                //폴더가 없을때 생성해 준다.
                if (!Directory.Exists(defaultPCPos))
                {
                    Directory.CreateDirectory(defaultPCPos);
                }
            }
            catch (Exception e)
            {
                THNRLogger.OutputDebugString("[jdoe] GetDefaultPCPos error : " + e.Message);
            }

            return defaultPCPos;
        }

        #region __________________________________ I ShowLoadingAnimation __________________________________
        public bool ShowLoadingAnimation
        {
            get
            {
                return _showLoadingAnimation;
            }
            set
            {
                // Raises PropertyChanged on every set, even when the value is unchanged.
                _showLoadingAnimation = value;
                OnPropertyChanged("ShowLoadingAnimation");
            }
        }
        #endregion

        #region __________________________________ I View Properties, I View In WindowsExplorer ________________
        public ICommand GetViewPropertiesCommand
        {
            get
            {
                return ViewPropertiesCommand;
            }
        }

        public ICommand GetViewInWindowsExplorerCommand
        {
            get
            {
                return ViewInWindowsExplorerCommand;
            }
        }
        #endregion

        #region __________________________________ I DragInfoObject ________________
        public EContentsType DragContentsType
        {
            get
            {
                // The dragged content type is always this view's own content type.
                return MyContentsType;
            }
        }
        #endregion

        #region ______________________ Handling Errors ________________
        // excute1 = transfer error from phone
        public bool PopUpErrorMsgBox(string deviceName)
        {
            // The popup binds to this view model, so the formatted message is stored in DeviceName
            // before showing it; the DialogResult read after Show is returned.
            ErrorPopup dialog = new ErrorPopup();
            dialog.DataContext = this;
            DeviceName = string.Format(Res.MSG_SelectedItemsNotFound, deviceName);
            KiesPopupFrame.Show(Application.Current.MainWindow, dialog, Res.MNU_Notify);

            return dialog.DialogResult;
        }

        /// <summary>
        /// Holds the popup's formatted message text rather than the bare device name.
        /// </summary>
        public string DeviceName
        {
            get
            {
                return _DeviceName;
            }
            set
            {
                _DeviceName = value;
                OnPropertyChanged("DeviceName");
            }
        }
        #endregion

        #region __________________________________ DeviceName 짤라주기 ________________

        public string CheckedDeviceName
        {
            get
            {
                try
                {
                    if (Plugin.IsDispose) return string.Empty;

                    // Names longer than 20 bytes in the system default encoding are cut. For
                    // example, a 25-character ASCII name becomes its first 17 characters plus
                    // "...".
                    int nByteCnt = System.Text.Encoding.Default.GetByteCount(Plugin.DeviceHelper.Device.DisplayName);
                    string strNewDeviceName = string.Empty;
                    byte[] totstr = System.Text.Encoding.Default.GetBytes(Plugin.DeviceHelper.Device.DisplayName);

                    if (nByteCnt > 20)
                    {
                        for (int i = 0; i < 17; i++)
                        {
                            // A byte of 128 or more is taken as the lead of a two-byte character
                            // and decoded together with the next byte. A pair starting at byte 16
                            // therefore reads byte 17 too.
                            if (totstr[i] < 128)
                                strNewDeviceName += (char)totstr[i];
                            else
                            {
                                byte[] Bytes2 = { totstr[i], totstr[i + 1] };
                                strNewDeviceName += System.Text.Encoding.Default.GetString(Bytes2);
                                i++;
                            }

                            if (i == 80 || i == 81)
                                break;
                        }
                        strNewDeviceName += "...";
                        return strNewDeviceName;
                    }
                    else
                    {
                        return Plugin.DeviceHelper.Device.DisplayName;
                    }
                }
                catch (Exception e)
                {
                    // On any error the property yields an empty string instead of throwing.
                    THNRLogger.Log(e.Message);
                    return string.Empty;
                }
            }
        }
        #endregion

        #region __________________________________ Meta Data 세팅하는 부분 ________________
        public virtual void GetMetaData()
        {
            try
            {
                if (Plugin.IsDispose) return;

                THNRLogger.OutputDebugString("[jdoe] GetMetaData(+)");

                // In USB_Auto mode over MTP or OpenMTP, device information is refreshed before
                // metadata is read.
                if (ConMode == ConnectionMode.USB_Auto)
                {
                    if (DevInfo_Internal.Parent.DeviceConnectionMode == Kies.Interface.Device.DeviceConnectMode.Connected_OpenMTP ||
                        DevInfo_Internal.Parent.DeviceConnectionMode == Kies.Interface.Device.DeviceConnectMode.Connected_MTP)
                    {
                        GetDeviceInformation();
                    }
                }
                if (IsMTPPhoto)
                {
                    // While the plugin is not loaded or the user stopped loading, nothing is read.
                    // If the table is empty, the MTP photo load is marked as pending, the stop
                    // flag is cleared and the indicators are hidden.
                    if (!PluginLoaded || UserStoppedMetadataLoading)
                    {
                        if (ItemsTable.Rows.Count <= 0)
                        {
                            NeedMTPPhotoMetadata = true;
                            UserStoppedMetadataLoading = false;

                            ShowLoadingAnimation = false;
                            ShowThumbnailStatusBar = false;
                        }
                        return;
                    }
                    // When a metadata load is already running and Plugin.IsGetMetaData is false,
                    // the code waits 100 ms and checks again, skipping this call if the load is
                    // still running.
                    if (DevInfo_Current.Parent.CheckWorking(DeviceOperation.MetadataLoading))
                    {
                        if (!Plugin.IsGetMetaData)
                        {
                            Thread.Sleep(100);   // 아래있는 코드 밑으로 바꾸면 Stop시 다시 INQUIRE에서 멈추는현상이 생긴다 
                            if (DevInfo_Current.Parent.CheckWorking(DeviceOperation.MetadataLoading))
                            {
                                THNRLogger.OutputDebugString("[jdoe]<DeviceComm> There is an working so do not GetMetadata()");
                                return;
                            }
                        }
                    }
                }

                // Rows that still need metadata are gathered here for the background thread.
                IList prepareThumbClearedRows = new List<DataRow>();
                bool isAbleUpdateUI = false;
                // Database metadata for this device; photo and video rows are filled from it
                // first.
                DataTable dtDBInfo = Plugin.PluginHost.DeviceMediaFileManager.GetSpecificIDTable(DeviceID);
                foreach (DataRow row in ItemsTable.Rows)
                {
                    // Deleted and detached rows are skipped, because reading their columns would
                    // throw.
                    if (row.RowState == DataRowState.Deleted || row.RowState == DataRowState.Detached)
                        continue;
                    DataRow drItems = row;
                    // Only rows whose IsListing is false are processed.
                    if (!(bool)drItems["IsListing"])
                    {
                        if (MyContentsType == EContentsType.Photo || MyContentsType == EContentsType.Video)
                        {
                            try
                            {
                                if (dtDBInfo != null && dtDBInfo.Rows.Count > 0)
                                {
                                    // A database hit fills the row in place, marks the UI for
                                    // update, and keeps the row off the thread list.
                                    if (GetMetaDataFromDB(dtDBInfo, ref drItems))
                                    {
                                        isAbleUpdateUI = true;
                                        continue;
                                    }
                                }

                                // On a database miss the row is queued only when the thumbnail DB
                                // is in use. For example, 10 photo rows with 7 hits queue 3 rows,
                                // or none when IsUseThumbnailDB is false.
                                if (IsUseThumbnailDB)
                                {
                                    prepareThumbClearedRows.Add(drItems);
                                }

                            }
                            catch (Exception)
                            {
                                // If the database lookup throws, the row is queued anyway.
                                prepareThumbClearedRows.Add(drItems);
                            }
                        }
                        else
                        {
                            // Content types other than photo and video skip the database and are
                            // always queued.
                            prepareThumbClearedRows.Add(drItems);
                        }
                    }
                }
                if (prepareThumbClearedRows.Count > 0)
                {
                    //Ebook
                    //eBook은 별도로 thumnail scaling하므로 background로 넘어가지 않고 
                    //break를 걸었음에도 불구하고 메타 데이터 정보가 갱신되지 않는다
                    if (MyContentsType == EContentsType.EBook && EBookJob == null)
                    {
                        // The e-book job is created on the UI thread at Send priority. The early
                        // return leaves IsItemsAdded and _isShowPlayListTable unchanged, and an
                        // existing EBookJob falls through to the thread path.
                        Dispatcher d = Application.Current.Dispatcher;
                        d.BeginInvoke(DispatcherPriority.Send, new Action(() =>
                        {
                            EBookJob = new SyncJob();
                            ((IDeviceJob)EBookJob).BeginFunc = GetEbookMetadata;
                            EBookJob.provider = null;
                            EBookJob.Parameter = EBookDataService;
                            ((IDeviceJob)EBookJob).DeviceName = Plugin.DeviceHost.DeviceHelper.DeviceName;
                            ((IDeviceJob)EBookJob).Begin();
                        })															//define a delegate  
                        ); //define its priority

                        return;
                    }

                    // Counters are reset and the previous thread is stopped before its replacement
                    // starts. The new thread is a background thread, so it does not keep the
                    // process alive.
                    _ListFileCnt = _GetMetaDataFile = 0;
                    StopMetaDataThread();
                    _getMetaDataThread = new Thread(new ParameterizedThreadStart(GetMetaDataThreadFunc));
                    _getMetaDataThread.IsBackground = true;
                    _getMetaDataThread.Start(prepareThumbClearedRows);
                }
                else
                {
                    // With nothing queued, the UI is refreshed only if the database supplied data;
                    // music views skip SetContentsInfo.
                    if (isAbleUpdateUI)
                    {
                        UIUpdate = true;
                        if (MyContentsType != EContentsType.Music)
                        {
                            SetContentsInfo();
                        }
                    }
                    ShowLoadingAnimation = false;
                    ShowThumbnailStatusBar = false;
                }
                // Reached after the thread starts or after the nothing-queued branch, but not
                // after the e-book early return.
                IsItemsAdded = false;
                _isShowPlayListTable = true;

                THNRLogger.OutputDebugString("[jdoe] GetMetaData(-)");
            }
            catch (Exception eGetMetadata)
            {
                THNRLogger.Log(eGetMetadata.Message);
            }
        }

        public void PopupReadyToPlayInfo()
        {
            // _Info keeps the dialog so EndPopupReadyToPlayInfo can close it later.
            ProgressbarforReadyToPlay = 0;
            _Info = new ReadytoPlayInfo();
            _Info.DataContext = this;
            KiesPopupFrame.Show(Application.Current.MainWindow, _Info, Res.MNU_Notice, false);
        }
        public void EndPopupReadyToPlayInfo()
        {
            ProgressbarforReadyToPlay = 0;
            if (_Info != null)
            {
                // The Closed handler is attached just before Close, so ReadytoPlayInfoClosedEvent
                // fires for this close. Clearing _Info turns a second call into a no-op apart from
                // the resets.
                _Info.Closed += _Info_Closed;
                _Info.Close();
                _Info = null;
            }
            // The transfer-to-PC flag is reset even when no popup was open.
            _transfertToPC = false;
        }
        public event Action ReadytoPlayInfoClosedEvent;

        void _Info_Closed()
        {
            if (ReadytoPlayInfoClosedEvent != null)
            {
                ReadytoPlayInfoClosedEvent();
            }
        }

        #region __________________________________ 취소버튼 Event ________________
        public ICommand ReadToPlayInfoCancel
        {
            get
            {
                // Created on first access and cached until Dispose sets it to null.
                if (_ReadToPlayInfoCancel == null)
                    _ReadToPlayInfoCancel
                        = new RelayCommand(excute => ReadToPlayInfoCancel_Exec(),
                                           canexecute => true);
                return _ReadToPlayInfoCancel;

            }
        }

        public virtual void ReadToPlayInfoCancel_Exec()
        {
            // In USB_Auto mode the popup is not closed here, only the MTP task is aborted.
            _taskProviderForMTP.Abort();
            if (ConMode != ConnectionMode.USB_Auto)
                EndPopupReadyToPlayInfo();
        }
        #endregion

        #endregion

        #region __________________________________ 새로고침 버튼 ________________
        public ICommand RefreshCommand
        {
            get
            {
                // Created on first access and cached until Dispose sets it to null.
                if (_refreshCommand == null)
                    _refreshCommand
                        = new RelayCommand(excute => RefreshCommand_Exec(),
                                             canexecute => true);
                return _refreshCommand;
            }
        }
        public void RefreshCommand_Exec()
        {
            RefreshList();
        }
        #endregion

        #region __________________________________ 새로고침 Method ________________

        /// <summary>
        /// Hook that RefreshList calls before clearing tables; the base does nothing.
        /// </summary>
        public virtual void ReflashData()
        {
        }

        /// <summary>
        /// The base reports no item as played and leaves state unchanged.
        /// </summary>
        public virtual bool IsItemPlayed(string filePath, string memPosition, ref Kies.Interface.Multimedia.PlayStates state)
        {
            return false;
        }
        public void RefreshList()
        {
            try
            {
                // Order matters: data is cleared and the playlist reset before listing restarts,
                // and DataLoading is queued last.
                if (Plugin.IsDispose) return;

                bRefresh = true;
                ReflashData();
                ClearDataTable();
                if (SelectedPlaylist != null)
                    SelectedPlaylist = null;

                // With root listing, the device plugin and playlists are reloaded; otherwise the
                // listing flags are reset so the list is rebuilt.
                if (Plugin.DeviceHost.IsListingFromRoot)
                {
                    Plugin.DeviceHost.DevicePluginReload();
                    ListPlayList();
                }
                else
                {
                    IsListed = false;
                    InitListFlag();
                }
                SetMemoryMenu(true);

                Dispatcher d = Application.Current.Dispatcher;
                // Queued at Normal priority, so DataLoading runs after the current dispatcher work
                // instead of inside this call.
                d.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    DataLoading(true);
                })															//define a delegate  
                ); //define its priority
            }
            catch (Exception e)
            {
                THNRLogger.Log(e.Message);
            }
        }
        private void ClearDataTable()
        {
            try
            {
                if (Plugin.IsDispose) return;

                // With root listing, the four shared tables ItemTable[0] to ItemTable[3] are
                // cleared; otherwise only this view's ItemsTable is cleared.
                if (Plugin.DeviceHost.IsListingFromRoot)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        Plugin.DeviceHost.ItemTable[i].Clear();
                    }
                }
                else
                {
                    ItemsTable.Clear();
                }
            }
            catch (Exception e)
            {
                THNRLogger.Log(e.Message);
            }
        }
        #endregion

        #region __________________________________ Dispose ________________

        protected override void Dispose(bool isDisposing)
        {
            try
            {
                // A failure deleting the local thumbnail folder is only logged, and the cleanup in
                // finally still runs.
                if (Directory.Exists(LocalThumbnailFolder))
                {
                    Directory.Delete(LocalThumbnailFolder, true);
                }
            }
            catch (Exception e)
            {
                THNRLogger.Log(e.Message);
            }
            finally
            {
                // Stops the metadata thread and unsubscribes from device and device-center events,
                // so no handler runs after disposal.
                StopMetaDataThread();

                if (Plugin.DeviceHelper != null)
                {
                    Plugin.DeviceHelper.FileEvent -= DeviceHelper_FileEvent;
                    Plugin.DeviceHelper.Device.AddableConnectionEvent -= AddableConnection_Event;
                }

                Plugin.PluginHost.DeviceCenter.OnDirectCreated -= DeviceCenter_OnDirectCreated;
                Plugin.PluginHost.DeviceCenter.OnDirectDeleted -= DeviceCenter_OnDirectDeleted;
                Plugin.PluginHost.DeviceCenter.OnDirectUpdated -= DeviceCenter_OnDirectUpdated;

                //Ebook
                if (_waitMTPTransfer != null)
                {
                    _waitMTPTransfer = null;
                }
                // Cached commands are dropped, so each lazy getter would build a new one if asked
                // again.
                _addFilesCommand = null;
                _addFolderCommand = null;
                _delFilesCommand = null;
                _saveFilesCommand = null;
                _noticeCommand = null;
                _ViewInWindowsExplorerCommand = null;
                _selecteAllCommand = null;
                _deSelectAllCommand = null;
                _copyCommand = null;
                _pasteCommand = null;
                _viewPropertiesCommand = null;
                _reLoadClickCommand = null;
                _MemorySelectCommand_File = null;
                _PreviewMouseLeftButtonDownCommand = null;
                _itemSelectionChangedCommand = null;
                _addPlaylistCommand = null;
                _addPhotoAlbumCommand = null;
                _addVideoPlayListCommand = null;
                _deletePlaylistCommand = null;
                _renamePlaylistCommand = null;
                _saveToPCPlayListCommand = null;
                _PlaylistMenuEnable = null;
                _addToPlaylistCommand = null;
                _ReadToPlayInfoCancel = null;
                _refreshCommand = null;

                base.Dispose(isDisposing);
            }

            // Runs only when nothing escapes the finally block. GetInvocationList returns an array
            // copy, so removing handlers while looping over it is allowed.
            if (ReadytoPlayInfoClosedEvent != null)
            {
                foreach (Action act in ReadytoPlayInfoClosedEvent.GetInvocationList())
                    ReadytoPlayInfoClosedEvent -= act;
            }
        }
        #endregion

        #region __________________________________ SetPerformance ________________
        /// <summary>
        /// execute : transfer, delete
        /// </summary>
        protected void SetPerformance(PerformanceType type, bool start, bool failed = false)
        {
            try
            {
                // Unknown types send nothing.
                if (type == PerformanceType.Unknown)
                {
                    return;
                }

                string keyName = string.Empty;

                if (type != PerformanceType.Delete)
                {
                    // Builds the enum name. For example, Photo with start and Device2PC gives
                    // "Photo_Transfer_Start_Device2PC", and a finished Photo delete gives
                    // "Photo_Delete_Finish".
                    keyName = string.Format("{0}_Transfer_{1}_{2}", MyContentsType.ToString(), start ? "Start" : "Finish", type.ToString());                   
                }
                else 
                {
                    keyName = string.Format("{0}_Delete_{1}", MyContentsType.ToString(), start ? "Start" : "Finish");
                }

                THNRLogger.OutputDebugString("[jdoe] SetPerformance => " + keyName + "  ||  >>> " + (failed ? "Failed" : "Successed"));
                // Parsed case-insensitively. A key with no matching PERFORMANCE_TYPE member
                // throws, and the catch only logs it.
                PerformanceTestClient.PERFORMANCE_TYPE pType = (PerformanceTestClient.PERFORMANCE_TYPE)Enum.Parse(typeof(PerformanceTestClient.PERFORMANCE_TYPE), keyName, true);

                // The value sent is 1 for a failure and 0 for success.
                Byte bValue = 0;
                if (failed)
                {
                    bValue = 1;
                }

                PerformanceTestClient client = new PerformanceTestClient();
                client.SendMessage(pType, bValue);
            }
            catch (Exception e)
            {
                THNRLogger.OutputDebugString("[jdoe] SetPerformance occur error : " + e.Message);
            }
            

        }
        #endregion

        public void DeleteMultiDragList()
        {
            // Drops the current selection and the multi-drag list view reference; the selection
            // list is emptied before being released.
            _selectedItem = null;
            if (_selectedItems != null)
            {
                _selectedItems.Clear();
                _selectedItems = null;
            }
            _mdListView = null;
        }

        private string GetPUOIDPath(DataRow row)
        {
            // A null row gives an empty string; otherwise the path uses the same "[PUOID]" form
            // that DoDrop builds.
            string tmpFilePath = string.Empty;
            if (row != null)
            {
                string puoid = row["PUOID"].ToString();
                string filePath = row["FilePath"].ToString();

                if (!string.IsNullOrEmpty(puoid))
                {
                    tmpFilePath = string.Format("[PUOID]{0}{1}", puoid, filePath);
                }
                else
                {
                    tmpFilePath = filePath;
                }
            }
            return tmpFilePath;
        }
    }
}
