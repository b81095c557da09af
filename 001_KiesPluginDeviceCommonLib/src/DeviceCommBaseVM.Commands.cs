/*
 * Implements the list view model's file commands: saving selected device files to a PC folder,
 * showing a selected file in Explorer, select and deselect all, copy, paste, properties, real-time
 * search and reload, plus three visibility properties. Each command is a RelayCommand created on
 * first read and cached in a field. Its CanExecute first checks Plugin.IsDispose, and its Execute
 * works on the DataRowViews in SelectedItems. A row's Position column ("in", "in_2", "in_3" or
 * anything else, treated as external) picks the DevInfo connection its path belongs to. Copy fills
 * the host's ClipboardManager and Paste reads it back, so the two commands share that state.
 */
namespace Kies.Plugin.DeviceCommonLib
{
    #region using

    using Kies.Interface.Device;
    using Kies.Interface.Framework;
    using Kies.Interface.MainUI;
    using Kies.Interface.Multimedia;
    using Kies.Interface.Multimedia.DRM;
    using Kies.Interface.Util;
    using Kies.Locale.Resources;
    using Kies.MVVM;
    using Kies.UI.Dialogs;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Diagnostics;
    using System.IO;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using GongSolutions.Wpf.DragDrop;

    using Kies.Common.Util;
    #endregion

    public abstract partial class DeviceCommBaseVM : ViewModelBase, IDropTarget, IDragSource, IDropCallBackObject, IDragInfoObject, IShowLoadingAnimation, IViewProperties, IViewInWindowsExplorer
    {
        #region SaveFilesCommand

        /// <summary>
        /// Asks for a target folder and checks external memory once. It then sorts the kept rows
        /// into four per-store path lists, adding up their sizes and counting WMDRM files. Finally
        /// it either shows a DRM notice or hands one DevFileInfo array to
        /// DeviceHelper.TransferToPC. The sender argument is not read.
        /// </summary>
        public void SaveFilesCommand_Exec(object sender)
        {
            // Once the plugin is disposed the command does nothing: no dialog opens and no device
            // is called.
            if (Plugin.IsDispose) return;

            string mediaFolderPath = "";
            // The host's shared folder dialog is used; its SelectedPath is the start folder on the
            // way in and the transfer target after OK.
            IOpenFolderDialog saveFolderDialog = Plugin.PluginHost.CommonDialog.OpenFolderDlg;
            bool bOK = true;
            // GetSaveDirectory sets bOK to false when no start folder can be found, and the
            // command then ends before any dialog opens.
            GetSaveDirectory(ref mediaFolderPath, ref bOK);
            if (!bOK) return;
            // The dialog opens at the folder chosen by GetSaveDirectory, which is the last saved
            // folder or the default PC location.
            saveFolderDialog.SelectedPath = mediaFolderPath;
            // ShowNewButton lets the user create a new target folder from inside the dialog.
            saveFolderDialog.ShowNewButton = true;
            // A cancelled dialog ends the command before the CRM action, the selection scan or any
            // transfer.
            bOK = saveFolderDialog.ShowDialog();
            if (!bOK) return;

            if (MyContentsType == EContentsType.EBook)
            {
                // EBook saves log a Transfer_PC CRM action as soon as a folder is chosen, before
                // any row is checked, so the action is logged even when no file is sent later.
                Plugin.PluginHost.CRMManager.AddAction(CRM_Category.Ebook, DEbookAction.Transfer_PC, true);
            }

            // The chosen folder is stored only after the dialog returns OK, so cancelling keeps
            // the earlier folder.
            SetSaveDirectory(saveFolderDialog.SelectedPath);

            // The drive root of the target folder is kept, for example "C:\" for "C:\Music".
            _strDriveName_PC = Path.GetPathRoot(saveFolderDialog.SelectedPath);

            // savedataRowView is reused for each row of the second pass over temp.
            DataRowView savedataRowView = null;
            // One path list per store: innerList for "in", internal2List for "in_2", internal3List
            // for "in_3" and addList for every other Position. Each list later becomes DevFileInfo
            // entries tied to that store's connection.
            List<string> innerList = new List<string>();
            List<string> internal2List = new List<string>();
            List<string> internal3List = new List<string>();
            List<string> addList = new List<string>();
            // Running total of the FileSize column over every row placed in the four lists, passed
            // to TransferToPC as the total size.
            ulong totalFileListSize = 0;

            // temp holds only the live rows. Its Count is later compared with the WMDRM count to
            // decide between the notice and the transfer.
            IList temp = new List<DataRowView>();

            // bDeviceErr records an external-memory failure. bFirst makes the external check run
            // only for the first "out_add1" row, however many are selected.
            bool bDeviceErr = false;
            bool bFirst = true;
            // Collects the selection into a separate list, skipping rows already deleted or
            // detached, because the later loop must not touch rows that break the control binding.
            foreach (DataRowView row in SelectedItems)
            {
                if (row.Row.RowState == DataRowState.Deleted ||
                    row.Row.RowState == DataRowState.Detached)
                {
                    continue; //콘트롤 바인딩 시에 문제가 되는 removed된 데이터는 담지 않는다.
                }
                temp.Add(row);

                // Only the first external-memory row checks the external store; a failure stops
                // collecting rows at once, and the transfer is never started.
                if (row.Row["Position"].ToString().Equals("out_add1"))
                {
                    if (bFirst)
                    {
                        bFirst = false;
                        IDeviceConnectionInfo conInfo = null;
                        // Sound views check the ringtone connection for external rows; other
                        // content types look the connection up from the row's Position.
                        if (MyContentsType == EContentsType.Sound)
                            conInfo = DevInfo_Ringtone;
                        else
                            conInfo = GetConnectionInfo(row.Row["Position"].ToString());
                        // KiesAir and USB check drive readiness; other modes treat zero free space
                        // on the external memory as a sign that it is absent.
                        if (ConMode == ConnectionMode.WLAN || ConMode == ConnectionMode.USB)
                        {
                            // A missing connection or a drive that is not ready counts as an
                            // error. ExternalMemoryEject is called and the break leaves temp
                            // partly filled, which has no effect because no transfer follows an
                            // error.
                            if (conInfo == null || !Plugin.DeviceHelper.IsDriveReady(conInfo))
                            {
                                bDeviceErr = true;
                                ExternalMemoryEject();
                                break;
                            }
                        }
                        else
                        {
                            if (conInfo == null) //외장 메모리 여부를 체크하자.
                            {
                                bDeviceErr = true;
                                ExternalMemoryEject();
                                break;
                            }

                            Int64 deviceMemeoryTotalSpace = 0;
                            Int64 deviceMemeoryFreeSpace = 0;
                            // GetMemorySize fills both sizes through ref parameters; only the free
                            // space is tested.
                            Plugin.DeviceHelper.GetMemorySize(conInfo, ref deviceMemeoryTotalSpace, ref deviceMemeoryFreeSpace);
                            if (deviceMemeoryFreeSpace == 0)
                            {
                                bDeviceErr = true;
                                ExternalMemoryEject();
                                break;
                            }
                        }
                    }
                }
            }

            // On error a message naming the checked device is shown. RefreshList runs only when
            // PopUpErrorMsgBox returns true, and nothing is transferred in either case.
            if (bDeviceErr == true)
            {
                if (PopUpErrorMsgBox(CheckedDeviceName) == true)
                {
                    RefreshList();
                }
            }
            else
            {
                // drmCnt counts WMDRM rows in Music and Video views. drmName is used first for
                // PUOID-prefixed paths and later for the menu name in the DRM notice.
                int drmCnt = 0;
                string drmName = string.Empty;

                // Walks the kept rows from last to first, so the per-store path lists are filled
                // in reverse selection order.
                for(int i = temp.Count -1 ; i >= 0 ; i--)
                {
                    // Each row is checked again for null, deleted and detached state before any of
                    // its columns are read.
                    savedataRowView = temp[i] as DataRowView;
                    if (savedataRowView == null || savedataRowView.Row.RowState == DataRowState.Deleted ||
                                savedataRowView.Row.RowState == DataRowState.Detached)
                    {
                        continue; //콘트롤 바인딩 시에 문제가 되는 removed된 데이터는 담지 않는다.
                    }

                    if (MyContentsType == EContentsType.Music
                        || MyContentsType == EContentsType.VideoBase)
                    {
                        // Each Music or Video row asks the DRM manager for the type of its device
                        // FilePath. Only WMDRM raises drmCnt, and the row is still added to a list
                        // below.
                        IDRMManager drm = Plugin.PluginHost.DRMManager.GetDRMManager();
                        eDRMType type = drm.GetDRMType(savedataRowView.Row["FilePath"].ToString());
                        if (type == eDRMType.WMDRM)
                        {  // 장치내에 파일이 DRM 걸려있다 체크
                            drmCnt++;
                        }
                    }

                    // On USB, EBook rows whose DRM column is "MP_DRM_PROTECTED" are skipped
                    // completely: they are not counted in the size and not added to any list. The
                    // later comparison with SelectedItems.Count relies on this.
                    if (MyContentsType == EContentsType.EBook)
                    {
                        if (ConMode == ConnectionMode.USB
                             && (savedataRowView.Row["DRM"].ToString() == "MP_DRM_PROTECTED"))
                            continue;
                    }


                    // The Position value picks the target store: "in" maps to DevInfo_Internal,
                    // "in_2" to DevInfo_Internal_2, "in_3" to DevInfo_Internal_3, and any other
                    // value to DevInfo_External.
                    if (savedataRowView.Row["Position"].ToString() == "in")
                    {
                        // An empty FileSize counts as 0; any other non-numeric text makes
                        // UInt64.Parse throw.
                        totalFileListSize += UInt64.Parse(savedataRowView.Row["FileSize"].ToString() == "" ? "0" : savedataRowView.Row["FileSize"].ToString());
                        if (!String.IsNullOrEmpty(savedataRowView.Row["PUOID"].ToString()))
                        {
                            // A row with a PUOID is sent as "[PUOID]" + PUOID + FilePath; for
                            // example, PUOID "12" and "/a.mp3" give "[PUOID]12/a.mp3".
                            drmName = "[PUOID]" + savedataRowView.Row["PUOID"] + savedataRowView.Row["FilePath"];
                            innerList.Add(drmName);
                        }
                        else
                        {
                            // Without a PUOID, the plain device FilePath is sent.
                            innerList.Add(savedataRowView.Row["FilePath"].ToString());
                        }
                    }
                    else if (savedataRowView.Row["Position"].ToString() == "in_2")
                    {
                        // Same size parsing and PUOID prefixing as the "in" branch, but the path
                        // goes to internal2List and later uses DevInfo_Internal_2.
                        totalFileListSize += UInt64.Parse(savedataRowView.Row["FileSize"].ToString() == "" ? "0" : savedataRowView.Row["FileSize"].ToString());
                        if (!String.IsNullOrEmpty(savedataRowView.Row["PUOID"].ToString()))
                        {
                            drmName = "[PUOID]" + savedataRowView.Row["PUOID"] + savedataRowView.Row["FilePath"];
                            internal2List.Add(drmName);
                        }
                        else
                        {
                            internal2List.Add(savedataRowView.Row["FilePath"].ToString());
                        }
                    }
                    else if (savedataRowView.Row["Position"].ToString() == "in_3")
                    {
                        // Same handling again for the third internal store, collected in
                        // internal3List.
                        totalFileListSize += UInt64.Parse(savedataRowView.Row["FileSize"].ToString() == "" ? "0" : savedataRowView.Row["FileSize"].ToString());
                        if (!String.IsNullOrEmpty(savedataRowView.Row["PUOID"].ToString()))
                        {
                            drmName = "[PUOID]" + savedataRowView.Row["PUOID"] + savedataRowView.Row["FilePath"];
                            internal3List.Add(drmName);
                        }
                        else
                        {
                            internal3List.Add(savedataRowView.Row["FilePath"].ToString());
                        }
                    }
                    else
                    {
                        // Every Position not matched above, including "out_add1", lands in addList
                        // and is later sent with DevInfo_External.
                        totalFileListSize += UInt64.Parse(savedataRowView.Row["FileSize"].ToString() == "" ? "0" : savedataRowView.Row["FileSize"].ToString());
                        if (!String.IsNullOrEmpty(savedataRowView.Row["PUOID"].ToString()))
                        {
                            drmName = "[PUOID]" + savedataRowView.Row["PUOID"] + savedataRowView.Row["FilePath"];
                            addList.Add(drmName);
                        }
                        else
                        {
                            addList.Add(savedataRowView.Row["FilePath"].ToString());
                        }
                    }

                    // Only Sound views read PlayState; int.Parse throws when that column is not
                    // numeric text.
                    if (MyContentsType == EContentsType.Sound)
                    {
                        // A PlayState of 0 calls PlayStop(false) for each such Sound row before
                        // the transfer starts.
                        if ( int.Parse( savedataRowView.Row["PlayState"].ToString() ) == (int)PlayStates.Playing )
                            PlayStop( false );
                    }
                    
                }

                // When every kept row is a WMDRM file (and whenever nothing was selected, since
                // both counts are then zero), only the DRM notice is shown and no transfer starts.
                if (temp.Count == drmCnt)
                {
                    // The notice is skipped when the user chose not to be asked again. No transfer
                    // follows whether or not it is shown.
                    if (Plugin.PluginHost.EnvironVar.DoNotAskLaterDRM == false)
                    {
                        // Music views name the Music menu in the message. Every other content
                        // type, which here also covers an empty selection in any view, names
                        // Video.
                        if (MyContentsType == EContentsType.Music)
                            drmName = Res.MNU_Music;
                        else
                            drmName = Res.MNU_Video;

                        DRMFileDialog dlg = new DRMFileDialog();
                        dlg.DataContext = new DRMFileDialogVM(Plugin.PluginHost, string.Format(Res.MSG_TransferDRMFile, drmName), false);
                        // The popup's result is not read, so this branch never goes on to a
                        // transfer.
                        KiesPopupFrame.Show(Application.Current.MainWindow, dlg, Res.MNU_Notify);
                    }

                    drmCnt = 0;
                }
                else
                {
                    if (MyContentsType == EContentsType.EBook)
                    {
                        // Protected EBook rows were skipped above, so a selection larger than the
                        // four lists together means at least one file was held back, and the user
                        // is warned.
                        if (SelectedItems.Count > innerList.Count + internal2List.Count + internal3List.Count + addList.Count)
                        { // 제한된 파일은 위에서 걸러졌고..나머지 제한이 없는데, 선택한 것이 그것보다 크면 x~
                            // Unlike the Music and Video notice, this one is a choice: a
                            // DialogResult of false returns before copying, and any other result
                            // goes on to transfer the unprotected files.
                            if (Plugin.PluginHost.EnvironVar.DoNotAskLaterDRM == false)
                            {
                                DRMFileDialog dlg = new DRMFileDialog();
                                var msg = string.Format(Res.MSG_DeviceDRMFileTransfer, CheckedDeviceName);
                                dlg.DataContext = new DRMFileDialogVM(Plugin.PluginHost, msg, false);
                                KiesPopupFrame.Show(Application.Current.MainWindow, dlg, Res.MNU_Notice);

                                // 팝업 창에서 전체 취소 시에는 복사 작업 x.
                                if (dlg.DialogResult == false)
                                    return;
                            }
                        }
                    }
                    // When all four lists are empty, for example when every selected EBook file
                    // was protected, nothing is sent and no callback runs.
                    if (innerList.Count > 0 || internal2List.Count > 0 || internal3List.Count > 0 || addList.Count > 0)
                    {
                        // The loading animation is shown for every mode except KiesAir and USB.
                        if (ConMode != ConnectionMode.WLAN && ConMode != ConnectionMode.USB)
                            ShowLoadingAnimation = true;

                        // CurSelectedItems holds the number of files actually sent, which can be
                        // smaller than the selection when rows were skipped.
                        CurSelectedItems = innerList.Count + internal2List.Count + internal3List.Count + addList.Count;
                        // fileInfo is built in store order: all internal entries, then "in_2",
                        // then "in_3", then external, each entry tied to its store's connection.
                        // For example, two "in" rows and one "out_add1" row give three entries,
                        // the first two using DevInfo_Internal.
                        List<DevFileInfo> fileInfo = new List<DevFileInfo>();
                        foreach (string path in innerList)
                        {
                            string filePath = path;
                            DevFileInfo devFileInfo = new DevFileInfo();
                            devFileInfo.conInfo = DevInfo_Internal;
                            devFileInfo.devicePath = filePath;
                            fileInfo.Add(devFileInfo);
                        }
                        foreach (string path in internal2List)
                        {
                            string filePath = path;
                            DevFileInfo devFileInfo = new DevFileInfo();
                            devFileInfo.conInfo = DevInfo_Internal_2;
                            devFileInfo.devicePath = filePath;
                            fileInfo.Add(devFileInfo);
                        }
                        foreach (string path in internal3List)
                        {
                            string filePath = path;
                            DevFileInfo devFileInfo = new DevFileInfo();
                            devFileInfo.conInfo = DevInfo_Internal_3;
                            devFileInfo.devicePath = filePath;
                            fileInfo.Add(devFileInfo);
                        }
                        foreach (string path in addList)
                        {
                            string filePath = path;
                            DevFileInfo devFileInfo = new DevFileInfo();
                            devFileInfo.conInfo = DevInfo_External;
                            devFileInfo.devicePath = filePath;
                            fileInfo.Add(devFileInfo);
                        }
                        // Metadata loading is stopped before the transfer begins;
                        // Callback_TransferToPC gets the result.
                        StopMetaDataThread();
                        // Device2PC performance mode is switched on before the transfer call.
                        SetPerformance(PerformanceType.Device2PC, true);
                        // The folder from the dialog is the PC target, and the result is delivered
                        // to Callback_TransferToPC through an ExecCallback delegate.
                        Plugin.DeviceHelper.TransferToPC(fileInfo.ToArray(),
                                                       totalFileListSize,
                                                       saveFolderDialog.SelectedPath,
                                                       new ExecCallback(Callback_TransferToPC), true);
                    }
                }
            }
        }

        /// <summary>
        /// get the default save directory with the current content type
        /// </summary>
        private void GetSaveDirectory(ref string mediaFolderPath, ref bool bOK)
        {
            // Falls back to the default PC location when the stored folder is empty or no longer
            // exists.
            if (string.IsNullOrEmpty(RecentSaveDirecotry) ||
                Directory.Exists(RecentSaveDirecotry) == false)
            {
                mediaFolderPath = GetDefaultPCPos();
            }
            else
            {
                mediaFolderPath = RecentSaveDirecotry;
            }

            // An empty default location also yields an empty path with bOK false.
            if (string.IsNullOrEmpty(mediaFolderPath))
            {
                bOK = false;
                mediaFolderPath = string.Empty;
            }
        }

        /// <summary>
        /// save the new path unless the user press the cancel button.
        /// </summary>
        private void SetSaveDirectory(string FolderPath)
        {
            // RecentSaveDirecotry is the value GetSaveDirectory reads on the next save, as long as
            // that folder still exists.
            RecentSaveDirecotry = FolderPath;
        }

        #endregion

        #region NoticeCommand

        /// <summary>
        /// Created on first read and cached in _noticeCommand, so every binding gets the same
        /// instance.
        /// </summary>
        public ICommand NoticeCommand
        {
            get
            {
                if (_noticeCommand == null)
                    _noticeCommand = new RelayCommand(NoticeCommand_Exec, NoticeCommand_CanExec);
                return _noticeCommand;
            }
        }

        /// <summary>
        /// Enabled by the same shared rule, CanExecuteDisable_Command, that CopyCommand also uses.
        /// </summary>
        public bool NoticeCommand_CanExec(object sender)
        {
            return CanExecuteDisable_Command();
        }

        /// <summary>
        /// Runs no code; the command only exposes an enabled state.
        /// </summary>
        public void NoticeCommand_Exec(object sender)
        {
        }

        #endregion

        #region ViewInWindowsExplorerCommand

        /// <summary>
        /// Created on first read and cached, like the other commands in this class.
        /// </summary>
        public ICommand ViewInWindowsExplorerCommand
        {
            get
            {
                if (_ViewInWindowsExplorerCommand == null)
                {
                    _ViewInWindowsExplorerCommand = new RelayCommand(ViewInWindowsExplorerCommand_Execute,
                                                                     ViewInWindowsExplorerCommand_CanExecute);
                }

                return _ViewInWindowsExplorerCommand;
            }
        }

        public bool ViewInWindowsExplorerCommand_CanExecute(object sender)
        {
            if (Plugin.IsDispose) return false;
            // Explorer can show only one item, so the command needs exactly one selected row.
            if (SelectedItems == null || SelectedItems.Count != 1) return false;
            // SelectedItem supplies the row, while the count test above uses SelectedItems.
            DataRowView row = SelectedItem as DataRowView;
            if (row == null || row.Row.RowState ==DataRowState.Deleted ||
                row.Row.RowState == DataRowState.Detached)
                return false;
                

            // A row whose Position maps to no connection disables the command.
            IDeviceConnectionInfo conInfo = GetConnectionInfo(row.Row["Position"].ToString());

            if (conInfo == null)
                return false;

            // Only WLAN, MTP and USB connections can be shown in Explorer; any other mode returns
            // false.
            switch (conInfo.ConnectionMode)
            {
                case ConnectionMode.WLAN:
                case ConnectionMode.MTP:
                case ConnectionMode.USB:
                    break;
                default:
                    return false;
            }

            // For MB devices, internal-memory rows are blocked when the operator contains "SKT"
            // and IsUsedPhoneinfo() returns true.
            if (DeviceType == DeviceType.MB && row.Row["Position"].ToString().Equals("in"))
            {
                if (DevInfo_Current != null && DevInfo_Current.Parent.Operator.ToUpper().Contains("SKT") &&
                    DevInfo_Current.Parent.IsUsedPhoneinfo())
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Opens Explorer at the selected row's FilePath. MTP device paths are first turned into
        /// shell namespace paths by GetPathForMTP, while other modes use FilePath directly as a PC
        /// path.
        /// </summary>
        public void ViewInWindowsExplorerCommand_Execute(object sender)
        {
            if (Plugin.IsDispose) return;
            if (SelectedItem != null)
            {
                DataRowView DRV = SelectedItem as DataRowView;

                // Rows no longer in the table are ignored.
                if (DRV.Row.RowState == DataRowState.Deleted ||
                    DRV.Row.RowState == DataRowState.Detached)
                    return;
                string filePath = (DRV.Row["FilePath"].ToString());
                if (!string.IsNullOrEmpty(filePath))
                {
                    string args;
                    if (ConMode == ConnectionMode.MTP)
                    {
                        // Any failure while building the MTP path or starting Explorer is
                        // swallowed, so the command then does nothing.
                        try
                        {
                            // On OS major version 6 Explorer opens with the file selected; on
                            // other versions only its folder is opened through OpenBrowser.
                            if (Util.OSMajorVersion == 6)
                            {
                                // The /select switch makes Explorer highlight the item, and the
                                // quotes keep a path with spaces as one argument.
                                args = " /select, \"" + GetPathForMTP(DRV.Row["VolumeInfo"].ToString(), filePath) + "\"";
                                Process.Start("explorer.exe", args);
                            }
                            else
                            {
                                string DirPath = GetPathForMTP(DRV.Row["VolumeInfo"].ToString(), Path.GetDirectoryName(filePath));

                                Plugin.DeviceHelper.OpenBrowser(DirPath);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    else
                    {
                        //PC에서 불러온 파일의 위치를 윈도우 익스플로러에서 확인할 수 있게 할 것
                        if (!string.IsNullOrEmpty(filePath))
                        {
                            // For a FilePath of C:\Music\a.mp3 the arguments become /select,
                            // "C:\Music\a.mp3" with a leading space.
                            args = " /select, \"" + filePath + "\"";                         
                        
                            Process.Start("explorer.exe", args);     
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a shell path for a device file from the internal connection when VolumeInfo is
        /// "Internal" and from the external one otherwise. For example, with path name P, storage
        /// name S and device path X on a version other than 6, the result is the prefix, then a
        /// backslash, then P, a backslash, S and X.
        /// </summary>
        private string GetPathForMTP(string VolumeInfo, string path)
        {
            string winPath = "";

            // The path is built as the shell namespace prefix, then the device name, then the
            // storage name, then the device path. On version 6 the device name comes from
            // GetHardwareID; otherwise the path name is used, falling back to the model name.
            if (Util.OSMajorVersion == 6)
            {
                // Any VolumeInfo other than "Internal" is resolved against the external storage.
                if (VolumeInfo == "Internal")
                    winPath = "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}" + "\\" + GetHardwareID(DevInfo_Internal.HardwareID) + "\\" + DevInfo_Internal.GetDeviceDBProperty("StorageName");
                else
                    winPath = "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}" + "\\" + GetHardwareID(DevInfo_External.HardwareID) + "\\" + DevInfo_External.GetDeviceDBProperty("StorageName");
            }
            else
            {
                if (VolumeInfo == "Internal")
                {
                    string Path = DevInfo_Internal.GetPathName();
                    if (string.IsNullOrEmpty(Path)) Path = DevInfo_Internal.Parent.ModelName;
                    winPath = "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}" + "\\" + Path + "\\" + DevInfo_Internal.GetDeviceDBProperty("StorageName");
                }
                else
                {
                    string Path = DevInfo_External.GetPathName();
                    if (string.IsNullOrEmpty(Path)) Path = DevInfo_External.Parent.ModelName;
                    winPath = "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}" + "\\" + Path + "\\" + DevInfo_External.GetDeviceDBProperty("StorageName");
                }
            }
            // The device path is added with no separator of its own, so any separator has to come
            // from the path itself.
            return winPath += path;
        }
        #endregion

        #region SelectAllDesselctAllCommand

        /// <summary>
        /// Created on first read and cached in _selecteAllCommand.
        /// </summary>
        public ICommand SelecteAllCommand
        {
            get
            {
                if (_selecteAllCommand == null)
                {
                    _selecteAllCommand = new RelayCommand(SelecteAllCommand_Execute,
                                                          SelecteAllCommand_CanExecute);
                }

                return _selecteAllCommand;
            }
        }

        /// <summary>
        /// Selects all items through the bound list view. When no list view is set (_mdListView
        /// null), nothing happens.
        /// </summary>
        public void SelecteAllCommand_Execute(object sender)
        {
            if (Plugin.IsDispose || _mdListView == null) return;
            _mdListView.SelectAll();
        }

        /// <summary>
        /// Enabled when MusicTable has rows and not every list item is selected. A null
        /// SelectedItems counts as nothing selected, so the command stays enabled.
        /// </summary>
        public bool SelecteAllCommand_CanExecute(object sender)
        {
            if (Plugin.IsDispose || _mdListView == null) return false;
            // Disabled when the table is empty or every list item is already selected.
            if (MusicTable.Rows.Count == 0 ||
                (SelectedItems != null && _mdListView.Items.Count == SelectedItems.Count))
                return false;

            return true;
        }

        public ICommand DeSelectAllCommand
        {
            get
            {
                if (_deSelectAllCommand == null)
                {
                    _deSelectAllCommand = new RelayCommand(DeSelectAllCommand_Execute,
                                                          DeSelectAllCommand_CanExecute);
                }

                return _deSelectAllCommand;
            }
        }

        /// <summary>
        /// Clears the selection through the list view directly; the view model's selection then
        /// follows the control.
        /// </summary>
        public void DeSelectAllCommand_Execute(object sender)
        {
            if (Plugin.IsDispose || _mdListView == null) return;
            _mdListView.UnselectAll();
        }

        /// <summary>
        /// Enabled only while at least one item is selected.
        /// </summary>
        public bool DeSelectAllCommand_CanExecute(object sender)
        {
            if (Plugin.IsDispose || _mdListView == null) return false;
            if (SelectedItems != null && SelectedItems.Count > 0)
                return true;

            return false;
        }
        #endregion

        #region CopyCommand

        /// <summary>
        /// Created on first read and cached in _copyCommand.
        /// </summary>
        public ICommand CopyCommand
        {
            get
            {
                if (_copyCommand == null)
                {
                    _copyCommand = new RelayCommand(CopyCommand_Execute,
                        CopyCommand_CanExecute);
                }
                return _copyCommand;
            }
        }


        /// <summary>
        /// Puts the selection on the clipboard in one of two ways. WLAN and USB hand the rows to
        /// ClipboardManager as a device file list. Other modes write a text list of hardware id and
        /// PUOID pairs and keep the rows in ClipboardManager.SelectedItems. Both ways record the
        /// four store connections so Paste can tell where each file came from.
        /// </summary>
        public void CopyCommand_Execute(object sender)
        {
            if (Plugin.IsDispose) return;
            // An empty selection leaves the clipboard untouched.
            if (SelectedItems.Count == 0)
                return;

            // Clearing first drops the reference to the earlier copied object.
            Clipboard.Clear(); //Clipboard.Clear는 기존에 복사된 객체의 리퍼런스를 초기화 하기 위해서 추가했음.
            // WLAN and USB copies go through the manager's device file list; every other
            // connection mode uses the text format below.
            if (ConMode == ConnectionMode.WLAN || ConMode == ConnectionMode.USB)
            {
                // SetDeviceFileListClipboard receives the internal, external and ringtone
                // connections. The four store connections are then copied onto the manager so
                // PasteCommand_Execute can compare against them.
                Plugin.PluginHost.ClipboardManager.SetDeviceFileListClipboard(SelectedItems, DevInfo_Internal, DevInfo_External, DevInfo_Ringtone);
                Plugin.PluginHost.ClipboardManager.DevInfo_Internal = DevInfo_Internal;
                Plugin.PluginHost.ClipboardManager.DevInfo_Internal_2 = DevInfo_Internal_2;
                Plugin.PluginHost.ClipboardManager.DevInfo_Internal_3 = DevInfo_Internal_3;
                Plugin.PluginHost.ClipboardManager.DevInfo_External = DevInfo_External;
            }
            else
            {
                // The MTP clipboard text is "Kies20_MTP" and a line break, followed by one
                // "HardwareID:PUOID;" pair per selected row.
                StringBuilder strBuilder = new StringBuilder("Kies20_MTP\r\n");
                string puoid = string.Empty;
                DataRowView dataRowView;
                // The Position mapping is the same as in the save command. For example, two "in"
                // rows with PUOIDs 5 and 7 on hardware id H give the header line followed by
                // H:5;H:7;.
                foreach (object item in SelectedItems)
                {
                    dataRowView = (DataRowView)item;
                    if (dataRowView["Position"].ToString() == "in")
                        puoid = (string.Format("{0}:{1};", DevInfo_Internal.HardwareID, dataRowView["PUOID"]));
                    else if (dataRowView["Position"].ToString() == "in_2")
                        puoid = (string.Format("{0}:{1};", DevInfo_Internal_2.HardwareID, dataRowView["PUOID"]));
                    else if (dataRowView["Position"].ToString() == "in_3")
                        puoid = (string.Format("{0}:{1};", DevInfo_Internal_3.HardwareID, dataRowView["PUOID"]));
                    else 
                        puoid = (string.Format("{0}:{1};", DevInfo_External.HardwareID, dataRowView["PUOID"]));
                    // If the builder runs out of memory the copy ends with the clipboard already
                    // cleared and ClipboardManager unchanged.
                    try
                    {
                        strBuilder.Append(puoid);
                    }
                    catch (OutOfMemoryException)
                    {
                        return;
                    }
                }
                try
                {
                    // A failure while setting the text also ends the copy before the manager is
                    // updated.
                    Clipboard.SetText(strBuilder.ToString(), TextDataFormat.Text);
                }
                catch
                {
                    return;
                }

                // The store connections are recorded only once the text is on the clipboard.
                Plugin.PluginHost.ClipboardManager.DevInfo_Internal = DevInfo_Internal;
                Plugin.PluginHost.ClipboardManager.DevInfo_Internal_2 = DevInfo_Internal_2;
                Plugin.PluginHost.ClipboardManager.DevInfo_Internal_3 = DevInfo_Internal_3;
                Plugin.PluginHost.ClipboardManager.DevInfo_External = DevInfo_External;


                // The manager's row list is created on first use and emptied, so it holds only the
                // rows of this copy.
                if (Plugin.PluginHost.ClipboardManager.SelectedItems == null)
                    Plugin.PluginHost.ClipboardManager.SelectedItems = new List<DataRowView>();

                Plugin.PluginHost.ClipboardManager.SelectedItems.Clear();

                DataRow foundRow = null;
                int nSrcListIndex = -1;
                // A view sorted on the key finds the row: DefaultView's indexes follow its filter
                // and sort, not the order of ItemsTable.Rows.
                DataView keyView = new DataView(ItemsTable, null, "FilePath, Position", DataViewRowState.CurrentRows);
                foreach (object item in SelectedItems)
                {
                    dataRowView = (DataRowView)item;


                    // Playlist rows are mapped back to rows in ItemsTable through the key FilePath
                    // plus Position, so a paste uses the items-table row. Rows with no match are
                    // dropped.
                    if (dataRowView.DataView.Table.Equals(_PlayListItemsTable))
                    {
                        // Rows.Find looks rows up by primary key, so ItemsTable needs a key of
                        // FilePath then Position. Without a primary key this call throws.
                        foundRow = ItemsTable.Rows.Find(new object[] { dataRowView.Row["FilePath"].ToString(), dataRowView.Row["Position"].ToString() });
                        if (foundRow != null)
                        {
                            // keyView is sorted on the same two columns, so Find returns the index
                            // of the matching DataRowView, or -1 when there is none.
                            nSrcListIndex = keyView.Find(new object[] { foundRow["FilePath"], foundRow["Position"] });
                            if (nSrcListIndex > -1)
                                Plugin.PluginHost.ClipboardManager.SelectedItems.Add(keyView[nSrcListIndex]);
                        }
                    }
                    else
                    {
                        // Rows from any other table are stored as they are.
                        Plugin.PluginHost.ClipboardManager.SelectedItems.Add(dataRowView);
                    }
                    
                }
            }
        }

        /// <summary>
        /// Also disabled when there is no list view, in addition to the shared rule.
        /// </summary>
        public bool CopyCommand_CanExecute(object sender)
        {
            if (Plugin.IsDispose || _mdListView == null) return false;
            return CanExecuteDisable_Command();
        }


        #endregion

        #region PasteCommand

        public ICommand PasteCommand
        {
            get
            {
                if (_pasteCommand == null)
                {
                    _pasteCommand = new RelayCommand(PasteCommand_Execute,
                        PasteCommand_CanExecute);
                }
                return _pasteCommand;
            }
        }

        /// <summary>
        /// Pastes from the first available source: an MTP device copy (into the selected playlist,
        /// or re-added by FilePath), a device file list, or a file drop list. All collected paths
        /// go to AddToList in a single call.
        /// </summary>
        public void PasteCommand_Execute(object sender)
        {
            try
            {
                if (Plugin.IsDispose) return;
                List<string> addFilePathList = new List<string>();
                IPluginPlaylist playlist = null;
                // When IsDeviceMTPCopy is set, the rows kept in ClipboardManager.SelectedItems are
                // used, not the clipboard text.
                if (Plugin.PluginHost.ClipboardManager.IsDeviceMTPCopy)
                {
                    // IsDeviceToDevicePaste is set for the device branch and cleared for the other
                    // branches before anything is added.
                    IsDeviceToDevicePaste = true;
                    DataRowView dataRowView = null;
                    // When the current plugin is a playlist framework with a selected playlist,
                    // the paste goes into that playlist instead of the file list.
                    IPlaylistFramework playlistFK = Plugin.PluginHost.PluginTree.CurrentPlugin as IPlaylistFramework;
                    if (playlistFK != null)
                    {
                        playlist = playlistFK.SelectedPlaylist;
                        if (playlist != null)
                        {
                            if (PlaylistItemMgr != null)
                                ClearPlaylistItemMgr(FindPlaylistItemMgr(playlist.Name, PlaylistFindType.Name), 0, true);
                        }
                    }

                    // Clipboard rows are handled from last to first; the target playlist is
                    // cleared once before any of them are inserted.
                    for(int i = Plugin.PluginHost.ClipboardManager.SelectedItems.Count -1  ; i >= 0 ; i-- )
                    {
                        // Each entry is read back as the DataRowView stored in the manager's list,
                        // for example by CopyCommand_Execute.
                        dataRowView = Plugin.PluginHost.ClipboardManager.SelectedItems[i] as DataRowView;
                        if (playlist != null)
                        {
                            // A row with no match in ItemsTable is skipped for the playlist.
                            DataRow foundRow = ItemsTable.Rows.Find(new object[] { dataRowView.Row["FilePath"], dataRowView.Row["Position"] });
                            if (foundRow != null)
                            {
                                //출발지와 목적지가 같을 경우 InsertPlayListItem에서 무시됨. 이유는 모르겠으나 로직 상 같거나 할 경우는 체크 필요
                                if ((UseViewEMemoryType == EMemoryType.External_Add1 && foundRow["Position"].ToString() == "in") ||
                                     UseViewEMemoryType == EMemoryType.Internal && foundRow["Position"].ToString() == "out_add1")
                                {
                                }
                                else
                                    InsertPlayListItem(foundRow, foundRow["Position"].ToString(), playlist.Name);
                            }
                        }
                        else
                        {
                            // Without a playlist, live rows are collected by FilePath and re-added
                            // through AddToList.
                            if (dataRowView.Row.RowState != DataRowState.Detached &&
                                dataRowView.Row.RowState != DataRowState.Deleted)
                                addFilePathList.Add(dataRowView.Row["FilePath"].ToString());
                        }
                    }
                }
                else
                {
                    IsDeviceToDevicePaste = false;
                    if (Plugin.PluginHost.ClipboardManager.HasDeviceFileObject())
                    {
                        // Each entry in the device file list is used only when its FilePath exists
                        // as a file on the PC.
                        DeviceMultimediaDataObject clipboard = Plugin.PluginHost.ClipboardManager.GetDeviceFileLIstClipboard();
                        if (clipboard != null)
                        {
                            IDeviceConnectionInfo conInfo;
                            foreach (MediaFilePath mediaFilePath in clipboard.fileList)
                            {
                                if (File.Exists(mediaFilePath.FilePath))
                                {
                                    // conInfo stays null for a MemoryType that matches none of the
                                    // names, and is compared with DevInfo_Current as null.
                                    conInfo = null;
                                    // Checks for "in" only when the type contains neither "in_2"
                                    // nor "in_3", because those names contain "in" as well.
                                    if (mediaFilePath.MemoryType.Contains("in") && !mediaFilePath.MemoryType.Contains("in_2") && !mediaFilePath.MemoryType.Contains("in_3"))
                                    {
                                        conInfo = Plugin.PluginHost.ClipboardManager.DevInfo_Internal;
                                    }
                                    else if (mediaFilePath.MemoryType.Contains("in_2"))
                                    {
                                        conInfo = Plugin.PluginHost.ClipboardManager.DevInfo_Internal_2;
                                    }
                                    else if (mediaFilePath.MemoryType.Contains("in_3"))
                                    {
                                        conInfo = Plugin.PluginHost.ClipboardManager.DevInfo_Internal_3;
                                    }
                                    else if (mediaFilePath.MemoryType.Contains("out_add1"))
                                    {
                                        conInfo = Plugin.PluginHost.ClipboardManager.DevInfo_External;
                                    }
                                    // Files from the same store as the current view are not added
                                    // again.
                                    if (!DevInfo_Current.Equals(conInfo))
                                    {
                                        addFilePathList.Add(mediaFilePath.FilePath);
                                    }
                                }
                            }
                        }
                    }
                    else if (Plugin.PluginHost.ClipboardManager.HasFileDropObject())
                    {
                        // Dropped names that are not existing files, for example folders, are left
                        // out.
                        string[] fileDropList = Plugin.PluginHost.ClipboardManager.GetFileNameList();

                        foreach (string filePath in fileDropList)
                        {
                            if (new FileInfo(filePath).Exists)
                                addFilePathList.Add(filePath);
                        }
                    }
                    else
                    {
                        // With no recognised clipboard content the paste ends with nothing added.
                        return;
                    }
                }

                // IsDeviceToDevicePaste is reset when nothing is added, so the flag only stays set
                // while an add is in progress.
                if (addFilePathList.Count > 0)
                    AddToList(addFilePathList.ToArray());
                else
                    IsDeviceToDevicePaste = false;
            }
            catch (Exception ex)
            {
                // Any failure during the paste is logged and the paste stops.
                THNRLogger.Log(ex.Message);
            }
        }

        /// <summary>
        /// Accepts the same three sources as PasteCommand_Execute. Unlike most commands here, it
        /// does not look at the selection.
        /// </summary>
        public bool PasteCommand_CanExecute(object sender)
        {
            if (Plugin.IsDispose) return false;
            // An MTP device copy enables paste by itself, without checking whether the stored row
            // list has any items.
            if (Plugin.PluginHost.ClipboardManager.IsDeviceMTPCopy)
            {
                return true;
            }
            else
            {
                if ((Plugin.PluginHost.ClipboardManager.HasDeviceFileObject() ||
                Plugin.PluginHost.ClipboardManager.HasFileDropObject()))
                    return true;
                return false;
            }
        }
        #endregion

        #region ViewPropertiesCommand

        public ICommand ViewPropertiesCommand
        {
            get
            {
                if (_viewPropertiesCommand == null)
                {
                    _viewPropertiesCommand = new RelayCommand(ViewPropertiesCommand_Execute,
                                                              ViewPropertiesCommand_CanExecute);
                }
                return _viewPropertiesCommand;
            }
        }


        public bool ViewPropertiesCommand_CanExecute(object sender)
        {
            if (Plugin.IsDispose || SelectedItems == null) return false;
            // Null, deleted and detached rows are ignored. Any remaining row whose connection is
            // None, Inspection or GearIOT disables the command.
            foreach (DataRowView row in SelectedItems)
            {
                if (row == null || row.Row == null)
                {
                    continue;
                }
                else if (row.Row.RowState == DataRowState.Deleted ||
                    row.Row.RowState == DataRowState.Detached)
                {
                    continue; 
                }

                // The connection is looked up for each row from its Position; rows with no
                // connection do not block the command.
                IDeviceConnectionInfo conInfo = GetConnectionInfo(row.Row["Position"].ToString());

                if (conInfo != null)
                {
                    switch (conInfo.ConnectionMode)
                    {
                        case ConnectionMode.None:
                        case ConnectionMode.Inspection:
                        case ConnectionMode.GearIOT:
                            return false;
                        default:
                            break;
                    }
                }
            }

            // Returns true for a non-empty selection even when every row was skipped.
            return SelectedItems.Count > 0;
        }

        /// <summary>
        /// Empty and virtual, so any behaviour has to come from an override.
        /// </summary>
        public virtual void ViewPropertiesCommand_Execute(object sender)
        {
        }

        #endregion

        #region Search

        /// <summary>
        /// Virtual, so a subclass can replace the column or the way matching works.
        /// </summary>
        public virtual void SearchRealTime(string strSearchText)
        {
            // The search result replaces ItemsTable, matching on the FileName column.
            ItemsTable = SearchData("FileName", strSearchText, false);
        }
        #endregion

        #region ReLoadClickCommand

        /// <summary>
        /// Always executable; running it only makes the reload view visible.
        /// </summary>
        public ICommand ReLoadClickCommand
        {
            get
            {
                if (_reLoadClickCommand == null)
                    _reLoadClickCommand = new RelayCommand(ReLoadClickCommand_Exec, (object canexcute) => { return true; });
                return _reLoadClickCommand;
            }
        }

        public void ReLoadClickCommand_Exec(object sender)
        {
            ReLoadViewVisibility = Visibility.Visible;
        }
        #endregion

        #region ListViewVisibility

        /// <summary>
        /// Raises PropertyChanged only when the value actually changes, so setting the same value
        /// again does not refresh bindings.
        /// </summary>
        public Visibility ListViewVisibility
        {
            get
            {
                return _ListViewVisibility;
            }

            set
            {
                if (_ListViewVisibility == value)
                    return;

                _ListViewVisibility = value;
                OnPropertyChanged("ListViewVisibility");
            }
        }
        #endregion

        #region EmptyViewVisibility

        public Visibility EmptyViewVisibility
        {
            get
            {
                return _EmptyViewVisibility;
            }

            set
            {
                if (_EmptyViewVisibility == value)
                    return;

                // Showing the empty view hides the list, and hiding it shows the list again; the
                // list is switched before this property's change is raised.
                if (value == Visibility.Visible)
                    ListViewVisibility = Visibility.Collapsed;
                else
                    ListViewVisibility = Visibility.Visible;

                _EmptyViewVisibility = value;
                OnPropertyChanged("EmptyViewVisibility");
            }
        }

        #endregion

        #region ReLoadViewVisibility
        /// <summary>
        /// Virtual, with the same change-only notification as the other visibility properties.
        /// </summary>
        public virtual Visibility ReLoadViewVisibility
        {
            get
            {
                return _reLoadViewVisibility;
            }

            set
            {
                if (_reLoadViewVisibility == value)
                    return;

                _reLoadViewVisibility = value;
                OnPropertyChanged("ReLoadViewVisibility");
            }
        }
        #endregion
    }
}
