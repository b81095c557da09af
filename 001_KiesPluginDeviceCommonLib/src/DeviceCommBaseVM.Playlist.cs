/*
 * Manages the playlist side of a device view model and the View-menu state that goes with it. The
 * pieces are commands to switch between list and thumbnail view, to create, delete, rename and
 * export playlists, and to build the menu items used to add a selection to a user playlist.
 * Create, delete and rename calls go through Plugin.DeviceHelper with PlayListProcCallBack as
 * their callback, which then updates PlaylistList (a collection owned by the plugin) and
 * PlaylistItemMgr, re-sorts, and drops the cached PlaylistMenuItems so they are rebuilt on the
 * next read. Renaming takes two steps: the edit commit records the old path in
 * _renameTargetPlaylistPath before the device call, and the RENAME_COMPLETED callback uses that
 * path to find the entry to update. Most entry points return early once Plugin.IsDispose is set,
 * and they log exceptions instead of letting them propagate.
 */
using Kies.Interface.Device;
using Kies.Locale.Resources;
using Kies.Interface.Multimedia;
using Kies.Interface.MainUI;
using GongSolutions.Wpf.DragDrop;
using Kies.Interface.Framework;
using Kies.Common.Util;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using Kies.UI.Dialogs;
using Kies.UI.Controls;
using Kies.MVVM;
using Kies.Interface;
using Kies.Plugin.DeviceCommonLib.Properties;
using Kies.Common.DeviceServiceLib.Interface;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Threading;
using Kies.Interface.Util;

namespace Kies.Plugin.DeviceCommonLib
{    
    public abstract partial class DeviceCommBaseVM :
        ViewModelBase, 
        IDropTarget, 
        IDragSource,         
        IDropCallBackObject,
        IDragInfoObject,
        IShowLoadingAnimation,
        IViewProperties,
        IViewInWindowsExplorer
    {
        #region Common Commands

        #region ShowThumbnailViewCommand
        /// <summary>
        /// Besides deciding whether the command is enabled, each query also syncs the
        /// List/Thumbnail check marks and the visibility of the thumbnail-sort entry with
        /// IsThumbnailViewSelected. It returns true only for Photo or Video content, not over WLAN
        /// or USB_MTP_ACCESSORY, with a non-empty ItemsTable and a host main menu present.
        /// </summary>
        public bool ShowThumbnailViewCommand_CanExecute(object sender)
        {
            if ((MyContentsType != EContentsType.Photo && MyContentsType != EContentsType.Video)
                || ConMode == ConnectionMode.WLAN
                || ConMode == ConnectionMode.USB_MTP_ACCESSORY)
                return false;

            // An empty table disables the command even when the content type qualifies, so the
            // menu sync below is skipped until rows exist.
            if (ItemsTable == null || ItemsTable.Rows == null || !(ItemsTable.Rows.Count > 0))
                return false;

            if (this.Plugin == null)
                return false;

            if (this.Plugin.PluginHost == null)
                return false;

            if (this.Plugin.PluginHost.MainMenu == null)
                return false;

            MenuItem listViewMenuItem = this.Plugin.PluginHost.MainMenu.GetCategorySubMenu(Res.MNU_View, Res.MNU_ListView);
            MenuItem thumbnailViewMenuItem = this.Plugin.PluginHost.MainMenu.GetCategorySubMenu(Res.MNU_View, Res.MNU_ThumbnailView);
            this.Plugin.PluginHost.MainMenu.GetCategorySubMenu(Res.MNU_View, Res.MNU_ThumbnailSort);

            // GetCategorySubMenu results are null-checked because a menu entry may be absent from
            // the host menu.
            if (listViewMenuItem != null)
            {
                listViewMenuItem.IsChecked = !this.IsThumbnailViewSelected;
            }

            if (thumbnailViewMenuItem != null)
            {
                thumbnailViewMenuItem.IsChecked = this.IsThumbnailViewSelected;
            }

            // The thumbnail-sort entry is shown only while thumbnail view is active and is hidden
            // again in list view.
            if (this.IsThumbnailViewSelected)
                this.Plugin.PluginHost.MainMenu.ShowMenuCommand(Res.MNU_View, Res.MNU_ThumbnailSort);
            else
                this.Plugin.PluginHost.MainMenu.HideMenuCommand(Res.MNU_View, Res.MNU_ThumbnailSort);
            return true;
        }

        /// <summary>
        /// Does nothing at this level. Subclasses override it to perform the actual switch.
        /// </summary>
        public virtual void ShowThumbnailViewCommand_Execute(object sender)
        {
        }
        #endregion

        #region ShowListViewCommand
        /// <summary>
        /// The command is created lazily on first read and cached in _showListViewCommand, so every
        /// binding shares one RelayCommand instance.
        /// </summary>
        public ICommand ShowListViewCommand
        {
            get
            {
                if (this._showListViewCommand == null)
                {
                    this._showListViewCommand = new RelayCommand(
                    new Action<object>(this.ShowListViewCommand_Execute),
                    new Predicate<object>(this.ShowListViewCommand_CanExecute));
                }
                return this._showListViewCommand;
            }
        }

        /// <summary>
        /// Unlike the thumbnail check, this one does not look at content type or connection mode.
        /// It needs only a live plugin and at least one row in ItemsTable.
        /// </summary>
        public bool ShowListViewCommand_CanExecute(object sender)
        {
            if (this.Plugin.IsDispose)
                return false;

            if (ItemsTable == null || !(ItemsTable.Rows.Count > 0))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only the List View item is checked here. The Thumbnail item's check mark is brought back
        /// in line the next time ShowThumbnailViewCommand_CanExecute runs, because that method sets
        /// both marks from IsThumbnailViewSelected.
        /// </summary>
        public virtual void ShowListViewCommand_Execute(object sender)
        {
            try
            {
                if (this.Plugin.IsDispose)
                    return;

                MenuItem listViewMenuItem = this.Plugin.PluginHost.MainMenu.GetCategorySubMenu(Res.MNU_View, Res.MNU_ListView);

                if (listViewMenuItem != null)
                {
                    listViewMenuItem.IsChecked = true;                   
                }
            }
            catch (Exception ex)
            {                
                THNRLogger.Log(ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// Returns the shared main menu to its generic state when this view is unloaded. The File
        /// "new" entries are shown again, the device-specific create-playlist entry is hidden and
        /// unbound, the Edit and View commands are unbound, and the search text is cleared.
        /// </summary>
        public virtual void UnloadMainMenuCommand()
        {
            try
            {
                if (this.Plugin.IsDispose)
                    return;

                // Status-message ownership is released before any menu changes, so this step still
                // happens if a later menu call throws into the catch below.
                StatusMessageOwner = false;

                this.Plugin.PluginHost.MainMenu.ShowMenuCommand(Res.MNU_File, Res.MNU_NewMusicPlaylist);
                this.Plugin.PluginHost.MainMenu.ShowMenuCommand(Res.MNU_File, Res.MNU_NewPhotoAlbum);
                this.Plugin.PluginHost.MainMenu.ShowMenuCommand(Res.MNU_File, Res.MNU_NewSmartMusicPlaylist);
                this.Plugin.PluginHost.MainMenu.ShowMenuCommand(Res.MNU_File, Res.MNU_NewVideoPlaylist);
                this.Plugin.PluginHost.MainMenu.HideMenuCommand(Res.MNU_File, Res.MNU_DeviceCreateMusicPlayList);
                // The device create-playlist entry is both hidden and unbound, so it is neither
                // visible nor still wired to this view model.
                this.Plugin.PluginHost.MainMenu.UnSetMenuCommand(Res.MNU_File, Res.MNU_DeviceCreateMusicPlayList);
                                                               
                this.Plugin.PluginHost.MainMenu.UnSetMenuCommand(Res.MNU_Edit, Res.MNU_Copy);
                this.Plugin.PluginHost.MainMenu.UnSetMenuCommand(Res.MNU_Edit, Res.MNU_Paste);
                this.Plugin.PluginHost.MainMenu.UnSetMenuCommand(Res.MNU_Edit, Res.MNU_Delete);
                this.Plugin.PluginHost.MainMenu.UnSetMenuCommand(Res.MNU_Edit, Res.MNU_SelectAll);
                this.Plugin.PluginHost.MainMenu.UnSetMenuCommand(Res.MNU_Edit, Res.MNU_DeselectAll);

                this.Plugin.PluginHost.MainMenu.UnSetMenuCommand(Res.MNU_View, Res.MNU_ListView);
                this.Plugin.PluginHost.MainMenu.UnSetMenuCommand(Res.MNU_View, Res.MNU_ThumbnailView);

                SearchText = string.Empty;
            }
            catch (Exception ex)
            {
                THNRLogger.Log(ex.Message);
            }
        }

        /// <summary>
        /// Empty hook that subclasses override. The flag is passed through unchanged to the
        /// override.
        /// </summary>
        protected virtual void PlayerRelocate(bool forceReset)
        {
        }
        #endregion

        /// <summary>
        /// The setter stores the value, raises PropertyChanged, and then forwards it to
        /// Plugin.StatusBarMessage so the host status bar shows the same text.
        /// </summary>
        public string StatusBarMessage
        {
            get
            {
                return _statusBarMessage;
            }
            set
            {
                try
                {
                    // While disposed the field is cleared and the value is not stored or forwarded.
                    if (this.Plugin.IsDispose)
                    {
                        _statusBarMessage = string.Empty;
                        return;
                    }

                    _statusBarMessage = value;
                    OnPropertyChanged("StatusBarMessage");

                    // Forwarding happens after the change notification. If forwarding throws, the
                    // local value and the notification have already taken effect, and the
                    // exception is only logged.
                    this.Plugin.StatusBarMessage = value;
                }
                catch (Exception ex)
                {
                    THNRLogger.Log(ex.Message);
                }
            }
        }
        #region Playlist common codes

        /// <summary>
        /// Usermade PlayList Process 
        /// </summary>
        private bool PlayListProcCallBack(CallbackInfo info)
        {
            // Dispatches on info.Status. It returns false when the plugin is disposed, when
            // info.Error is set, when an ENQUEUE path has no extension, or when an exception is
            // caught. Every other case, including statuses not listed here, returns true.
            try
            {
                if (this.Plugin.IsDispose)
                    return false;

                // Any error code other than None is logged at ERR level, and nothing in the
                // collections changes.
                if (info.Error == CallError.None)
                {
                    if (info.Status == CallStatus.COMPLETED)
                    {
                        // COMPLETED is handled as the end of a delete. The playlist is identified
                        // by file name without extension, for example "\Music\Road.m3u" gives
                        // "Road". Both collections are then searched by that name.
                        string playlistName = Path.GetFileNameWithoutExtension(info.FileInfo.Path);

                        PlaylistList.Remove(FindPluginPlaylist(playlistName));
                        PlaylistItemMgr.Remove(FindPlaylistItemMgr(playlistName, PlaylistFindType.Name));
                        // Assigning null clears and drops the cached menu items, so the next read
                        // of PlaylistMenuItems rebuilds them from the reduced PlaylistList.
                        PlaylistMenuItems = null;

                        OnPlaylistSelected(null, false);
                        THNRLogger.Log("Delete PlayList", LOG_LEVEL.INFO);

                    }
                    else if (info.Status == CallStatus.ENQUEUE)
                    {
                        // An ENQUEUE path without an extension, such as "\Music\Road", is
                        // rejected: nothing is added and the callback returns false.
                        if (string.IsNullOrEmpty(Path.GetExtension(info.FileInfo.Path)))
                            return false;

                        // Passing ENQUEUE makes AddtoPlayList select the new tree entry and open
                        // it for name editing.
                        AddtoPlayList(info.FileInfo.Path, info.FileInfo.ObjectID, info.FileInfo.PUOID, CallStatus.ENQUEUE);
                        THNRLogger.Log("Create PlayList", LOG_LEVEL.INFO);
                    }
                    else if (info.Status == CallStatus.Progress)
                    {
                        // Progress entries with an empty path are skipped, but the callback still
                        // returns true. Entries added here are listed without being put into edit
                        // mode.
                        if (!string.IsNullOrEmpty(info.FileInfo.Path))
                        {
                            AddtoPlayList(info.FileInfo.Path, info.FileInfo.ObjectID, info.FileInfo.PUOID, CallStatus.Progress);
                        }
                    }
                    else if (info.Status == CallStatus.RENAME_COMPLETED)
                    {
                        IPluginPlaylist playlist;

                        // The lookup uses the old path that RenamePlaylistCommand_Execute recorded
                        // before starting the device rename, because the list entry still carries
                        // that path.
                        playlist = FindPluginPlaylistPath(_renameTargetPlaylistPath);
                        string playListName = Path.GetFileNameWithoutExtension(info.FileInfo.Path);

                        playlist.Name = playListName;
                        playlist.FullPath = info.FileInfo.Path;

                        // The item manager is keyed by the old name, so it must be found before
                        // PlaylistName is overwritten with the new one.
                        PlayListItemManager playListItemMgr = FindPlaylistItemMgr(Path.GetFileNameWithoutExtension(_renameTargetPlaylistPath), PlaylistFindType.Name);

                        // The renamed file has a PUOID of its own, which the manager takes as
                        // UpdateDirectPlaylist does.
                        if (playListItemMgr != null)
                        {
                            playListItemMgr.PlaylistName = playListName;
                            playListItemMgr.PlaylistPUOID = info.FileInfo.PUOID;
                        }

                        // The pending path is cleared once used. The dispatched action below may
                        // set it again for the reselected entry.
                        _renameTargetPlaylistPath = string.Empty;
                        // Re-sorting moves the renamed entry to its place in name order.
                        PlaylistSort();

                        //Playlist 확장메뉴를 갱신한다
                        if (this.PlaylistMenuItems != null)
                        {
                            PlaylistMenuItems.Clear();
                            PlaylistMenuItems = null;
                        }

                        // Runs at ApplicationIdle priority, so it executes after pending
                        // higher-priority dispatcher work. It then reselects the renamed playlist
                        // in the tree, reopens it in edit mode, and records its path as the
                        // current rename target.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle,
                            (Action)(() =>
                            {
                                //트리의 플레이리스트 아이템을 선택
                                this.Plugin.PluginHost.PluginTree.SelectPlaylist(this.Plugin, playListName);
                                IPluginTreeItem selectedPluginTree = this.Plugin.PluginHost.PluginTree.GetPluginPlaylistVM(this.Plugin, playListName);

                                if (selectedPluginTree != null && selectedPluginTree.DataContext != null)
                                {
                                    selectedPluginTree.IsInEditMode = true;
                                    IPluginPlaylist pluginPlaylist = selectedPluginTree.DataContext as IPluginPlaylist;
                                    if (pluginPlaylist == null) return;

                                    _renameTargetPlaylistPath = pluginPlaylist.FullPath;
                                }
                            }));                        
                    }
                    else if (info.Status == CallStatus.DUPLICATE)
                    {
                        // AddToPlayListTable skips sorting while _playListFlag is set. On
                        // DUPLICATE that deferred sort is done once here and the flag is reset.
                        if (_playListFlag)
                        {
                            _playListFlag = false;
                            PlaylistSort();
                        }

                        //Playlist 확장메뉴를 갱신한다
                        if (this.PlaylistMenuItems != null)
                        {
                            PlaylistMenuItems.Clear();
                            PlaylistMenuItems = null;
                        }
                    }

                    return true;
                }
                else
                {
                    THNRLogger.Log(info.ErrorMessage, LOG_LEVEL.ERR);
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
        /// The first parameter is a device path, not a bare name. The table entry and the item
        /// manager both use its file name without extension. PlaylistItemMgr gets a new manager on
        /// every call, even when AddToPlayListTable found the name already listed, and
        /// FindPlaylistItemMgr then returns the first match.
        /// </summary>
        public void AddtoPlayList(string PlayListName, string PlayListObjectID, string PlayListPUOID, CallStatus Status)
        {
            try
            {
                if (this.Plugin.IsDispose)
                    return;

                string plName = AddToPlayListTable(PlayListName, EPlaylistType.USER_PL);

                PlayListItemManager plIMgr = new PlayListItemManager(Path.GetFileNameWithoutExtension(PlayListName), PlayListObjectID, PlayListPUOID);

                PlaylistItemMgr.Add(plIMgr);

                // Only a newly created playlist (ENQUEUE) that did not come from an external
                // drag-drop is selected and opened for editing, so the user can type a name at
                // once. Progress entries are left alone.
                if (Status == CallStatus.ENQUEUE && !PlayListExternalDND)
                {
                    //트리의 플레이리스트 아이템을 선택
                    this.Plugin.PluginHost.PluginTree.SelectPlaylist(this.Plugin, plName);
                    IPluginTreeItem treeItem = this.Plugin.PluginHost.PluginTree.GetPluginPlaylistVM(this.Plugin, plName);

                    if (treeItem != null && treeItem.DataContext != null)
                    {
                        treeItem.IsInEditMode = true;
                        IPluginPlaylist pluginPlaylist = treeItem.DataContext as IPluginPlaylist;
                        if (pluginPlaylist == null) return;

                        // Recording the path means the edit commit that follows renames this file.
                        _renameTargetPlaylistPath = pluginPlaylist.FullPath;
                    }
                }
            }
            catch (Exception ex)
            {
                THNRLogger.Log(ex.Message);
            }
        }

        protected ConnectionMode ConMode { get => _connectionMode; set => _connectionMode = value; }
        protected DeviceType DeviceType { get => _deviceType; set => _deviceType = value; }
        /// <summary>
        /// Returns null while disposed or when the plugin is not an IPlaylistFramework. Otherwise
        /// it returns the plugin's own collection, so adds and removes in this file change the
        /// plugin's list directly.
        /// </summary>
        public ObservableCollection<IPluginPlaylist> PlaylistList
        {
            get
            {
                if (this.Plugin.IsDispose)
                    return null;

                IPlaylistFramework playlist = this.Plugin as IPlaylistFramework;
                if (playlist != null)
                {
                    return playlist.PlaylistList;
                }
                return null;
            }
        }
        /// <summary>
        /// A single context menu is created lazily and shared by every USER_PL entry built in
        /// AddToPlayListTable.
        /// </summary>
        public ContextMenu UserPlaylistContextMenu
        {
            get
            {
                if (_userPlaylistContextMenu == null) _userPlaylistContextMenu = new ContextMenu();
                return _userPlaylistContextMenu;
            }
        }

        #region Playlist Add Command

        public ICommand AddPlaylistCommand
        {
            get
            {
                if (this._addPlaylistCommand == null)
                {
                    this._addPlaylistCommand = new RelayCommand(
                    new Action<object>(this.AddPlaylistCommand_Execute),
                    new Predicate<object>(this.AddPlaylistCommand_CanExecute));
                }
                return this._addPlaylistCommand;
            }
        }

        /// <summary>
        /// Enabled only when the device supports music playlists, _listPlayList is set, and no
        /// loading animation is showing.
        /// </summary>
        public bool AddPlaylistCommand_CanExecute(object sender)
        {
            if (this.IsSupportMusicPlayList && this._listPlayList && !ShowLoadingAnimation)
                return true;

            return false;
        }

        /// <summary>
        /// Picks an unused title and asks the device to create an AUDIO playlist. The new entry
        /// appears later through the ENQUEUE branch of PlayListProcCallBack. A create-playlist
        /// action is recorded with CRMManager right after the request.
        /// </summary>
        public void AddPlaylistCommand_Execute(object sender)
        {
            try
            {
                if (this.Plugin.IsDispose)
                    return;

                string playListTitle = GetNewPlaylistTitle(Res.MNU_NewMusicPlaylist);

                this.Plugin.DeviceHelper.CreatePlaylist(EContentsType.AUDIO, playListTitle, new ExecCallback(PlayListProcCallBack));

                this.Plugin.PluginHost.CRMManager.AddAction(CRM_Category.MUSIC, DMusicAction.CreatePlaylist, true);
            }
            catch (Exception ex)
            {
                THNRLogger.Log(ex.Message);
            }
        }

        #region Add to Playlist Table

        /// <summary>
        /// Builds a PluginPlaylist from the path's file name, for example "\Playlists\Road.m3u"
        /// gives "Road". If that name is already listed, the new object is discarded and the
        /// existing entry stays, but the name is still returned. Sorting is skipped while
        /// _playListFlag is set.
        /// </summary>
        public string AddToPlayListTable(string PlayListPath, EPlaylistType Etype)
        {
            string PlayListName;
            PluginPlaylist PP;

            PlayListName = Path.GetFileNameWithoutExtension(PlayListPath);

            PP = new PluginPlaylist(PlayListName, Etype);
            if (PP.PlaylistType == EPlaylistType.USER_PL) PP.ContextMenu = UserPlaylistContextMenu;
            PP.FullPath = PlayListPath;

            if (FindPluginPlaylist(PlayListName) == null) PlaylistList.Add(PP);

            if (!_playListFlag)
                PlaylistSort();

            return PlayListName;
        }

        /// <summary>
        /// Tries Title, then "Title (2)", "Title (3)", and so on, for Count+1 candidates. For
        /// example, with "T" and "T (2)" present, i=0 and i=1 are taken and i=2 returns "T (3)".
        /// Since the candidates are distinct and outnumber the playlists, at least one is free
        /// while the list does not change.
        /// </summary>
        public string GetNewPlaylistTitle(string Title)
        {
            for (int i = 0; i < PlaylistList.Count + 1; i++)
            {
                string t = Title;
                if (i != 0) t += " (" + (i + 1).ToString() + ")";

                if (FindPluginPlaylist(t) == null) return t;
            }

            return Res.MNU_NewMusicPlaylist;
        }
        /// <summary>
        /// Uses an exact, case-sensitive string.Equals on Name and returns the first match. The
        /// foreach casts every entry to PluginPlaylist, so each entry must be of that class.
        /// </summary>
        private PluginPlaylist FindPluginPlaylist(string title)
        {
            foreach (PluginPlaylist item in PlaylistList)
            {
                if (item.Name.Equals(title))
                    return item;
            }

            return null;
        }

        /// <summary>
        /// Same as FindPluginPlaylist but compares FullPath exactly. It is used to locate the entry
        /// being renamed by its old path.
        /// </summary>
        private PluginPlaylist FindPluginPlaylistPath(string path)
        {
            foreach (PluginPlaylist item in PlaylistList)
            {
                if (item.FullPath.Equals(path))
                    return item;
            }

            return null;
        }

        /// <summary>
        /// Returns true only when two or more entries carry the title. During a rename the edited
        /// entry already holds the new name (the failure path resets PP.Name to the old value), so
        /// a single match is that entry itself.
        /// </summary>
        private bool FindDuplicatedPlaylistName(string title)
        {
            int sameTitleCount = 0;

            foreach (PluginPlaylist item in PlaylistList)
            {
                if (item.Name.Equals(title))
                    sameTitleCount++;
            }

            if (sameTitleCount < 2)
                return false;

            return true;
        }

        /// <summary>
        /// Linear search on the field chosen by playlistFindType. It returns the first match, and
        /// returns null when nothing matches or the find type is not one of the three handled.
        /// </summary>
        private PlayListItemManager FindPlaylistItemMgr(string searchStr, PlaylistFindType playlistFindType)
        {            
            foreach (PlayListItemManager item in PlaylistItemMgr)
            {
                if (playlistFindType == PlaylistFindType.Name)
                {
                    if (item.PlaylistName.Equals(searchStr))
                        return item;
                }
                else if (playlistFindType == PlaylistFindType.ObjectID)
                {
                    if (item.PlaylistObjectID.Equals(searchStr))
                        return item;
                }
                else if (playlistFindType == PlaylistFindType.PUOID)
                {
                    if (item.PlaylistPUOID.Equals(searchStr))
                        return item;
                }
            }

            return null;
        }
        #endregion
        #endregion

        public ICommand AddPhotoAlbumCommand
        {
            get
            {
                if (this._addPhotoAlbumCommand == null)
                {
                    this._addPhotoAlbumCommand = new RelayCommand(
                    new Action<object>(this.AddPhotoAlbumCommand_Execute),
                    new Predicate<object>(this.AddPhotoAlbumCommand_CanExecute));
                }
                return this._addPhotoAlbumCommand;
            }
        }

        /// <summary>
        /// Enabled when the device supports photo albums and _listPlayList is set. The Execute
        /// method does nothing at this level.
        /// </summary>
        public bool AddPhotoAlbumCommand_CanExecute(object sender)
        {
            if (this.IsSupportPhotoAlbum && this._listPlayList)
                return true;

            return false;
        }

        public void AddPhotoAlbumCommand_Execute(object sender)
        {
        }
        public ICommand AddVideoPlayListCommand
        {
            get
            {
                if (this._addVideoPlayListCommand == null)
                {
                    this._addVideoPlayListCommand = new RelayCommand(
                    new Action<object>(this.AddVideoPlayListCommand_Execute),
                    new Predicate<object>(this.AddVideoPlayListCommand_CanExecute));
                }
                return this._addVideoPlayListCommand;
            }
        }

        /// <summary>
        /// Same rule as the photo album command but keyed on video playlist support. The Execute
        /// method does nothing at this level.
        /// </summary>
        public bool AddVideoPlayListCommand_CanExecute(object sender)
        {
            if (this.IsSupportVideoPlayList && this._listPlayList)
                return true;

            return false;
        }

        public void AddVideoPlayListCommand_Execute(object sender)
        {
        }

        #endregion

        #region Playlist Delete Command

        public ICommand DeletePlaylistCommand
        {
            get
            {
                if (this._deletePlaylistCommand == null)
                {
                    this._deletePlaylistCommand = new RelayCommand(
                    new Action<object>(this.DeletePlaylistCommand_Execute),
                    new Predicate<object>(this.DeletePlaylistCommand_CanExecute));
                }
                return this._deletePlaylistCommand;
            }
        }

        /// <summary>
        /// The sender must be a MenuItem whose DataContext is a tree item wrapping a playlist that
        /// is not ON_THE_GO. Any other sender disables deletion.
        /// </summary>
        public bool DeletePlaylistCommand_CanExecute(object sender)
        {
            if (this.Plugin.IsDispose)
                return false;

            MenuItem menu = sender as MenuItem;
            if (menu != null)
            {
                //playlist object는 contextmenu의 top-level menu의 datacontext로 바인딩됨.
                IPluginTreeItem playlistItem = menu.DataContext as IPluginTreeItem;
                if (playlistItem != null)
                {
                    IPluginPlaylist pluginPlaylist = playlistItem.DataContext as IPluginPlaylist;
                    if (pluginPlaylist != null && pluginPlaylist.PlaylistType != EPlaylistType.ON_THE_GO)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Unless the DoNotAskLaterPlayList setting is on, a confirmation dialog is shown first,
        /// and a false DialogResult cancels the deletion before the device is asked.
        /// </summary>
        public void DeletePlaylistCommand_Execute(object sender)
        {
            if (this.Plugin.IsDispose)
                return;

            DeletePlayListDialog dialog;
            if (!Settings.Default.DoNotAskLaterPlayList)
            {
                dialog = new DeletePlayListDialog();
                dialog.DataContext = new DeletePlayListDialogVM(Res.MSG_PlayListDelete);
                KiesPopupFrame.Show(Application.Current.MainWindow, dialog, Res.MNU_Delete);
                if (!dialog.DialogResult) return;
            }

            MenuItem menu = sender as MenuItem;
            if (menu != null)
            {
                //playlist object는 contextmenu의 top-level menu의 datacontext로 바인딩됨.
                IPluginTreeItem playlistItem = menu.DataContext as IPluginTreeItem;
                if (playlistItem != null)
                {
                    IPluginPlaylist pluginPlaylist = playlistItem.DataContext as IPluginPlaylist;
                    // Deletes by playlist name as AUDIO content. The list entries are removed
                    // later in the COMPLETED branch of PlayListProcCallBack.
                    if (pluginPlaylist != null)
                        this.Plugin.DeviceHelper.DeletePlaylist(EContentsType.AUDIO, pluginPlaylist.Name, new ExecCallback(PlayListProcCallBack));
                }
            }
        }
        #endregion

        #region Playlist Rename Command

        public ICommand RenamePlaylistCommand
        {
            get
            {
                if (this._renamePlaylistCommand == null)
                {
                    this._renamePlaylistCommand = new RelayCommand(
                    new Action<object>(this.RenamePlaylistCommand_Execute),
                    new Predicate<object>(this.RenamePlaylistCommand_CanExecute));
                }
                return this._renamePlaylistCommand;
            }
        }

        /// <summary>
        /// Permissive by default: any sender other than a menu item on a playlist returns true.
        /// Only a disposed plugin, a tree item whose data is not an IPluginPlaylist, or an
        /// ON_THE_GO playlist returns false.
        /// </summary>
        public bool RenamePlaylistCommand_CanExecute(object sender)
        {
            if (this.Plugin.IsDispose)
                return false;

            MenuItem menu = sender as MenuItem;
            if (menu != null)
            {
                //playlist object는 contextmenu의 top-level menu의 datacontext로 바인딩됨.
                IPluginTreeItem playlistItem = menu.DataContext as IPluginTreeItem;
                if (playlistItem != null && playlistItem.DataContext != null)
                {
                    IPluginPlaylist pluginPlaylist = playlistItem.DataContext as IPluginPlaylist;
                    if (pluginPlaylist == null)
                        return false;
                    
                    if (pluginPlaylist.PlaylistType == EPlaylistType.ON_THE_GO)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Handles both steps of a rename. A MenuItem sender only puts the tree item into edit
        /// mode. An EditableTextChangedEventArgs sender is the committed edit, which is validated
        /// and then sent to the device.
        /// </summary>
        public void RenamePlaylistCommand_Execute(object sender)
        {
            try
            {
                if (this.Plugin.IsDispose)
                    return;

                EditableTextBlock textBlock;
                IPluginTreeItem playlistItem;

                if (sender is MenuItem)
                {
                    MenuItem menu = sender as MenuItem;
                    if (menu != null)
                    {
                        //playlist object는 contextmenu의 top-level menu의 datacontext로 바인딩됨.
                        playlistItem = menu.DataContext as IPluginTreeItem;
                        if (playlistItem != null)
                        {
                            playlistItem.IsInEditMode = true;
                        }
                    }
                }
                else if (sender is EditableTextChangedEventArgs)
                {
                    EditableTextChangedEventArgs e = sender as EditableTextChangedEventArgs;

                    if (e == null) return;

                    // Unchanged text or a null old or new value means there is nothing to rename.
                    if (e.OldValue == e.NewValue || e.OldValue == null || e.NewValue == null)
                        return;

                    textBlock = e.Source as EditableTextBlock;
                    if (textBlock != null)
                    {
                        playlistItem = textBlock.DataContext as IPluginTreeItem;
                        if (playlistItem == null) return;

                        PluginPlaylist PP = playlistItem.DataContext as PluginPlaylist;
                        if (PP == null) return;

                        // The old path is stored before any device call, because RENAME_COMPLETED
                        // finds the list entry through it.
                        _renameTargetPlaylistPath = PP.FullPath;

                        // The name is sanitized before any check. If sanitizing leaves an empty
                        // string, the branch below reverts the edit.
                        if (!string.IsNullOrEmpty(e.NewValue))
                            e.NewValue = this.CheckPlaylistName(e.NewValue);
                            
                        if (e.NewValue == "") // 이름을 불허하는 경우
                        {
                            //Playlist 이름을 원래 이름대로 되돌림
                            PP.Name = e.OldValue;
                            // Reverting restores the old name, reselects the entry, and clears the
                            // pending path so no rename is left waiting.
                            this.Plugin.PluginHost.PluginTree.SelectPlaylist(this.Plugin, PP.Name);
                            _renameTargetPlaylistPath = String.Empty;
                        }
                        else
                        {
                            string newPath = String.Empty;
                            if (!FindDuplicatedPlaylistName(e.NewValue))
                            {
                                // The edit is marked handled only when a device rename is actually
                                // started.
                                e.Handled = true;
                                
                                // The new path keeps the old directory and extension. A root
                                // directory "\" becomes empty to avoid a double backslash, so
                                // "\Road.m3u" renamed to "Trip" gives "\Trip.m3u", and
                                // "\Music\Road.m3u" gives "\Music\Trip.m3u".
                                string newFileDir = Path.GetDirectoryName(_renameTargetPlaylistPath);

                                if (newFileDir.Length == 1 && newFileDir == "\\")
                                    newFileDir = string.Empty;

                                newPath = newFileDir + "\\" + e.NewValue + Path.GetExtension(_renameTargetPlaylistPath);

                                // Only the new file name is passed. The list and manager are
                                // updated in the RENAME_COMPLETED branch of the callback.
                                this.Plugin.DeviceHelper.RenameDeviceFile(DevInfo_Internal, _renameTargetPlaylistPath, Path.GetFileName(newPath), new ExecCallback(PlayListProcCallBack));
                            }
                            else
                            {
                                // The label in the message uses the album wording for Video
                                // content and the playlist wording otherwise.
                                string playlist = Res.MNU_PlaylistName;

                                if (MyContentsType == EContentsType.Video)
                                {
                                    playlist = Res.MNU_AlbumName;
                                }

                                string message = String.Format(Res.MSG_AlreadyInUse, playlist);

                                KiesMessageBox.Show(message, Res.MNU_Notify);
                                if (PP == null) return;
                                // After the message, the old name is restored and the text block
                                // is refocused and reopened, so the user can enter another name.
                                PP.Name = e.OldValue;
                                textBlock.Focus();
                                textBlock.IsInEditMode = true;
                            }
                        }
                    }
                }                
            }
            catch (Exception ex)
            {
                THNRLogger.Log(ex.Message);
            }

        }        
        
        /// <summary>
        /// Passes the characters that Windows forbids in file names to
        /// DeviceHelper.GetMakeTrimString, which does the actual cleanup.
        /// </summary>
        private string CheckPlaylistName(string playlistname)
        {
            // invalid dir char goes here
            string str = playlistname;           
            playlistname = this.Plugin.DeviceHelper.GetMakeTrimString(@"""\/:*?<>|", str);
            return playlistname;            
        }

        /// <summary>
        /// Counts entries up to the first whose Name sorts after the given name, using
        /// culture-sensitive CompareTo. Equal names count before it, and the list is assumed to be
        /// sorted already. For example, [A, C, E] with D gives 2.
        /// </summary>
        private int GetInsertItemIndex(IPluginPlaylist playlist)
        {
            int count = 0;
            foreach(IPluginPlaylist pl in PlaylistList)
            {
                if (playlist.Name.CompareTo(pl.Name) < 0)
                {
                    break;
                }
                count++;
            }
            return count;
        }
        #endregion

        #region Save As PlayList In PC Command
        public ICommand SaveToPCPlayListCommand
        {
            get
            {
                if (this._saveToPCPlayListCommand == null)
                {
                    this._saveToPCPlayListCommand = new RelayCommand(
                    new Action<object>(this.SaveToPCPlaylistCommand_Execute),
                    new Predicate<object>(this.SaveToPCPlaylistCommand_CanExecute));
                }
                return this._saveToPCPlayListCommand;
            }
        }

        /// <summary>
        /// Enabled only when the menu item's playlist has an item manager with IsHaveItem. As a
        /// side effect it stores the playlist's FullPath in _playlistNameForSaveToPC, which Execute
        /// then exports, so Execute depends on a prior query for the same menu item.
        /// </summary>
        public bool SaveToPCPlaylistCommand_CanExecute(object sender)
        {
            if (this.Plugin.IsDispose)
                return false;

            MenuItem menu = sender as MenuItem;
            if (menu != null)
            {
                //playlist object는 contextmenu의 top-level menu의 datacontext로 바인딩됨.
                IPluginTreeItem playlistItem = menu.DataContext as IPluginTreeItem;
                if (playlistItem != null && playlistItem.DataContext != null)
                {
                    IPluginPlaylist plugInPlayist = playlistItem.DataContext as IPluginPlaylist;
                    if (plugInPlayist == null)
                        return false;

                    PlayListItemManager playlistMgr = FindPlaylistItemMgr(plugInPlayist.Name, PlaylistFindType.Name);

                    _playlistNameForSaveToPC = plugInPlayist.FullPath;

                    if (playlistMgr != null && playlistMgr.IsHaveItem)
                        return true;

                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Starts the folder dialog at the remembered directory and stops if GetSaveDirectory sets
        /// doUsePreviousSaveDir to false. On OK it remembers the chosen folder and transfers the
        /// single stored playlist path with TransferPCFlag.PLAYLIST, reporting progress to
        /// Callback_Progress.
        /// </summary>
        public void SaveToPCPlaylistCommand_Execute(object sender)
        {
            try
            {
                if (this.Plugin.IsDispose)
                    return;

                string saveTargetDir = "";
                IOpenFolderDialog folderBrowser = this.Plugin.PluginHost.CommonDialog.OpenFolderDlg;
                bool doUsePreviousSaveDir = true;

                GetSaveDirectory(ref saveTargetDir, ref doUsePreviousSaveDir);
                if (doUsePreviousSaveDir == false)
                {
                    return;
                }

                folderBrowser.SelectedPath = saveTargetDir;

                if (folderBrowser.ShowDialog())
                {
                    //한번 선택한 저장 경로는 기억한다.
                    SetSaveDirectory(folderBrowser.SelectedPath);

                    SetPerformance(PerformanceType.Device2PC, true, false);
                    this.Plugin.DeviceHelper.TransferToPC(DevInfo_Current, new string[] { _playlistNameForSaveToPC }, 0UL, folderBrowser.SelectedPath, new ExecCallback(this.Callback_Progress), TransferPCFlag.PLAYLIST);
                }
            }
            catch (Exception ex)
            {
                THNRLogger.Log(ex.Message);
            }
        }

        #endregion

        #region Common Playlist Api
        public ICommand PlaylistMenuEnable
        {
            get
            {
                if (this._PlaylistMenuEnable == null)
                {
                    this._PlaylistMenuEnable = new RelayCommand(
                    new Action<object>(this.PlaylistMenuEnable_Execute),
                    new Predicate<object>(this.PlaylistMenuEnable_CanExecute));
                }
                return this._PlaylistMenuEnable;
            }
        }

        /// <summary>
        /// Reads the backing field instead of the property, so this check never triggers a menu
        /// rebuild. It is enabled only when cached menu items exist and at least one item is
        /// selected.
        /// </summary>
        public virtual bool PlaylistMenuEnable_CanExecute(object sender)
        {
            if (_playlistMenuItems != null && _playlistMenuItems.Count > 0)
            {
                if (SelectedItems != null && SelectedItems.Count > 0)
                {
                    return true;
                }
                else
                {
                    return  false;
                }
            }
            else
            {
                return false;
            }
        }

        public virtual void PlaylistMenuEnable_Execute(object sender)
        {

        }
        /// <summary>
        /// The getter builds the items on first read. The empty collection assigned first is
        /// replaced at once by GetPlaylistMenuItems. The setter clears the old collection before
        /// replacing it and raises PropertyChanged, so setting null forces a rebuild on the next
        /// read.
        /// </summary>
        public ObservableCollection<MenuItem> PlaylistMenuItems
        {
            get
            {
                if (_playlistMenuItems == null)
                {
                    _playlistMenuItems = new ObservableCollection<MenuItem>();
                    _playlistMenuItems = GetPlaylistMenuItems();
                }
                return _playlistMenuItems;
            }
            set
            {
                if(_playlistMenuItems != null)
                {
                    _playlistMenuItems.Clear();
                    _playlistMenuItems = null;
                }

                _playlistMenuItems = value;
                OnPropertyChanged("PlaylistMenuItems");
            }
        }

        /// <summary>
        /// Creates one MenuItem per USER_PL playlist, in list order. Each item's header is the
        /// playlist name, its command is AddToPlaylistCommand, and the playlist itself is the
        /// parameter. If PlaylistList is null, an empty collection is returned.
        /// </summary>
        public ObservableCollection<MenuItem> GetPlaylistMenuItems()
        {
            ObservableCollection<MenuItem> menuItems = new ObservableCollection<MenuItem>();

            if (this.PlaylistList != null)
            {
                foreach (IPluginPlaylist pl in this.PlaylistList)
                {
                    if (pl.PlaylistType == EPlaylistType.USER_PL)
                    {
                        MenuItem tempMenu = new MenuItem();
                        tempMenu.Header = pl.Name;
                        tempMenu.DataContext = pl;
                        tempMenu.Command = AddToPlaylistCommand;
                        tempMenu.CommandParameter = pl;
                        menuItems.Add(tempMenu);
                    }
                }

            }
            return menuItems;
        }
        #endregion
    }
}
