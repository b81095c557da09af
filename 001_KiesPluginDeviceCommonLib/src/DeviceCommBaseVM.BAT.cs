/*
 * Runs automated BAT test actions against the connected device: deleting files, listing a folder,
 * exporting files to the PC, importing files to the device, adding tracks to playlists, and
 * creating or deleting playlists. Each entry point resets the shared counters (BATTotalCount,
 * BATSuccessCount, BATProgressCount, BATTotalValidFileSize) and often BATStringBuilder. It then
 * starts the device call through the WPF dispatcher and passes a callback that tallies each
 * reported result. The callbacks finish by calling an EndTest overload, which sends an
 * ActionResponse to the plugin host and zeroes the counters. These counters and the builder are
 * instance fields, so starting a second action before the first ends overwrites the first one's
 * tallies.
 */
using System.Windows;
using Kies.MVVM;
using System.Data;
using System.Collections.Generic;
using Kies.Interface.Device;
using Kies.Interface.Framework;
using Kies.Interface.Multimedia;
using Kies.Interface.MainUI;
using Kies.UI;
using Kies.Interface;
using GongSolutions.Wpf.DragDrop;
using Kies.Interface.Util;
using Kies.Locale.Resources;
using Kies.Common.DeviceServiceLib.Interface;
using System.Text;
using System.Threading;
using System.Windows.Threading;
using System.Linq;
using System;
using System.IO;

namespace Kies.Plugin.DeviceCommonLib
{
    public abstract partial class DeviceCommBaseVM : ViewModelBase, IDropTarget, IDragSource, IDropCallBackObject, IDragInfoObject, IShowLoadingAnimation, IViewProperties, IViewInWindowsExplorer
    {
        // Implementing BATDeleteTest function (BAT Support)
        public void BATDeleteTest(List<string> fileList, EMediaType type, bool IsDeleteAll)
        {
            // fileList must not be null, because Count is read before anything else; its entries
            // are copied into a new list that the rest of the method uses.
            List<string> newFileList = new List<string>();
            if (fileList.Count > 0)
            {
                foreach (string file in fileList)
                {
                    newFileList.Add(file);
                }
            }

            // BATDeleteTotalList gets every path sent for deletion, and successful deletes remove
            // theirs, so the entries left at the end are the ones reported as failed.
            BATDeleteTotalList = new List<string>();
            BATFileSendCount = 0;
            BATSuccessCount = 0;
            BATProgressCount = 0;
            // This count is provisional; the provider setup below overwrites it with the real
            // number of delete requests.
            BATTotalCount = newFileList.Count;
            // GetDefaultFolder returns several folders joined by ';'. Each is converted to
            // backslashes so it matches the backslash paths built below; for example "A/B;C/D"
            // becomes "A\B" and "C\D".
            string[] storage = this.Plugin.DeviceHost.GetDefaultFolder(DevInfo_Current, type, true).Split(';');
            for (int i = 0; i < storage.Length; i++)
            {
                storage[i] = storage[i].Replace('/', '\\');
            }

            ITaskProvider provider = new TaskProvider();
            provider.Min = 0;
            provider.Current = 0;
            provider.IsShowValue = false;
            provider.IsShowAbortButton = false;
            // Delete-all sends one request per path, while the per-folder mode tries every file
            // name in every storage folder. For example, 3 files and 2 folders give Max =
            // BATTotalCount = 6, but delete-all with 3 paths gives 3. Callback_BATDeleteProgress
            // compares its finished count with this total.
            provider.Max = BATTotalCount = IsDeleteAll ? newFileList.Count : newFileList.Count * storage.Length;
            if (MyContentsType == EContentsType.Music)
                provider.Title = string.Format(Res.MSG_DevFileDeleting, CheckedDeviceName, Res.MNU_Music);
            else if (MyContentsType == EContentsType.Photo)
                provider.Title = string.Format(Res.MSG_DevFileDeleting, CheckedDeviceName, Res.MNU_Photo);
            else if (MyContentsType == EContentsType.Video)
                provider.Title = string.Format(Res.MSG_DevFileDeleting, CheckedDeviceName, Res.MNU_Video);
            // Shows the first step as "  1/Max" until the callback advances Current.
            provider.UnitFormat = "  " + (provider.Current + 1) + "/" + (provider.Max);
            _globalProvider = provider;

            foreach (string path in newFileList)
            {
                // In per-folder mode only the file name of each input path is kept; its folder
                // part is discarded and replaced by each storage folder in turn.
                if (!IsDeleteAll)//BAT_DeleteFiles
                {
                    foreach (string folderPath in storage)
                    {
                        // Each attempted path is recorded before the request is sent, so the
                        // delete callback can remove it on success.
                        BATDeleteTotalList.Add(folderPath + "\\" + Path.GetFileName(path));
                        BATFileSendCount++;
                        // Invoke waits until the dispatcher has started DeleteFile; each request's
                        // progress then arrives in Callback_BATDeleteProgress.
                        Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                        {
                            this.Plugin.DeviceHelper.DeleteFile(type, folderPath + "\\" + Path.GetFileName(path), (info) =>
                            {
                                return Callback_BATDeleteProgress(info);
                            });
                        }));

                    }
                }
                else//BAT_DeleteAllFiles
                {
                    // Delete-all passes the path unchanged (from GetPUOIDPath) and does not record
                    // it in BATDeleteTotalList, so a failed delete-all produces no path list in
                    // its error text.
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                    {
                        this.Plugin.DeviceHelper.DeleteFile(type, path, (info) =>
                        {
                            return Callback_BATDeleteProgress(info);
                        });

                    }));
                }
            }

            // The progress task is registered only after every delete request has been dispatched.
            this.Plugin.PluginHost.ProgressManager.RegisterTask(provider);
        }// End BATDeleteTest

        // Implementing BATDeleteTest function (BAT Support)
        public void BATDeleteTest(List<string> fileList, EMediaType type)
        {
            // Uses the per-folder mode, where each file name is tried in every default storage
            // folder.
            BATDeleteTest(fileList, type, false);
        }// End BATDeleteTest

        public void BATDeleteAllTest(EMediaType MediaType)
        {
            // Collects the path of every item stored on the current connection's memory, then
            // deletes them all in delete-all mode.
            List<string> fileList = new List<string>();
            foreach (DataRow row in ItemsTable.Rows)
            {
                // Values of a deleted DataRow cannot be read, so deleted and detached rows are
                // skipped before any column is accessed.
                if (row.RowState == DataRowState.Deleted || row.RowState == DataRowState.Detached)
                {
                    continue;
                }

                // POSITION holds the memory type of each item; only rows that match the current
                // connection are deleted.
                if (row["POSITION"].ToString() == GetMemoryTypeByConn(DevInfo_Current))
                {
                    fileList.Add(GetPUOIDPath(row));
                }
            }

            // With nothing to delete, a success result is sent at once and no delete request or
            // progress task is created.
            if (fileList.Count == 0)
            {
                EndTest(BATErrorCode.None, string.Empty);
            }
            else
            {
                // Passing true means one request per collected path, with no folder expansion.
                BATDeleteTest(fileList, MediaType, true);
            }
        }

        #region Multimedia

        public void BATListTest(EContentsType ContentsType)
        {
            // The loading animation is switched off by Callback_ListDir when the listing completes
            // or is cancelled.
            ShowLoadingAnimation = true;
            BATListTest(ContentsType, string.Empty);
        }

        public void BATListTest(EContentsType type, string folderPath)
        {
            // IsBATTestMode stays set until an EndTest overload clears it; _listCount restarts at
            // zero for this listing.
            IsBATTestMode = true;
            _listCount = 0;
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                // Listing progress is routed through Callback_ListDir, which ends the test.
                this.Plugin.DeviceHelper.ListFileInformation(type, folderPath, this.Callback_ListDir);
            }));
        }

        /// <summary>
        /// Callback of the BAT folder listing. Files are added to the list as in a normal listing;
        /// the end or the cancel of the listing sends the BAT result.
        /// </summary>
        private bool Callback_ListDir(CallbackInfo info)
        {
            // After dispose this returns false without calling EndTest, so no BAT result is sent
            // for this listing.
            if (this.Plugin.IsDispose)
                return false;

            if (info.Status == CallStatus.LOAD_COMPLETED)
            {
                ShowLoadingAnimation = false;
                EndTest(BATErrorCode.None, string.Empty);
                return true;
            }

            if (info.Status == CallStatus.Cancelled)
            {
                ShowLoadingAnimation = false;
                EndTest(BATErrorCode.BATERROR_CANCELED, "Cancelled by User");
                return true;
            }

            // Every status other than completed or cancelled is handled as an ordinary listing
            // update.
            return Callback_ListProgress(info);
        }

        private bool Callback_BATDeleteProgress(CallbackInfo info)
        {
            // A disposed plugin or null info returns false before any counter changes.
            if (this.Plugin.IsDispose || info == null)
                return false;

            // COMPLETED only records the outcome of a file; the finished-request count is advanced
            // in the Aborted branch.
            if (info.Status == CallStatus.COMPLETED)
            {
                // Without connection info the deleted path cannot be matched to
                // BATDeleteTotalList, so the result is not counted.
                if (info.FileInfo.ConInfo == null)
                    return false;

                if (info.Error == CallError.None)
                {
                    BATSuccessCount++;
                    BATTotalValidFileSize += (long)info.FileInfo.Size;

                    // Every copy of the reported path is removed, so a path sent more than once
                    // disappears from the failure list after a single success.
                    var deleteFiles = BATDeleteTotalList.FindAll(f => f == info.FileInfo.ConInfo.FilePath);
                    foreach (var df in deleteFiles)
                        BATDeleteTotalList.Remove(df);

                    DataProcessThread(info);
                }
            }
            else if (info.Status == CallStatus.Aborted)
            {
                if (info.Provider != null)
                {
                    info.Provider.Current++;
                    info.Provider.UnitFormat = "  " + info.Provider.Current + "/" + info.Provider.Max;

                    // When the last request finishes, the title changes to the completed message
                    // and the list refresh is queued with BeginInvoke, so this callback does not
                    // wait for it.
                    if (info.Provider.Current == info.Provider.Max)
                    {
                        if (MyContentsType == EContentsType.Music)
                            info.Provider.Title = string.Format(Res.MSG_DevFileDeleteComplete, CheckedDeviceName, Res.MNU_Music);
                        else if (MyContentsType == EContentsType.Photo)
                            info.Provider.Title = string.Format(Res.MSG_DevFileDeleteComplete, CheckedDeviceName, Res.MNU_Photo);
                        else if (MyContentsType == EContentsType.Video)
                            info.Provider.Title = string.Format(Res.MSG_DevFileDeleteComplete, CheckedDeviceName, Res.MNU_Video);

                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
                        {
                            RefreshList();
                        }));
                    }
                }
                // AlreadyDeleted counts as a success here, but its path stays in
                // BATDeleteTotalList because only the COMPLETED branch removes entries.
                if (info.Error != CallError.None)
                {
                    if (info.Error == CallError.AlreadyDeleted)
                        BATSuccessCount++;
                }

                BATProgressCount++;
                // The result is sent only once, when the number of finished requests equals
                // BATTotalCount, the number of delete requests sent.
                if (BATProgressCount == BATTotalCount)
                {
                    BATStringBuilder = new StringBuilder();
                    BATErrorCode batEC = BATErrorCode.None;
                    string batBuilder = string.Empty;

                    // Example: with 6 requests and 6 successes the result is None. With 4
                    // successes it is Error, and the text lists the paths still left in
                    // BATDeleteTotalList.
                    if (BATSuccessCount == BATTotalCount)
                    {
                        batEC = BATErrorCode.None;
                    }
                    else
                    {
                        batEC = BATErrorCode.Error;
                        BATStringBuilder.Append("\nDelete Fail - No Exist or Yet Delete.\n");
                        foreach (var str in BATDeleteTotalList)
                        {
                            BATStringBuilder.Append(str + "\n");
                        }
                    }
                    EndTest(batEC, BATStringBuilder.ToString(), BATSuccessCount, BATTotalValidFileSize);
                }
            }
            return true;
        }

        /// <summary>
        /// EndTest with ErorrCode & error message
        /// </summary>
        /// <param name="errorCode">ErrorCode</param>
        /// <param name="errorMessage">Error Message</param>
        public void EndTest(BATErrorCode errorCode, string errorMessage)
        {
            // Sends the result under the plugin's BatActionID, then leaves test mode and zeroes
            // the counters. BATTotalValidFileSize is not reset by this overload.
            ActionResponse response = new ActionResponse();
            response.ActionID = this.Plugin.BatActionID;
            response.Parameter.ErrorCode = errorCode;
            response.Parameter.ErrorDescription = errorMessage;
            this.Plugin.PluginHost.SendBATResult(response);
            this.IsBATTestMode = false;
            // Zeroes the counters through a chained assignment; the next test must set
            // BATTotalCount again before results can match it.
            this.BATTotalCount = this.BATProgressCount = this.BATSuccessCount = 0;
        }

        /// <summary>
        /// EndTest with ErorrCode & error message
        /// </summary>
        /// <param name="errorCode">ErrorCode</param>
        /// <param name="errorMessage">Error Message</param>
        public void EndTest(BATErrorCode errorCode, string errorMessage, int validFileCount, long totalValidFileSize)
        {
            // Also reports how many files succeeded and their total size, as gathered by the
            // transfer and delete callbacks.
            ActionResponse response = new ActionResponse();
            response.ActionID = this.Plugin.BatActionID;
            response.Parameter.ErrorCode = errorCode;
            response.Parameter.ErrorDescription = errorMessage;
            response.Parameter.ValidFileCount = validFileCount;
            response.Parameter.TotalValidFileSize = totalValidFileSize;
            this.Plugin.PluginHost.SendBATResult(response);
            this.IsBATTestMode = false;
            // This overload also zeroes BATTotalValidFileSize, so the size total does not carry
            // into the next test.
            this.BATTotalValidFileSize = this.BATTotalCount = this.BATProgressCount = this.BATSuccessCount = 0;
        }

        /// <summary>
        /// Callback_BATEndTest
        /// </summary>
        /// <param name="info">callback information of BAT Resuest</param>
        public void EndTest(CallbackInfo info)
        {
            // Uses the view model's own BatActionID rather than the plugin's. It maps any
            // CallError other than None to Error, sets no description, and leaves IsBATTestMode
            // unchanged.
            ActionResponse response = new ActionResponse();
            response.ActionID = this.BatActionID;
            if (info.Error != CallError.None)
                response.Parameter.ErrorCode = BATErrorCode.Error;
            else
                response.Parameter.ErrorCode = BATErrorCode.None;
            this.Plugin.PluginHost.SendBATResult(response);
            this.BATTotalCount = this.BATProgressCount = this.BATSuccessCount = 0;
        }

        #region BAT_Support (TransferTest)
        /// <summary>
        /// Returns one path for each live row on the given memory type that has a FilePath. The
        /// PUOID form from GetPUOIDPath replaces FilePath whenever the row has a PUOID.
        /// </summary>
        public string[] BATGetAllFilesInDevice(string memType)
        {
            List<string> FilePaths = new List<string>();
            string puoidpath;
            foreach (DataRow row in ItemsTable.Rows)
            {
                if (row.RowState == DataRowState.Deleted || row.RowState == DataRowState.Detached)
                {
                    continue;
                }

                // Rows without a FilePath cannot be transferred and are left out of the result.
                if (string.IsNullOrEmpty(row["FilePath"].ToString()))
                {
                    continue;
                }

                if (!row["POSITION"].ToString().Equals(memType))
                {
                    continue;
                }

                puoidpath = row["FilePath"].ToString();
                if (!string.IsNullOrEmpty(row["PUOID"].ToString()))
                {
                    puoidpath = GetPUOIDPath(row);
                }
                FilePaths.Add(puoidpath);
            }
            return FilePaths.ToArray();
        }//END BATDeviceAllfiles

        public void BATExportTest(string[] fileList, string folder, EMediaType type, bool toExternal)
        {
            // A fresh builder gathers the text sent with this export's result.
            BATStringBuilder = new StringBuilder();
            if (this.Plugin.IsDispose)
            {
                BATStringBuilder.Append("\nRemove Device.\n");
                this.EndTest(BATErrorCode.NotAvailableLocation, BATStringBuilder.ToString());
                return;
            }

            IDeviceConnectionInfo targetDC = null;
            // toExternal selects the external storage connection; otherwise the internal one is
            // used.
            if (toExternal)
            {
                targetDC = DevInfo_External;
            }
            else
            {
                targetDC = DevInfo_Internal;
            }

            // The selected storage may not be connected; the test then ends with Error and no
            // export is started.
            if (targetDC == null)
            {
                BATStringBuilder.Append("\nTarget Storage is not exist\n");
                this.EndTest(BATErrorCode.Error, BATStringBuilder.ToString());
                return;
            }

            string memType = GetMemoryTypeByConn(targetDC);

            bool isAvailableFile = false;
            // A null list means "export every file on the target memory". Those paths already come
            // from the item table, so the lookup below is skipped.
            if (fileList == null)
            {
                fileList = BATGetAllFilesInDevice(memType);
                isAvailableFile = true;
            }

            if (fileList == null || fileList.Length <= 0)
            {
                BATStringBuilder.Append("\nNo file to transfer to PC.\n");
                this.EndTest(BATErrorCode.Error, BATStringBuilder.ToString());
                return;
            }

            // BATTotalCount is the input count, including names that the lookup below may exclude.
            // For example, 5 names with 2 unmatched give an export of 3 items and a failure ratio
            // out of 5.
            BATSuccessCount = 0;
            BATTotalCount = fileList.Length;
            List<string> listBATTransferToPC = new List<string>();
            if (isAvailableFile)
            {
                listBATTransferToPC = fileList.ToList();
            }
            else
            {
                string filepath = string.Empty;
                // Each requested file is looked up by its name inside the default folder, whatever
                // folder the caller's path named.
                string defaultFolder = this.Plugin.DeviceHost.GetDefaultFolder(targetDC, type, true);
                foreach (string path in fileList)
                {
                    // Find with two values requires the item table's primary key to be exactly
                    // those two columns, in this order: full path and memory type.
                    DataRow row = ItemsTable.Rows.Find(new object[] { defaultFolder + @"\" + Path.GetFileName(path), memType });
                    if (row != null)
                    {
                        if (!string.IsNullOrEmpty(row["PUOID"].ToString()))
                        {
                            // Items with a PUOID are addressed as "[PUOID]" followed by the id, a
                            // backslash and the file name, rather than by folder path.
                            filepath = string.Format("[PUOID]{0}\\{1}", row["PUOID"].ToString(), Path.GetFileName(path));
                        }
                        else
                        {
                            filepath = string.Format(@"{0}\{1}", defaultFolder, Path.GetFileName(path));
                        }

                        listBATTransferToPC.Add(filepath);
                    }
                    else
                    {
                        // Unmatched names are only noted in the result text; the export continues
                        // with the matched items.
                        BATStringBuilder.Append(path + "is excluded from filelist.\n");
                    }
                }

                if (listBATTransferToPC.Count == 0) //Equal(0) -> Not Exist on Dev Path
                {
                    BATStringBuilder.Append("\nNo file to transfer in Device.\n");
                    this.EndTest(BATErrorCode.NotExist, BATStringBuilder.ToString());
                    return;
                }
            }

            // The logged total is the caller's count, not the number of items actually sent.
            BATStringBuilder.Append("\nStart TransferToPC - Total : " + fileList.Length + "\n");

            // The destination folder on the PC is created if needed before the export starts.
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }

            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                // Per-file progress and the final result arrive in Callback_BATExportProgress,
                // which calls EndTest.
                targetDC.ExportFile(listBATTransferToPC.ToArray(), folder, this.Callback_BATExportProgress);
            }));
        }

        public void BATImportTest(string[] fileList, string playlistName, bool toExternal)
        {
            BATStringBuilder = new StringBuilder();
            if (this.Plugin.IsDispose)
            {
                BATStringBuilder.Append("\nRemove Device.\n");
                this.EndTest(BATErrorCode.NotAvailableLocation, BATStringBuilder.ToString());
                return;
            }

            if (fileList == null || fileList.Length <= 0)
            {
                BATStringBuilder.Append("\nNo file to transfer to device.\n");
                this.EndTest(BATErrorCode.Error, BATStringBuilder.ToString());
                return;
            }

            // The returned list replaces fileList, and the counts and emptiness check below use
            // that returned list.
            fileList = CheckSktFeaturePhoneMusicTransfer(fileList);

            BATSuccessCount = 0;
            // BATSuccessCount is reset here, but BATTotalValidFileSize is not, so it relies on the
            // previous EndTest having zeroed it.
            BATTotalCount = fileList.Length;

            IDeviceConnectionInfo targetDC = null;
            if (toExternal)
            {
                targetDC = DevInfo_External;
            }
            else
            {
                targetDC = DevInfo_Internal;
            }

            if (targetDC == null)
            {
                BATStringBuilder.Append("\nTarget Storage is not exist\n");
                this.EndTest(BATErrorCode.Error, BATStringBuilder.ToString());
                return;
            }

            // This check runs after the list may have been replaced, so an emptied list ends the
            // test with Error.
            if (fileList.Length > 0)
            {
                BATStringBuilder.Append("\nStart TransferToDevice - Total : " + fileList.Length + "\n");
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                {
                    // Files are imported under playlistName; progress and the final result arrive
                    // in Callback_BATImportProgress.
                    targetDC.ImportFile(playlistName, fileList, this.Callback_BATImportProgress);
                }));
            }
            else
            {
                BATStringBuilder.Append("\nNo file to transfer to device.\n");
                this.EndTest(BATErrorCode.Error, BATStringBuilder.ToString());
                return;
            }

        }

        /// <summary>
        /// Returns null rather than an empty array when the directory is missing. Passed to
        /// BATExportTest, a null list selects every file on the device; BATImportTest ends with an
        /// error.
        /// </summary>
        public virtual string[] GetFilesFromDirectory(string directory)
        {
            string[] fileList = null;
            if (Directory.Exists(directory))
            {
                fileList = Directory.GetFiles(directory);
            }
            return fileList;
        }

        private bool Callback_BATImportProgress(CallbackInfo info)
        {
            if (this.Plugin.IsDispose)
                return false;

            // GoingOn reports a finished file. AlreadyExist counts as a success, so the size of an
            // existing file is added too.
            if (info.Status == CallStatus.GoingOn)//Progress State
            {
                if (info.Error == CallError.None || info.Error == CallError.AlreadyExist)
                {
                    BATSuccessCount++;
                    BATTotalValidFileSize += (long)info.FileInfo.Size;
                    BATStringBuilder.Append("Success - TransferToDevice : " + BATSuccessCount.ToString() + "\n");
                }
            }
            else if (info.Status == CallStatus.Aborted)
            {
                BATErrorCode batEC = BATErrorCode.None;
                string batBuilder = string.Empty;
                
                if (info.Error == CallError.None || info.Error == CallError.AlreadyExist)
                {
                    batEC = BATErrorCode.None;
                    BATStringBuilder.Append("Success - TransferToDevice\n");
                }
                else if (info.Error == CallError.Restricted)
                {
                    batEC = BATErrorCode.RestrictedFile;
                    BATStringBuilder.Append("Can't TransferToDevice - DRM File\n");
                }
                else
                {
                    batEC = BATErrorCode.Error;
                    // Example: 3 of 5 files imported gives "Fail - Some Files TransferToDevice :
                    // 3/5".
                    batBuilder = string.Format("{0}/{1}", BATSuccessCount, BATTotalCount);
                    BATStringBuilder.Append("Fail - Some Files TransferToDevice : " + batBuilder + "\n");
                }
                EndTest(batEC, BATStringBuilder.ToString(), BATSuccessCount, BATTotalValidFileSize);
            }
            else if (info.Status == CallStatus.Cancelled)
            {
                // Cancelling still reports the files imported so far, together with their size.
                BATStringBuilder.Append("Cancel - TransferToDevice\n");
                EndTest(BATErrorCode.BATERROR_CANCELED, BATStringBuilder.ToString(), BATSuccessCount, BATTotalValidFileSize);
            }
            return true;
        }

        private bool Callback_BATExportProgress(CallbackInfo info)
        {
            if (this.Plugin.IsDispose)
                return false;

            // Unlike the import callback, AlreadyExist is not counted as a success when exporting.
            if (info.Status == CallStatus.GoingOn)//Progress State
            {
                if (info.Error == CallError.None)
                {
                    BATSuccessCount++;
                    BATTotalValidFileSize += (long)info.FileInfo.Size;
                    BATStringBuilder.Append("Success - TransferToPC : " + BATSuccessCount.ToString() + "\n");
                }
            }
            else if (info.Status == CallStatus.Aborted)
            {
                // The final code is derived from the last callback's error only, even if earlier
                // files failed.
                BATErrorCode batEC = BATErrorCode.None;
                string batBuilder = string.Empty;

                if (info.Error == CallError.None)
                {
                    batEC = BATErrorCode.None;
                    BATStringBuilder.Append("Success - TransferToPC\n");
                }
                else if (info.Error == CallError.Restricted)
                {
                    batEC = BATErrorCode.RestrictedFile;
                    BATStringBuilder.Append("Can't TransferToPC - DRM File\n");
                }
                else
                {
                    batEC = BATErrorCode.Error;
                    // The ratio shows successes against the caller's requested total, for example
                    // "2/4".
                    batBuilder = string.Format("{0}/{1}", BATSuccessCount, BATTotalCount);
                    BATStringBuilder.Append("Fail - Some Files TransferToPC : " + batBuilder + "\n");
                }
                EndTest(batEC, BATStringBuilder.ToString(), BATSuccessCount, BATTotalValidFileSize);
            }//BAT Export Progress End
            else if (info.Status == CallStatus.Cancelled)
            {
                BATStringBuilder.Append("Cancel - TransferToPC\n");
                // A cancelled export reports the partial count and size gathered so far.
                EndTest(BATErrorCode.BATERROR_CANCELED, BATStringBuilder.ToString(), BATSuccessCount, BATTotalValidFileSize);
            }// BAT Transfer Cancel End
            return true;
        }

        #endregion

        public void BATAddToList(string[] fileList, string playlistName, EMediaType eMediaType)
        {
            // This builder is appended to by BATAddToListCallback for each inserted track.
            BATStringBuilder = new StringBuilder();
            if (this.Plugin.IsDispose)
            {
                BATStringBuilder.Append("\nRemove Device.\n");
                this.EndTest(BATErrorCode.NotAvailableLocation, BATStringBuilder.ToString());
                return;
            }
            if (fileList == null || fileList.Length <= 0)
            {
                BATStringBuilder.Append("\nNo file.\n");
                this.EndTest(BATErrorCode.Error, BATStringBuilder.ToString());
                return;
            }

            BATSuccessCount = 0;
            BATTotalCount = fileList.Length;
            // isAddTolist marks that playlist results come from this add-to-list action; in this
            // method it is cleared only in the else branch.
            isAddTolist = true;
            // Every source file is copied into the current connection's default folder for this
            // media type.
            string DefaultFolder = this.Plugin.DeviceHost.GetDefaultFolder(DevInfo_Current, eMediaType, true);

            if (fileList.Length > 0)
            {
                BATStringBuilder.Append("\nStart AddToList - Total : " + fileList.Length + "\n");
                foreach (string sourcePath in fileList)
                {
                    // 포스터에서 플레이리스트 Add시에만 미디어화면으로 화면진입하고 정해진 기본폴더에 다운로드후 플레이리스트 추가한다. (EURE-14849)
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                    {
                        // The playlist add is chained in the copy's completion callback. res2 is
                        // not checked, so the add is attempted whatever the copy reported, and it
                        // passes the source PC path.
                        this.Plugin.DeviceHelper.CopyFileFromPC(DefaultFolder, sourcePath, false, res2 =>
                        {
                            this.Plugin.DeviceHelper.AddTrackBATPlaylist(DevInfo_Current, playlistName, eMediaType, sourcePath, BATAddToListCallback);
                        });
                    }));
                }
            }
            else
            {
                BATStringBuilder.Append("\nNo file.\n");
                this.EndTest(BATErrorCode.Error, BATStringBuilder.ToString());
                isAddTolist = false;
            }
        }

        /// <summary>
        /// Callback of each AddTrackBATPlaylist call; it is counted and ends the test like the
        /// other BAT playlist actions.
        /// </summary>
        private bool BATAddToListCallback(CallbackInfo info)
        {
            // Only a successful insert with file info is written to the result text; every status
            // is then handed to BATPlayListCallBack.
            if (info.Status == CallStatus.INSERT_PLAYLIST_ITEM_OK && info.FileInfo != null)
            {
                this.BATStringBuilder.Append("Add To Playlist - " + info.FileInfo.Path + "\n");
            }

            return BATPlayListCallBack(info);
        }
        public void BATAddPlaylist(string playlist, BATAction action, EMediaType MediaType)
        {
            BATStringBuilder = new StringBuilder();
            // USB Post Pairing 에서는 지원 하지 않는다.
            if (!this.Plugin.DeviceHelper.CheckSupportApp(DeviceServiceEnum.Playlist))
            {
                BATStringBuilder.Append("\nNot Support Playlist.\n");
                this.EndTest(BATErrorCode.Unknown_Error, BATStringBuilder.ToString());
                return;
            }

            // Step 1. Playlist Listing
            BATPlaylistListing();
            // Step 2. Using Action 
            // Add Playlist ( it will create new list only so in case of same name, it may give error )
            if (action == BATAction.AddPlaylist)
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                {
                    // Adding a name that already exists can be reported as an error by the device.
                    this.Plugin.DeviceHelper.AddPlaylist(MediaType, playlist, BATPlayListCallBack);
                }));
            }
            // Delete Playlist
            else if (action == BATAction.DeletePlaylist)
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                {
                    this.Plugin.DeviceHelper.DeletePlaylist(EContentsType.Playlist, playlist, BATPlayListCallBack);
                }));
            }
            // Delete All Playlist
            else if (action == BATAction.DeleteAllPlaylist)
            {
                // Delete-all sends one delete per listed playlist, and BATTotalCount holds that
                // number for BATPlayListCallBack to compare against.
                BATSuccessCount = BATProgressCount = 0;
                BATTotalCount = PlaylistList.Count;
                if (BATTotalCount > 0)
                {
                    isDeleteAllPlaylist = true;
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                    {
                        foreach (IPluginPlaylist playlistinfo in PlaylistList)
                        {
                            this.Plugin.DeviceHelper.DeletePlaylist(EContentsType.Playlist, playlistinfo.Name, BATPlayListCallBack);
                        }
                    }));
                }
                else
                {
                    // An empty playlist list ends the test with NotExistPlaylist without sending
                    // any delete.
                    BATStringBuilder.Append("No Playlist\n");
                    EndTest(BATErrorCode.NotExistPlaylist, BATStringBuilder.ToString());
                }
            }
            // po Test : Add track all playlist ( it will add all playlist into this track)
            else if (action == BATAction.AddAllToPlaylist)
            {
                // BATTotalCount is built up inside the loop below rather than set in advance.
                isAddAllPlaylist = true;
                BATTotalCount = 0;
                BATSuccessCount = 0;
                string filePath = string.Empty;

                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                {
                    // Select() with no arguments returns the current rows, so deleted rows are not
                    // visited. Each row whose Name equals a playlist name is a match.
                    foreach (var row in this.ItemsTable.Select())
                    {
                        var inList = PlaylistList.Where(item => item.Name.Equals(row["Name"].ToString())).FirstOrDefault();
                        // if user has selected multiple music files then only need to insert those as per the SRS
                        if (inList != null)
                        {
                            // Matches are counted before the memory check, so a matching row
                            // stored on another memory raises the total without sending a request.
                            // For example, 3 matches with 1 elsewhere give a total of 3 but only 2
                            // adds.
                            BATTotalCount++;
                            if (!string.IsNullOrEmpty(row["POSITION"].ToString()) && row["POSITION"].ToString() == GetMemoryTypeByConn(DevInfo_Current)) // If is not in internal, donot add to list
                            {
                                filePath = row["FilePath"].ToString();
                                if (!string.IsNullOrEmpty(row["PUOID"].ToString()))
                                {
                                    filePath = GetPUOIDPath(row);
                                }

                                this.Plugin.DeviceHelper.AddTrackBATPlaylist(DevInfo_Current, inList.Name, MediaType, filePath, BATAddToListCallback);
                            }
                        }
                    }
                }));

                // Invoke has finished the loop by this point, so the count is final; with no match
                // the test ends at once as a success.
                if (BATTotalCount == 0)
                {
                    isAddAllPlaylist = false;
                    this.EndTest(BATErrorCode.None, string.Empty);
                }
            }
            else
            {
                // Any other BATAction ends the test with Error.
                BATStringBuilder.Append("\nNot BAT Action - Playlist\n");
                this.EndTest(BATErrorCode.Error, BATStringBuilder.ToString());
                return;
            }
        }// End BATAddPlaylist 

        private void BATPlaylistListing()
        {
            // The listing runs only while the wait event is null. This method never sets the field
            // back to null, so later calls return immediately and skip both the clearing and the
            // listing.
            if (_waitListPlaylistEvent == null)
            {
                isFirstListPlaylist = true;
                this._waitListPlaylistEvent = new AutoResetEvent(false);
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                {
                    if (PlaylistList != null && PlaylistList.Count > 0)
                        PlaylistList.Clear();
                    if (PlaylistItemMgr != null && PlaylistItemMgr.Count > 0)
                        PlaylistItemMgr.Clear();
                    this.Plugin.DeviceHelper.ListPlaylist(EContentsType.Playlist, BATPlayListCallBack);
                }));
                // WaitOne blocks the calling thread until some other code sets this event. Nothing
                // in this method sets it, so BATAddPlaylist does not continue until that happens.
                this._waitListPlaylistEvent.WaitOne(); // This is needed to add playlist into FirstList. or first Added playlist cannot be found
            }
        }// End BATPlaylistListing

        #endregion
    }
}
