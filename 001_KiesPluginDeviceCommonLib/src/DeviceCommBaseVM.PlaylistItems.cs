/*
 * Handles playlist items for a device view model: adding selected rows or dropped files to a user
 * playlist, showing a playlist's items in a table, removing rows when the device reports a
 * deletion, and deciding whether a file drag may drop here. An add starts with
 * SetPlaylistAddProvider, which sizes a shared progress task, and then calls InsertPlayListItem
 * once per item. Each END status seen by PlayListItemCallBack queues EndPlaylistAddProvider on the
 * dispatcher, and the task completes when Current reaches Max. Listing results go through
 * PlayListItemListingCallBack into a PlayListItemManager's cache, and BindPlaylistItemtoTable then
 * copies the matching ItemsTable rows into _PlayListItemsTable through BindingTable. State shared
 * across these calls includes _globalPlaylistAddProvider, _isPlaylistItmeListing, IsPLdeleting and
 * _PlayListItemsTable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

using GongSolutions.Wpf.DragDrop;
using Kies.Common.DeviceServiceLib.Interface;
using Kies.Common.Util;
using Kies.Interface.Device;
using Kies.Interface.Framework;
using Kies.Interface.MainUI;
using Kies.Interface.Multimedia;
using Kies.Interface.Util;
using Kies.Locale.Resources;
using Kies.MVVM;

namespace Kies.Plugin.DeviceCommonLib
{
    public abstract partial class DeviceCommBaseVM : ViewModelBase, IDropTarget, IDragSource, IDropCallBackObject, IDragInfoObject, IShowLoadingAnimation, Kies.Interface.Multimedia.IViewProperties, IViewInWindowsExplorer

    {
        #region Property

        /// <summary>
        /// The command is created on first read and then cached in _addToPlaylistCommand, so every
        /// binding gets the same RelayCommand instance.
        /// </summary>
        public ICommand AddToPlaylistCommand
        {
            get
            {
                if (_addToPlaylistCommand == null)
                {
                    _addToPlaylistCommand = new RelayCommand(AddToPlaylistCommand_Execute, AddToPlaylistCommand_CanExecute);
                }
                return _addToPlaylistCommand;
            }
        }

        /// <summary>
        /// Always returns true, so the command is always enabled; any checks happen inside
        /// AddToPlaylistCommand_Execute.
        /// </summary>
        public bool AddToPlaylistCommand_CanExecute(object sender)
        {
            return true;
        }

        /// <summary>
        /// Adds the currently selected rows to the playlist passed as the command parameter. The
        /// progress task is sized before any insert starts, so each END callback has a Max to count
        /// against.
        /// </summary>
        public void AddToPlaylistCommand_Execute(object sender)
        {
            try
            {
                if (Plugin.IsDispose)
                {
                    return;
                }

                // The command parameter must be a PluginPlaylist; any other value, or null, makes
                // the command do nothing.
                PluginPlaylist playlistTarget = sender as PluginPlaylist;
                if (playlistTarget == null)
                {
                    return;
                }               

                //Make PlaylistItemList
                IList<DataRowView> PlaylistItemList = new List<DataRowView>();
                // The selection is copied into a separate list, so the count handed to the
                // progress task and the rows inserted below come from the same snapshot.
                foreach (DataRowView aItem in SelectedItems)
                {
                    PlaylistItemList.Add(aItem);
                }

                SetPlaylistAddProvider(PlaylistItemList.Count);

                // The loading animation is only switched on for these three connection modes; in
                // other modes it is left as it is.
                if (ConMode == ConnectionMode.WLAN || ConMode == ConnectionMode.CONN_MTP || ConMode == ConnectionMode.CONN_INTERNAL)
                {
                    ShowLoadingAnimation = true;
                }

                // The target playlist's cached item list is emptied and flagged for refresh.
                // itemAdd is true, so the playlist is marked as having items whatever the count.
                if(PlaylistItemMgr!=null)
                ClearPlaylistItemMgr(FindPlaylistItemMgr(playlistTarget.Name, PlaylistFindType.Name), PlaylistItemList.Count, true);

                foreach (DataRowView aItem in PlaylistItemList)
                {
                    // Each row's "Position" column value is passed along with the row and the
                    // playlist name.
                    InsertPlayListItem(aItem.Row, aItem.Row["Position"].ToString(), playlistTarget.Name);
                }
            }
            catch (Exception ex)
            {
                THNRLogger.Log(ex.Message);
            }
        }

        /// <summary>
        /// Collects one playlist's items reported by the device. Returns true for a callback
        /// without an error, and false when disposed, on an error, or when an exception is caught.
        /// </summary>
        private bool PlayListItemListingCallBack(CallbackInfo info)
        {
            try
            {
                if (Plugin.IsDispose)
                {
                    return false;
                }

                if (info.Error == CallError.None)
                {
                    // For NONDATA callbacks, ErrorMessage carries the playlist name and is used as
                    // the key to find that playlist's manager.
                    if (info.Status == CallStatus.NONDATA)
                    {
                        // Receiving items marks the cache as current (IsNeedUpdate false) and
                        // non-empty.
                        PlayListItemManager PlaylistMgr = FindPlaylistItemMgr(info.ErrorMessage, PlaylistFindType.Name);
                        PlaylistMgr.IsNeedUpdate = false;
                        PlaylistMgr.IsHaveItem = true;

                        PlayListItem itemGetFromDevice;

                        // WLAN connections identify items by PUOID and other modes by file path.
                        // BindingTable later expects the same kind of key.
                        if (ConMode == ConnectionMode.WLAN)
                        {
                            itemGetFromDevice = new PlayListItem(info.FileInfo.PUOID, string.Empty);
                            PlaylistMgr.iteminPlaylist.Add(itemGetFromDevice);
                        }
                        else
                        {
                            itemGetFromDevice = new PlayListItem(info.FileInfo.Path, string.Empty);
                            PlaylistMgr.iteminPlaylist.Add(itemGetFromDevice);
                        }
                    }
                    else if (info.Status == CallStatus.END)
                    {
                        // The listing flag and the animation are only reset when a listing was
                        // marked as running, so an END from some other operation leaves the
                        // animation alone.
                        if (_isPlaylistItmeListing)
                        {
                            _isPlaylistItmeListing = false;
                            ShowLoadingAnimation = false;
                        }

                        // The table binding is posted to the UI dispatcher. SelectedPlaylist is
                        // read when the action runs, not when END arrives.
                        Application.Current.Dispatcher.BeginInvoke
                            (DispatcherPriority.Normal, new Action(
                                () =>
                                {
                                    if(SelectedPlaylist!=null)
                                        BindPlaylistItemtoTable(SelectedPlaylist.Name);
                                }
                                ));
                    }

                    // A callback without an error returns true whatever its status, including
                    // statuses this method ignores.
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                THNRLogger.Log(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Copies every cached item of the named playlist into the playlist table by way of
        /// SetPlayListView. A null or empty name does nothing.
        /// </summary>
        private void BindPlaylistItemtoTable(string PlaylistName)
        {
            if (string.IsNullOrEmpty(PlaylistName))
                return;
            PlayListItemManager PlaylistMgr = FindPlaylistItemMgr(PlaylistName, PlaylistFindType.Name);
            // SetContentsInfo is called only after the table actually holds rows, so an empty
            // result leaves the contents info unchanged.
            if (PlaylistMgr.iteminPlaylist != null)
            {
                foreach (PlayListItem aItem in PlaylistMgr.iteminPlaylist)
                {
                    SetPlayListView(aItem.ID);
                }

                if (_PlayListItemsTable != null && _PlayListItemsTable.Rows.Count > 0)
                    SetContentsInfo();
            }
        }

        /// <summary>
        /// Empties a playlist manager's item cache and marks it for refresh. For a removal (itemAdd
        /// false), IsHaveItem becomes false only when the removed count equals the cached count:
        /// with 5 cached, removing 5 gives false and removing 3 gives true.
        /// </summary>
        private void ClearPlaylistItemMgr(PlayListItemManager PlaylistManager, int itemCount, bool itemAdd)
        {
            if (PlaylistManager == null || PlaylistManager.iteminPlaylist == null)
                return;

            PlaylistManager.IsNeedUpdate = true;

            if (itemAdd)
            {
                PlaylistManager.IsHaveItem = true;
            }
            else
            {
                if (PlaylistManager.iteminPlaylist.Count == itemCount)
                    PlaylistManager.IsHaveItem = false;
                else
                    PlaylistManager.IsHaveItem = true;
            }

            // The cache is cleared in every case, once the flags have been set from its old count.
            PlaylistManager.iteminPlaylist.Clear();
        }

        /// <summary>
        /// Handles the device's responses for playlist item operations. NONDATA adds a row to the
        /// view, NOTIFY reports one deleted file, and END closes an add or a listing. An error
        /// still advances the shared add progress, so a failed item does not leave the progress
        /// task stuck short of Max.
        /// </summary>
        private bool PlayListItemCallBack(CallbackInfo info)
        {
            try
            {
                if (Plugin.IsDispose)
                {
                    return false;
                }

                if (info.Error == CallError.None)
                {
                    // BEGIN is only logged and changes nothing.
                    if (info.Status == CallStatus.BEGIN)
                    {
                        Kies.Common.Util.THNRLogger.Log("Create PlayList", LOG_LEVEL.INFO);
                    }
                    else if (info.Status == CallStatus.NONDATA)
                    {
                        // As in the listing callback, WLAN keys by PUOID and other modes key by
                        // path.
                        if (ConMode == ConnectionMode.WLAN)
                        {
                            SetPlayListView(info.FileInfo.PUOID);
                        }
                        else
                        {
                            SetPlayListView(info.FileInfo.Path);
                        }
                    }
                    else if (info.Status == Kies.Interface.Device.CallStatus.NOTIFY)//파일 삭제에 대한 callback.
                    {
                        // A deleted row is removed from the view only when the playlist being
                        // deleted from is the one on screen; otherwise only the progress advances.
                        if (SelectedPlaylist != null)
                        {
                            if (_deleteFileTargetPlaylistName == SelectedPlaylist.Name)
                            {
                                if (ConMode == ConnectionMode.WLAN)
                                    DeletePlayListView(info.FileInfo.PUOID);
                                else
                                    DeletePlayListView(info.FileInfo.Path);
                            }
                        }

                        // Deletion progress lives in the provider carried by the callback, not in
                        // _globalPlaylistAddProvider. With Max 3 the text goes "  1/3", "  2/3", "
                        // 3/3", and the third notification finishes the task.
                        if (info.Provider != null)
                        {
                            info.Provider.Current += 1;

                            info.Provider.UnitFormat = "  " + info.Provider.Current + "/" + info.Provider.Max;
                            // Completion is tested with equality, so the finishing block runs
                            // once, on the notification that makes Current equal Max.
                            if (info.Provider.Current == info.Provider.Max)
                            {
                                if (MyContentsType == EContentsType.Music)
                                {
                                    info.Provider.Title = string.Format(Res.MSG_DevPLItemDeleteComplete, CheckedDeviceName, Res.MNU_Music);
                                }
                                else if (MyContentsType == EContentsType.Photo)
                                {
                                    info.Provider.Title = string.Format(Res.MSG_DevPLItemDeleteComplete, CheckedDeviceName, Res.MNU_Photo);
                                }
                                else if (MyContentsType == EContentsType.Video)
                                {
                                    info.Provider.Title = string.Format(Res.MSG_DevPLItemDeleteComplete, CheckedDeviceName, Res.MNU_Video);
                                }
                                else if (MyContentsType == EContentsType.EBook)
                                {
                                    info.Provider.Title = string.Format(Res.MSG_DevPLItemDeleteComplete, CheckedDeviceName, Res.MNU_EBOOK);
                                }
                                else if (MyContentsType == EContentsType.Ringtone)
                                {
                                    info.Provider.Title = string.Format(Res.MSG_DevPLItemDeleteComplete, CheckedDeviceName, Res.MNU_Ringtones);
                                }
                                // Clearing IsPLdeleting lets a later END refresh the contents info
                                // again. AcceptChanges commits the removed rows in the table.
                                IsPLdeleting = false;
                                ShowLoadingAnimation = false;
                                _PlayListItemsTable.AcceptChanges();
                                info.Provider.Complete();
                                Plugin.PluginHost.ProgressManager.DeRegisterTask(info.Provider);
                            }
                        }
                    }
                    else if (info.Status == CallStatus.END)
                    {
                        // While an add is in progress, each END counts as one finished item. The
                        // step runs on the dispatcher, so the provider's counters are only changed
                        // on the UI thread.
                        if (_globalPlaylistAddProvider != null)
                        {
                            Application.Current.Dispatcher.BeginInvoke
                        (new NoParamTimerDelegete(EndPlaylistAddProvider));
                        }
                        else
                        {
                            // With no add in progress, END closes a listing and refreshes the
                            // contents info. The refresh is skipped while a deletion is running,
                            // because the NOTIFY branch handles that case.
                            if (_isPlaylistItmeListing)
                            {
                                _isPlaylistItmeListing = false;
                                ShowLoadingAnimation = false;
                            }
                            Kies.Common.Util.THNRLogger.Log("PlayList_End", LOG_LEVEL.INFO);

                            if (_PlayListItemsTable != null)
                            {
                                if (!IsPLdeleting)
                                    SetContentsInfo();
                            }
                        }
                    }

                    return true;
                }
                else
                {
                    // An error is counted as a finished item too, so a batch containing a failure
                    // can still reach Max and close. Without an add in progress only the animation
                    // is turned off.
                    if (_globalPlaylistAddProvider != null)
                    {
                        Application.Current.Dispatcher.BeginInvoke
                    (new NoParamTimerDelegete(EndPlaylistAddProvider));
                    }
                    else
                    {
                        ShowLoadingAnimation = false;
                    }

                    return false;
                }

            }
            catch (Exception ex)
            {
                THNRLogger.Log(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Registers the add progress task, or enlarges the one already running. A new batch of 4
        /// starts with Current 0, Max 4 and text "  1/4". If 1 item is done when a batch of 2
        /// arrives, Max becomes 6 and the text reads "  2/6".
        /// </summary>
        private void SetPlaylistAddProvider(int nMax)
        {
            try
            {
                if (Plugin.IsDispose)
                {
                    return;
                }

                // One provider is shared across batches. A second add before the first finishes
                // extends Max, so the remaining END callbacks of both batches are counted together.
                bool isNewBatch = _globalPlaylistAddProvider == null;
                if (isNewBatch)
                    _globalPlaylistAddProvider = new Kies.Interface.MainUI.TaskProvider();
                _globalPlaylistAddProvider.Min = 0;
                if (isNewBatch)
                    _globalPlaylistAddProvider.Current = 0;
                _globalPlaylistAddProvider.IsShowValue = false;
                _globalPlaylistAddProvider.IsShowAbortButton = false;
                _globalPlaylistAddProvider.Max = isNewBatch ? nMax : _globalPlaylistAddProvider.Max + nMax;

                // The text shows Current + 1, which is the number of the item being worked on, not
                // the count already finished.
                _globalPlaylistAddProvider.UnitFormat = "  " + (_globalPlaylistAddProvider.Current + 1) + "/" + _globalPlaylistAddProvider.Max;
                _globalPlaylistAddProvider.Title = string.Format(Res.MSG_DevPLItemAdding, CheckedDeviceName, GetPlaylistContentsName());
                // The task is registered with the progress manager only when it is created, so a
                // batch that extends it is not registered twice.
                if (isNewBatch)
                    Plugin.PluginHost.ProgressManager.RegisterTask(_globalPlaylistAddProvider);
            }
            catch (Exception ex)
            {
                THNRLogger.Log(ex.Message);
            }
        }

        /// <summary>
        /// Any contents type not listed here, Music included, maps to the music label.
        /// </summary>
        private string GetPlaylistContentsName()
        {
            if (MyContentsType == EContentsType.Photo)
                return Res.MNU_Photo;
            if (MyContentsType == EContentsType.Video)
                return Res.MNU_Video;
            if (MyContentsType == EContentsType.EBook)
                return Res.MNU_EBOOK;
            if (MyContentsType == EContentsType.Ringtone)
                return Res.MNU_Ringtones;
            return Res.MNU_Music;
        }

        /// <summary>
        /// Counts one finished add. When Current reaches Max, the task is completed and
        /// deregistered, and the field is set to null so the next SetPlaylistAddProvider starts a
        /// new batch.
        /// </summary>
        private void EndPlaylistAddProvider()
        {
            try
            {
                if (Plugin.IsDispose)
                {
                    return;
                }

                // Each call adds exactly one, so every item in a batch has to produce exactly one
                // call (END, error, or not found on drop) for the task to finish.
                _globalPlaylistAddProvider.Current += 1;
                _globalPlaylistAddProvider.UnitFormat = "  " + _globalPlaylistAddProvider.Current + "/" + _globalPlaylistAddProvider.Max;
                if (_globalPlaylistAddProvider.Current == _globalPlaylistAddProvider.Max)
                {
                    ShowLoadingAnimation = false;
                    _globalPlaylistAddProvider.Title = string.Format(Res.MSG_DevPLItemAddComplete, CheckedDeviceName, GetPlaylistContentsName()); ;
                    _globalPlaylistAddProvider.Complete();
                    Plugin.PluginHost.ProgressManager.DeRegisterTask(_globalPlaylistAddProvider);
                    _globalPlaylistAddProvider = null;
                }
            }
            catch (Exception ex)
            {
                THNRLogger.Log(ex.Message);
            }
        }

        /// <summary>
        /// Trims the key and looks its row up to add to the playlist table. IsPUOID is passed as
        /// true, but BindingTable only searches by PUOID when the connection is WLAN.
        /// </summary>
        private void SetPlayListView(string FullPath)
        {
            FullPath = FullPath.Trim();
            BindingTable(FullPath, true);   // for Playlist Add
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted DataTable.Select literal:
        /// it's becomes it''s. Null is treated as an empty string.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            return (value ?? string.Empty).Replace("'", "''");
        }

        /// <summary>
        /// Removes the playlist table row that matches the key reported by the device. The key is
        /// resolved in the same way BindingTable resolves it, so that it finds the row that method
        /// added.
        /// </summary>
        private void DeletePlayListView(string FullPath)
        {
            try
            {
                if (Plugin.IsDispose)
                {
                    return;
                }

                DataRow DataRow = null;

                // PUOID-keyed modes search with a filter expression and take the first match. With
                // no match nothing is removed.
                if (ConMode == ConnectionMode.WLAN || ConMode == ConnectionMode.CONN_WIFI_P2P)
                {
                    DataRow[] rows = _PlayListItemsTable.Select("PUOID='" + EscapeFilterValue(FullPath) + "'");
                    int count = rows.GetLength(0);
                    if (count != 0)
                        DataRow = rows[0];
                }
                else if (ConMode == ConnectionMode.CONN_USB || ConMode == ConnectionMode.CONN_WIFI_SOFTAP)// FullPath is Uri
                {
                    // The profile value decides how the path is turned into the table's (path,
                    // memory type) key. Only the exact string "2.1" takes the prefix-based branch.
                    string ver = Plugin.DeviceHelper.Device.GetPropertyValueFromProfile("Contents", 131105);

                    if (ver != null && ver == "2.1")
                    {
                        string memoryType = string.Empty;
                        string path = string.Empty;

                        // An "external\" or "internal\" marker is removed and replaced by that
                        // storage's drive. The whole path is lowercased as this happens, so the
                        // resulting key is lowercase.
                        if (FullPath.ToLower().Contains("external\\"))
                        {
                            FullPath = FullPath.ToLower().Replace("external\\", "");
                            FullPath.Trim();

                            memoryType = "out_add1";
                            path = string.Format("{0}{1}", DevInfo_External.Drive, FullPath);
                        }
                        else if (FullPath.ToLowerInvariant().Contains("internal\\"))
                        {
                            FullPath = FullPath.ToLowerInvariant().Replace("internal\\", "");
                            FullPath.Trim();

                            memoryType = "in";
                            path = string.Format("{0}{1}", DevInfo_Internal.Drive, FullPath);
                        }

                        else
                        {
                            // Without a marker, everything up to and including the first backslash
                            // is compared with the internal drive. Any other drive is treated as
                            // external.
                            string Drive = string.Empty;
                            int pos = FullPath.IndexOf(@"\");
                            Drive = FullPath.Remove(pos + 1);
                            if (Drive == DevInfo_Internal.Drive)
                                memoryType = "in";
                            else
                                memoryType = "out_add1";
                            path = FullPath;
                        }
                        // Rows.Find with two values looks up a two-column primary key, here the
                        // path and the memory type.
                        DataRow = _PlayListItemsTable.Rows.Find(new object[] { path, memoryType });
                    }
                    else
                    {
                        // Remove(2) keeps the first two characters of the drive, so "E:\" becomes
                        // "E:", which is then joined to the device path. The internal storage is
                        // tried first, then the external one.
                        DataRow = _PlayListItemsTable.Rows.Find(new object[] { string.Format("{0}{1}", DevInfo_Internal.Drive.Remove(2), FullPath), "in" });
                        if (DataRow == null)
                        {
                            DataRow = _PlayListItemsTable.Rows.Find(new object[] { string.Format("{0}{1}", DevInfo_External.Drive.Remove(2), FullPath), "out_add1" });
                        }
                    }



                }
                else
                {
                    // Other modes key the rows by the full path, as BindingTable finds them.
                    DataRow = _PlayListItemsTable.Rows.Find(new object[] { FullPath, "in" }) ?? _PlayListItemsTable.Rows.Find(new object[] { FullPath, "out_add1" });
                }
                // When no row matches, the table is left unchanged.
                if (DataRow != null)
                    _PlayListItemsTable.Rows.Remove(DataRow);
            }
            catch (System.Exception ex)
            {
                THNRLogger.Log(ex.Message);
            }
        }

        /// <summary>
        /// Finds the row in ItemsTable for a device key and appends a copy of it to
        /// _PlayListItemsTable. The key is matched by PUOID on WLAN, by path in other non-USB
        /// modes, and by a drive-prefixed path with memory type on USB and SoftAP.
        /// </summary>
        void BindingTable(string FullPath, bool IsPUOID)
        {
            if (Plugin.IsDispose) return;
            DataRow DataRow = null;
            if (ConMode != ConnectionMode.CONN_USB && ConMode != ConnectionMode.CONN_WIFI_SOFTAP)        // Searching DataRow fro playlist
            {
                // Only WLAN uses the PUOID filter. The other modes in this branch look up the key
                // as a path, trying internal storage first and then external.
                if (IsPUOID && ConMode == ConnectionMode.WLAN)
                {
                    DataRow[] rows = ItemsTable.Select("PUOID='" + EscapeFilterValue(FullPath) + "'");
                    int count = rows.GetLength(0);
                    if (count != 0)
                        DataRow = rows[0];
                }
                else
                {
                    DataRow = ItemsTable.Rows.Find(new object[] { FullPath, "in" });
                    if (DataRow == null)
                    {
                        DataRow = ItemsTable.Rows.Find(new object[] { FullPath, "out_add1" });
                    }
                }
            }
            else if (ConMode == ConnectionMode.CONN_USB || ConMode == ConnectionMode.CONN_WIFI_SOFTAP)
            {
                // Uses the same profile value and key rules as DeletePlayListView, but here it
                // returns early when the storage named by the marker is absent.
                string ver = Plugin.DeviceHelper.Device.GetPropertyValueFromProfile("Contents", 131105);


                if (ver != null && ver == "2.1")
                {
                    string memoryType = string.Empty;
                    string path = string.Empty;

                    if (FullPath.ToLower().Contains("external\\"))
                    {
                        if (DevInfo_External == null)
                            return;
                        FullPath = FullPath.ToLower().Replace("external\\", "");
                        FullPath.Trim();

                        memoryType = "out_add1";
                        path = string.Format("{0}{1}", DevInfo_External.Drive, FullPath);
                    }
                    else if (FullPath.ToLowerInvariant().Contains("internal\\"))
                    {
                        if (DevInfo_Internal == null)
                            return;
                        FullPath = FullPath.ToLowerInvariant().Replace("internal\\", "");
                        FullPath.Trim();

                        memoryType = "in";
                        path = string.Format("{0}{1}", DevInfo_Internal.Drive, FullPath);
                    }

                    else
                    {
                        // If the first segment is not the internal drive, or the internal storage
                        // is missing, the path counts as external.
                        string Drive = string.Empty;
                        int pos = FullPath.IndexOf(@"\");
                        Drive = FullPath.Remove(pos + 1);
                        if (DevInfo_Internal != null && Drive == DevInfo_Internal.Drive)
                            memoryType = "in";
                        else
                            memoryType = "out_add1";
                        path = FullPath;
                    }
                    DataRow = ItemsTable.Rows.Find(new object[] { path, memoryType });
                }
                else
                {
                    // Remove(2) keeps the drive letter and colon. The external storage is only
                    // tried when it exists.
                    DataRow = ItemsTable.Rows.Find(new object[] { string.Format("{0}{1}", DevInfo_Internal.Drive.Remove(2), FullPath), "in" });

                    if (DataRow == null)
                    {
                        if (DevInfo_External != null)
                        {
                            DataRow = ItemsTable.Rows.Find(new object[] { string.Format("{0}{1}", DevInfo_External.Drive.Remove(2), FullPath), "out_add1" });
                        }
                    }
                }
            }

            if (DataRow != null)
            {
                try
                {
                    // The values are added by position, so this column order must match the column
                    // order of _PlayListItemsTable.
                    _PlayListItemsTable.Rows.Add(new object[] {DataRow["IsListing"],DataRow["LinkError"],DataRow["PlayState"], DataRow["FileName"],DataRow["FileSize"],
                                                                                DataRow["Title"],DataRow["Artist"],DataRow["Album"],DataRow["Genre"],DataRow["PlayTime"],
                                                                                DataRow["Position"],DataRow["FilePath"],DataRow["OriPlayTime"],DataRow["VolumeInfo"],DataRow["PUOID"]});
                }
                catch (Exception e)
                {
                    // Any exception from Rows.Add is swallowed, for example a constraint violation
                    // when the row is already there, so that item simply does not appear.
                    e.ToString();
                }

            }
        }

        /// <summary>
        /// Returns the id without its last '$' and what follows: "ABC$1" becomes "ABC". If there is
        /// no '$', or the only '$' is at index 0, the id is returned unchanged.
        /// </summary>
        string GetHardwareID(string hardwareID)
        {
            string strRet = hardwareID;
            int nPos = hardwareID.LastIndexOf('$');

            if (nPos > 0)
            {
                strRet = hardwareID.Substring(0, nPos);
            }

            return strRet;
        }

        /// <summary>
        /// An empty hook that derived view models can override.
        /// </summary>
        protected virtual void SetStatusBarInfo()
        {

        }

        /// <summary>
        /// Reorders PlaylistList by playlist type in descending order, with names ascending within
        /// each type.
        /// </summary>
        public void PlaylistSort()
        {
            if (Plugin.IsDispose)
            {
                return;
            }
            // The second call is a new sort, not ThenBy. Because LINQ ordering is stable, the name
            // order from the first sort remains as the tiebreaker inside each type.
            IOrderedEnumerable<IPluginPlaylist> sortedList = PlaylistList.OrderBy(x => x.Name).OrderByDescending(x => (int)x.PlaylistType);
            // The query is lazy and reads PlaylistList, so the result is copied out before the
            // list is cleared; clearing first would leave nothing to sort.
            ObservableCollection<IPluginPlaylist> sortedList_ = new ObservableCollection<IPluginPlaylist>();
            foreach (IPluginPlaylist item in sortedList)
            {
                IPluginPlaylist newitem = item;
                sortedList_.Add(newitem);
            }
            // Clearing and refilling the same collection keeps the instance that views are bound
            // to.
            PlaylistList.Clear();
            foreach (IPluginPlaylist item in sortedList_)
            {
                IPluginPlaylist newitem = item;
                PlaylistList.Add(newitem);
            }
        }

        /// <summary>
        /// Handles files dropped on a playlist. Files from another plugin are transferred to the
        /// device and tagged with the playlist name. Files already on the device are matched in
        /// ItemsTable and inserted one by one, with the shared add progress counting each of them.
        /// </summary>
        public void Drop(DropInfo dropInfo, Kies.Interface.Framework.IPluginPlaylist playlist)
        {
            try
            {
                if (Plugin.IsDispose)
                {
                    return;
                }
                // for USER_PL
                bool isUserPlaylist = playlist.PlaylistType == EPlaylistType.USER_PL;

                // Only the user's playlists (USER_PL) accept drops. A drag that started and ends in
                // the same visual is ignored.
                if (isUserPlaylist)
                {
                    // A drop is handled when there is no drag info or when the drag came from a
                    // different visual; otherwise it is ignored.
                    if (dropInfo.DragInfo == null || dropInfo.DragInfo.VisualSource != dropInfo.VisualTarget)
                    {
                        DataObject dataObject = dropInfo.Data as DataObject;
                        if (dataObject != null && dataObject.ContainsFileDropList())
                        {
                            _arrDropFiles = new string[dataObject.GetFileDropList().Count];
                            dataObject.GetFileDropList().CopyTo(_arrDropFiles, 0);

                            // When this plugin is not the current one in the plugin tree, the drop
                            // counts as external and takes the transfer path instead of inserting
                            // existing rows.
                            if (Plugin.PluginHost.PluginTree.CurrentPlugin != Plugin)  // PLayList
                            {
                                ExternalPlayListTitle = playlist.Name;
                                PlayListExternalDND = true;
                                SetPerformance(PerformanceType.PC2Device, true, false);
                                TransferDeviceASyncParam localParamForPlayList = null;

                                // Internal storage is the transfer target when it exists;
                                // otherwise external storage is used.
                                if (DevInfo_Internal != null)
                                {
                                    localParamForPlayList = new TransferDeviceASyncParam(DevInfo_Internal, _arrDropFiles, Callback_Progress);
                                }
                                else
                                {
                                    localParamForPlayList = new TransferDeviceASyncParam(DevInfo_External, _arrDropFiles, Callback_Progress);
                                }

                                localParamForPlayList.SetPlayListName(playlist.Name);
                                Plugin.DeviceHelper.TransferToDevice(localParamForPlayList, TransferDeviceASyncFlag.CHECK_CONTENT_TYPE | TransferDeviceASyncFlag.SHOW_NOTIFY_MSG_ACTION);

                                PlayListItemManager PlaylistMgr = FindPlaylistItemMgr(playlist.Name, PlaylistFindType.Name);
                                // Only the refresh flag is set here; the transfer itself does not
                                // touch the progress task or the cache.
                                if (PlaylistMgr != null) PlaylistMgr.IsNeedUpdate = true;
                            }
                            else
                            {
                                // The progress task is sized by the number of dropped paths, and
                                // each path below ends in exactly one insert or one
                                // EndPlaylistAddProvider call.
                                SetPlaylistAddProvider(_arrDropFiles.GetLength(0));


                                string memoryType = string.Empty;
                                // Unlike the command path, the animation is shown in every mode
                                // except SoftAP and USB.
                                if (ConMode != ConnectionMode.CONN_WIFI_SOFTAP && ConMode != ConnectionMode.CONN_USB)
                                {
                                    ShowLoadingAnimation = true;
                                }
                                // When PlaylistItemMgr is null memoryType starts empty, so the
                                // first lookup matches nothing and the toggle below goes on to
                                // "in". A file found under neither memory type still counts as
                                // done for the progress.
                                if(PlaylistItemMgr!=null)
                                {
                                    ClearPlaylistItemMgr(FindPlaylistItemMgr(playlist.Name, PlaylistFindType.Name), 0, true);

                                    if (UseViewEMemoryType == EMemoryType.External_Add1)
                                        memoryType = "out_add1";
                                    else
                                        memoryType = "in";

                                }

                                #region Drag & Drop
                                foreach (string FullPath in _arrDropFiles)
                                {
                                    // A lookup needs the exact (path, memory type) primary key.
                                    // The memory type starts from the storage the view is showing.
                                    DataRow item = ItemsTable.Rows.Find(new object[] { FullPath, memoryType });
                                    if (item != null)
                                    {
                                        InsertPlayListItem(item, item["Position"].ToString(), playlist.Name);
                                    }
                                    else    // Drop folder in folder.
                                    {
                                        // After a miss, the other memory type is tried. The
                                        // switched value carries over to the next file: if file A
                                        // is found only under "out_add1", file B is first looked
                                        // up under "out_add1".
                                        if (memoryType == "in")
                                            memoryType = "out_add1";
                                        else
                                            memoryType = "in";
                                        item = ItemsTable.Rows.Find(new object[] { FullPath, memoryType });
                                        if (item != null)
                                        {
                                            InsertPlayListItem(item, item["Position"].ToString(), playlist.Name);
                                        }
                                        else
                                        {
                                            EndPlaylistAddProvider();
                                        }
                                    }
                                }
                                #endregion
                            }
                        }
                    }
                }
                else//Not Support
                {
                    // Drops on any other playlist type are refused by setting the drop effect to
                    // None.
                    if (dropInfo != null)
                        dropInfo.Effects = DragDropEffects.None;
                }
            }
            catch (Exception ex)
            {
                THNRLogger.Log(ex.Message);
            }
        }

        /// <summary>
        /// Replaces the download progress task with a new one with Max 100 and an abort button, and
        /// clears the old task's Aborted handler first. The new task is not registered with the
        /// progress manager here.
        /// </summary>
        public void SetDownloadProvider(string title)
        {
            // The flag is set true here; the Aborted handler sets it false.
            bAbortDownload = true;

            if(_taskProviderForMTP != null)
            {
                _taskProviderForMTP.Aborted -= _taskProviderForMTP_Aborted;
                _taskProviderForMTP = null;
            }
            if(_taskProviderForMTP == null)
                _taskProviderForMTP = new TaskProvider();

            _taskProviderForMTP.Title = title;
            _taskProviderForMTP.Max = 100;
            _taskProviderForMTP.IsShowAbortButton = true;
            // The handler is attached after the old task's handler has been removed, so only the
            // current task can call it.
            _taskProviderForMTP.Aborted += _taskProviderForMTP_Aborted;
        }

        /// <summary>
        /// Sets the final title when one is given and removes the Aborted handler. The task stays
        /// in the field.
        /// </summary>
        public void EndDownloadProvider(string Title)
        {
            if (_taskProviderForMTP != null)
            {
                if(!string.IsNullOrEmpty(Title))
                    _taskProviderForMTP.Title = Title;
                _taskProviderForMTP.Aborted -= _taskProviderForMTP_Aborted; 
            }
        }

        /// <summary>
        /// Builds a cancel message for Music, Video or Photo. For other types the message stays
        /// empty, so EndDownloadProvider keeps the existing title.
        /// </summary>
        public void _taskProviderForMTP_Aborted(ITaskProvider obj)
        {
            bAbortDownload = false;             //현재 다운로드 중지.
            string msg = string.Empty;

            if (MyContentsType == EContentsType.Music)
            {
                msg = string.Format(Res.MSG_CancelPodcast, Res.MNU_Music + " " + Res.MNU_PlayBack);
            }
            else if (MyContentsType == EContentsType.Video)
            {
                msg = string.Format(Res.MSG_CancelPodcast, Res.MNU_Video + " " + Res.MNU_PlayBack);
            }
            else if (MyContentsType == EContentsType.Photo)
            {
                msg = string.Format(Res.MSG_CancelPodcast, Res.MNU_Photoview);
            }
            EndDownloadProvider(msg);
        }

        /// <summary>
        /// Passes an empty title, so the task keeps its current title and only the abort handler is
        /// detached.
        /// </summary>
        public void _taskProviderForMTP_Completed(ITaskProvider obj)
        {
            EndDownloadProvider(string.Empty);
        }

        /// <summary>
        /// Music,Video,Image Plugin에서 사용함.
        /// </summary>
        /// <param name="path">D&D된 파일(디렉토리) 경로</param>
        /// <returns>media정보가 있는지.</returns>
        protected bool CheckIsMediaFile(string path)
        {
            // Returns false when disposed. Otherwise the result is true when the type reported for
            // the path has any of the five listed media flags set.
            if (Plugin.IsDispose)
            {
                return false;
            }
            int ret = 0;

            EMediaType mtype = Plugin.DeviceHelper.RetrieveFileMediaType(path);

            ret += ((mtype & EMediaType.Video) > 0) ? 1 : 0;
            ret += ((mtype & EMediaType.Music) > 0) ? 1 : 0;
            ret += ((mtype & EMediaType.Image) > 0) ? 1 : 0;
            ret += ((mtype & EMediaType.Document) > 0) ? 1 : 0;
            ret += ((mtype & EMediaType.SEC_VIDEO) > 0) ? 1 : 0;

            return ret > 0;
        }
        #endregion
        

        #region Drag
        /// <summary>
        /// Decides the drag effect over this view. Podcast and phonebook data are passed to the
        /// plugin of the same name. Files are accepted when any of them is a directory or a valid
        /// media type, and otherwise the effect is set to None.
        /// </summary>
        public void DragOver(DropInfo dropInfo)
        {
            if (Plugin.IsDispose)
            {
                return;
            }

            //Music, image, Video, EBook, Ringtone
            DataObject data = dropInfo.Data as DataObject;
            bool dropEnabled = false;

            if (data == null)
            {
                return;
            }
            PodcastDataObject podcastData = data.GetData(PodcastDataObject.DataObjectKey) as PodcastDataObject;
            Kies.Interface.Multimedia.Podcast.SendPodcastChannel podcastChannel = data.GetData(typeof(Kies.Interface.Multimedia.Podcast.SendPodcastChannel)) as Kies.Interface.Multimedia.Podcast.SendPodcastChannel;
            // The podcast plugin is found by comparing names with the localized menu title. If no
            // plugin matches, the code goes on to the file checks below.
            if ((podcastData != null) || (podcastChannel != null))
            {
                if (Plugin.DeviceHelper.CheckSupportApp(DeviceServiceEnum.CONTENTS_PODCAST))
                {
                    foreach (IDevicePlugin plugin in Plugin.DeviceHost.DevicePluginList)
                    {
                        IPlugin podcastPlugin = plugin as IPlugin;
                        if (podcastPlugin.PluginName.Equals(Res.MNU_PodcastMainTitle))
                        {
                            podcastPlugin.DragOver(dropInfo);
                            return;


                        }
                    }
                }
            }
            else
            {
                if (data != null)
                {
                    IDragInfoObject pdragInfo = data.GetData(typeof(IDragInfoObject)) as IDragInfoObject;
                    if (pdragInfo != null)
                    {
                        // Phonebook drags are recognised by the namespace of the drag object's
                        // runtime type. As with podcasts, no match falls through to the file
                        // checks.
                        if (pdragInfo.GetType().Namespace == "Kies.Plugin.Phonebook")
                        {
                            if (Plugin.DeviceHelper.CheckSupportApp(DeviceServiceEnum.CONTENTS_PHONEBOOK))
                            {
                                foreach (IDevicePlugin plugin in Plugin.DeviceHost.DevicePluginList)
                                {
                                    IPlugin newPlugin = plugin as IPlugin;
                                    if (newPlugin.PluginName.Equals(Res.MNU_Phonebook))
                                    {
                                        newPlugin.DragOver(dropInfo);
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // When the data carries this option set to false, the drag is accepted without
            // checking the contents type, and the file list is not inspected.
            if (data.GetDataPresent(DragDropOptions.IsCheckContentsType.Name))
            {
                bool isCheckContentsType = (bool)data.GetData(DragDropOptions.IsCheckContentsType.Name);

                if (!isCheckContentsType)
                {
                    Plugin.PluginHost.DragDropHelper.OnFileDragOver(dropInfo, Plugin.PluginHost.FileFormatManager);
                    return;
                }
            }           

            System.Collections.Specialized.StringCollection listFilePath = data.GetFileDropList();

            // The scan stops at the first directory or valid media file, so one acceptable entry
            // enables the whole drop.
            foreach (string path in listFilePath)
            {
                //1. Directory Check
                if (Directory.Exists(path))
                {
                    dropEnabled = true;
                    break;
                }

                // The drop counts as physical files unless the target's string form names the
                // multi-drag list view control. This value is passed to the media type check.
                bool isPhysicalFile = !dropInfo.ActualDropTarget.ToString().Contains("Kies.UI.Controls.MultiDragListView");

                //2. MediaType check
                if (IsValidMediaType(path, isPhysicalFile))
                {
                    dropEnabled = true;
                    break;
                }
            }

            // An accepted drag is passed on together with this view's contents type.
            if (dropEnabled)
                Plugin.PluginHost.DragDropHelper.OnFileDragOver(dropInfo, Plugin.PluginHost.FileFormatManager, MyContentsType);
            else
                dropInfo.Effects = DragDropEffects.None;
        }

        #endregion
    }
}
