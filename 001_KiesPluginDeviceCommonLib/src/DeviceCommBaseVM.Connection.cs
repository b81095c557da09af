/*
 * Connects a device content view model to a connected device, reacts to the device's asynchronous
 * file and playlist events, and shuts that link down on disconnect. The constructor picks the
 * connection mode from the device's browsable volumes. When listing starts from the root it binds
 * to a table shared by the host, and it records which media apps the device supports. DataLoading
 * clears the tables and the device cache, then either defers listing behind a polling timer, stops
 * at a privacy lock, or starts a root or per-view listing. FileEvent, reached through
 * DeviceHelper_FileEvent, feeds new files to DataProcessThread, removes deleted ones from the
 * table and queues metadata or playlist work on the UI dispatcher. DeviceDisconnected aborts
 * running tasks, removes the event handlers and releases the e-book service.
 */
using Kies.Common.Util;
using Kies.Interface.Device;
using Kies.Interface.DeviceDataService;
using Kies.Interface.Framework;
using Kies.Interface.MainUI;
using Kies.Interface.Multimedia;
using Kies.Interface.Multimedia.Metadata;
using Kies.Interface.Util;
using Kies.Locale.Resources;
using Kies.MVVM;
using Kies.Plugin.DeviceCommonLib.Properties;
using Kies.UI.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using GongSolutions.Wpf.DragDrop;

namespace Kies.Plugin.DeviceCommonLib
{
    public abstract partial class DeviceCommBaseVM
        : ViewModelBase,
            IDropTarget,
            IDragSource,
            IDropCallBackObject,
            IDragInfoObject,
            IShowLoadingAnimation,
            IViewProperties,
            IViewInWindowsExplorer
    {
        private bool _plugInLoaded = false;

        #region for Music Tagging Info
        private bool _needMTPPhotoMetadata = true;
        #endregion

        #region For Photo Thumbnail
        private bool _photoThumbnailLoading = false;
        private bool _showThumbnailStatusBar = false;
        #endregion

        private bool _userStoppedMetadataLoading = false;

        private Visibility _VisibilityIsMTPMode = Visibility.Collapsed;

        /********* MUSIC UI *********************************************/
        public EMemoryType _UseViewMemorytype = EMemoryType.Whole;
        /// <summary>
        /// Transfer and listing counters for device-side and PC-side results; InitListFlag resets
        /// only the PC-side success and fail pair.
        /// </summary>
        int _FailCnt_Device = 0;
        int _SuccessCnt_Device = 0;
        int _FailCnt_PC = 0;
        int _SuccessCnt_PC = 0;
        int _ListFileCnt = 0;
        int _GetMetaDataFile = 0;
        protected bool _transfertToPC = false;

        #region	Privacy Contents	
        private bool _isSupportMusic = false;
        private bool _isSupportPhoto = false;
        private bool _isSupportVideo = false;
        private bool _isSupportEbook = false;
        private bool _isShowPlayListTable = false;
        #endregion
        private bool bRefresh = false;

        #region	Playlist
        private bool _isPlaylistItmeListing = false;
        /// <summary>
        /// Task for adding items to a playlist; when it is not null, DeviceDisconnected gives it a
        /// cancel title, aborts it and removes it from the progress manager.
        /// </summary>
        private ITaskProvider _globalPlaylistAddProvider = null;
        #endregion

        protected DataTable _itemsTable = null;     // MUSIC에서 재생 가능한 파일목록
        /// <summary>
        /// Rows of the playlist now on screen: DeviceHelper_InsertPlayListItemEvent appends copies
        /// of item rows to it, and MusicTable returns it in place of _itemsTable while a playlist
        /// is selected.
        /// </summary>
        protected DataTable _PlayListItemsTable = null;
        public bool _playListFlag = false;
        public bool _listPlayList = false;
        private bool _isListed = false;
        int _progressbarforReadyToPlay = 0;

        private bool _isItemsAdded = false;
        private bool _isPlaylistLoaded = false;
        private bool _addFileFinished = false;
        private string _titleAsAMediaType = string.Empty;

        #region MMC
        private bool _HeaderCheckEnable = false;

        #region
        protected List<EBookMetadata> _eBookMetaList = null;
        /// <summary>
        /// E-book data service; DeviceDisconnected calls DeInit on it and sets it to null, after
        /// first disposing _eBookScanTimer.
        /// </summary>
        private IEBook _eBookDataService = null;
        #endregion

        #endregion 	MMC

        #region Common
        /// <summary>
        /// Both timers are created only by DataLoading and only while the field is still null, so
        /// repeated calls do not stack timers: the no-operation timer ticks every 2000 ms while a
        /// transfer is running, and the modem-memory timer ticks every 5000 ms in USB mode.
        /// </summary>
        System.Threading.Timer _timerWaitForNoOperation = null;
        System.Threading.Timer _timerWaitForModemMemory = null;

        int _deleteSuccessCnt = 0;

        #region	RW
        string _nomediaFolder = string.Empty;

        #endregion

        bool _UIUpdate = false;
        private List<object[]> listForRetryDelete = null;
        string _strDriveName_PC = string.Empty;
        private bool IsDeviceToDevicePaste = false;

        Visibility _ListViewVisibility = Visibility.Visible;
        Visibility _EmptyViewVisibility = Visibility.Collapsed;
        Visibility _reLoadViewVisibility = Visibility.Collapsed;
        #endregion

        #region Common Wording
        private string _MusicAddFileContent = Res.MNU_AddMusic;
        private string _PhotoAddFileContent = Res.MNU_AddPhoto;
        private string _VideoAddFileContent = Res.MNU_AddVideo;
        private string _EBookAddFileContent = Res.MSG_Ebook_Add;
        private string _RingToneAddFileContent = Res.MNU_AddRingtone;
        #endregion
        #region for Connected Memory
        ObservableCollection<MenuItem> _ConnectedMemory = null;
        string _addMemoryPosiotion = string.Empty;
        private bool _isExistInternalMemory = false;
        private bool _isExistInternalMemory_2 = false;
        private bool _isExistInternalMemory_3 = false;
        private bool _isExistExternalMemory = false;
        private bool _isShowMemorySelectTool = false;
        #endregion
        private bool _filterPendingFlag = false;
        string _searchText = string.Empty;

        //For Drag&Drop
        bool _bDragAndDropContextOpened = false;

        //timer for ListLoading, if connectionMode = iTunes Command don't Response
        System.Threading.Timer _timerListLoad = null;


        #region public member

        #region for bottom description items
        /// <summary>
        /// Free and total sizes of internal and external memory for the bottom description area;
        /// InitListFlag sets all four back to zero.
        /// </summary>
        long _inFreeSzie = 0;
        long _inTotalSize = 0;
        long _exFreeSzie = 0;
        long _exTotalSize = 0;
        int _listCount = 0;
        #endregion
        #region For Thumbnail UI
        int _selectedIndex = -1;
        object _selectedItem = null;
        string _localThumbnailFolder = string.Empty;
        #endregion

        #region for ConnectionMode 3 (MTP Mode)

        //For Wait Untill Metadata Transfer
        AutoResetEvent _waitMTPTransfer = null;
        Thread _getMetaDataThread = null;

        #endregion
        #region ForEbookTimerScan
        ulong _eBookCheckScanCount = 0;
        /// <summary>
        /// E-book scan timer; DeviceDisconnected disposes it and sets it to null before it
        /// de-initializes the e-book service.
        /// </summary>
        System.Threading.Timer _eBookScanTimer = null;
        #endregion
        #region SelectAll CheckBox
        bool _isAllSelected = false;
        #endregion


        #region For StatusMessage Move to Status Bar
        public bool StatusMessageOwner = true;
        public bool _isThumbnailViewSelected = true;
        #endregion
        string _statusBarMessage = "";

        #endregion //public member

        #region for Playlist1

        protected bool IsSupportMusicPlayList = false;

        private bool IsSupportPhotoAlbum = false;

        private bool IsSupportVideoPlayList = false;
        #endregion

        #region Playlist2
        private string _renameTargetPlaylistPath = string.Empty;
        private string _playlistNameForSaveToPC = string.Empty;
        ObservableCollection<MenuItem> _playlistMenuItems = null;

        // 리스트에서 Playlist 삭제 중임을 확인
        private bool IsPLdeleting = false;
        private bool PlayListExternalDND = false;
        #endregion

        #region for MTP Drag & drop

        public ITaskProvider _taskProviderForMTP = null;                // Drag & Drop - File Transfer

        
        #endregion

        #region For Download Progress
        protected bool bAbortDownload = true;
        #endregion




        #region For Playlist3
        string ExternalPlayListTitle = string.Empty;
        #endregion
        #region Drag & drop
        private string[] _arrDropFiles = null;

        private bool IsDeviceToDeviceDrop = false;        // Save Status 사용 중 VirtualRoot 바로 붙여 넣기할 경우	
        List<string> _listDragDropFiles = null;

        #endregion

        private bool _showLoadingAnimation = false;
        private string _DeviceName = "";
        private ReadytoPlayInfo _Info = null;

        #region BAT Test
        public bool IsBATTestMode = false;
        private int BATSuccessCount = 0;
        private int BATProgressCount = 0;
        private int BATTotalCount = 0;
        private long BATTotalValidFileSize = 0;
        public StringBuilder BATStringBuilder = null;
        #endregion

        #region Playlist Listing
        private bool isDeleteAllPlaylist = false;
        private bool isAddAllPlaylist = false;
        private bool isAddTolist = false;
        private bool isFirstListPlaylist = false;
        private AutoResetEvent _waitListPlaylistEvent = null;
        #endregion

        /// <summary>
        /// Sets up the view model for one content type. It stores the plugin, picks ConMode and may
        /// bind _itemsTable to a table shared by the host. It then reads the device's app support
        /// flags. Any exception inside the main block is only logged, and the object is still built
        /// from whatever state was reached.
        /// </summary>
        public DeviceCommBaseVM(DevicePluginBase plugin, EContentsType myContentsType)
        {
            try
            {
                // Standard application-settings migration: Upgrade copies the values saved under
                // the previous application version, then the flag is cleared and saved, so this
                // runs once after each upgrade.
                if (Settings.Default.UpgradeRequired)
                {
                    THNRLogger.Log("[jordan]<CommBase> Update User information");
                    Settings.Default.Upgrade();
                    Settings.Default.UpgradeRequired = false;
                    Settings.Default.Save();
                }

                Plugin = plugin;

                MyContentsType = myContentsType;

                // Created before any device query, so the event exists even if a later step in
                // this block throws.
                _waitMTPTransfer = new AutoResetEvent(false);

                if (MyContentsType != EContentsType.App)
                {
                    #region Connection
                    IDeviceConnectionInfo internalConInfo = null;
                    IDeviceConnectionInfo externalConInfo = null;
                    // Only browsable connections are considered. If there are several internal or
                    // several external entries, the last one seen of each kind is kept.
                    foreach (IDeviceConnectionInfo conInfo in Plugin.DeviceHost.DeviceHelper.Device.DeviceConnectionList)
                    {
                        if (conInfo.CanBeBrowsed)
                        {
                            if (conInfo.VolumeInfo == VolumeInfo.Internal)
                            {
                                internalConInfo = conInfo;
                            }
                            else if (conInfo.VolumeInfo == VolumeInfo.External)
                            {
                                externalConInfo = conInfo;
                            }
                        }
                    }
                    // Internal memory wins: when both kinds are present, ConMode comes from the
                    // internal connection. When neither is found, ConMode keeps the value it
                    // already had.
                    if (internalConInfo != null)
                    {
                        ConMode = internalConInfo.ConnectionMode;
                    }
                    else if (externalConInfo != null)
                    {
                        ConMode = externalConInfo.ConnectionMode;
                    }
                    #endregion
                }
                else
                {
                    // App views skip the connection scan and always use upnp.
                    ConMode = ConnectionMode.upnp;
                }

                ViewChangeByConnectionMode();

                // When listing from the root, the view uses one of the host's prebuilt tables in
                // place of its own: index 0 for Music, 1 for Photo, 2 for Video and 3 for EBook.
                // Any other content type leaves _itemsTable null here.
                if (plugin.DeviceHost.IsListingFromRoot)
                {
                    if (myContentsType == EContentsType.Music)
                    {
                        _itemsTable = Plugin.DeviceHost.ItemTable[0];
                    }
                    else if (myContentsType == EContentsType.Photo)
                    {
                        _itemsTable = Plugin.DeviceHost.ItemTable[1];
                    }
                    else if (myContentsType == EContentsType.Video)
                    {
                        _itemsTable = Plugin.DeviceHost.ItemTable[2];
                    }
                    else if (myContentsType == EContentsType.EBook)
                    {
                        _itemsTable = Plugin.DeviceHost.ItemTable[3];
                    }
                }

                SetColumnSet();


                #region 컨텐츠 타입별 화면처리 등 관한 Setting 값 지정

                // These flags record whether the device offers each media app; they are read once
                // here and not refreshed during this constructor.
                _isSupportMusic = Plugin.DeviceHelper.CheckSupportApp(DeviceServiceEnum.PodMusicPlayer);
                _isSupportVideo = Plugin.DeviceHelper.CheckSupportApp(DeviceServiceEnum.PodVideoPlayer);
                _isSupportPhoto = Plugin.DeviceHelper.CheckSupportApp(DeviceServiceEnum.PodPhoto);
                _isSupportEbook = Plugin.DeviceHelper.CheckSupportApp(DeviceServiceEnum.POD_EBOOK);

                #endregion 컨텐츠 타입별 화면처리 등 관한 Setting 값 지정
            }
            catch (Exception e)
            {
                // Only the message is logged; construction goes on, and the MTP check below still
                // runs with whatever ConMode was set before the failure.
                THNRLogger.Log(e.Message);
            }

            // In MTP mode VisibilityIsMTPMode moves from its Collapsed default to Hidden, so the
            // bound element stays invisible but keeps its layout space.
            if (ConMode == ConnectionMode.MTP)
            {
                VisibilityIsMTPMode = Visibility.Hidden;
            }

        }

        /// <summary>
        /// Tears down the view's device links. It stops the list-load timer and aborts and
        /// deregisters running delete and playlist-add tasks. It then stops playback and calls the
        /// subclass's EventUnregister hook. Last, it detaches the file, connection and playlist
        /// handlers and de-initializes the e-book service. Any exception is logged, and the
        /// remaining steps after the failing one are skipped.
        /// </summary>
        protected void DeviceDisconnected()
        {
            try
            {
                if (_timerListLoad != null) _timerListLoad.Dispose();

                // Each running task first gets a cancel title, is then aborted, and only then is
                // deregistered from the progress manager.
                if (_globalProvider != null)
                {
                    _globalProvider.Title = Res.MSG_DevFileDeleteCancel;
                    _globalProvider.Abort();
                    Plugin.PluginHost.ProgressManager.DeRegisterTask(_globalProvider);
                }

                if (_globalPlaylistAddProvider != null)
                {
                    _globalPlaylistAddProvider.Title = Res.MSG_DevPLItemAddCancel;
                    _globalPlaylistAddProvider.Abort();
                    Plugin.PluginHost.ProgressManager.DeRegisterTask(_globalPlaylistAddProvider);
                }

                PlayStop(false);
                EventUnregister();

                if (Plugin.DeviceHelper != null && Plugin.DeviceHelper.Device != null)
                {
                    // Removing a handler through a new delegate instance works because delegate
                    // equality compares the target and the method. The null checks skip this step
                    // when the helper or device is already gone.
                    Plugin.DeviceHelper.FileEvent -= new EventHandler<FileServiceEventArgs>(DeviceHelper_FileEvent);
                    Plugin.DeviceHelper.Device.AddableConnectionEvent -= new EventHandler(AddableConnection_Event);
                }

                // The playlist handlers are detached only for Music views.
                if (MyContentsType == EContentsType.Music && Plugin.DeviceHelper != null)
                {
                    Plugin.DeviceHelper.CreatePlayListEvent -= new EventHandler<PlayListEventArgs>(DeviceHelper_CreatePlayListEvent);
                    Plugin.DeviceHelper.InsertPlayListItemEvent -= new EventHandler<PlayListItemEventArgs>(DeviceHelper_InsertPlayListItemEvent);
                }

                if (_eBookDataService != null)
                {
                    if (_eBookScanTimer != null)
                    {
                        _eBookScanTimer.Dispose();
                        _eBookScanTimer = null;
                    }
                    _eBookDataService.DeInit();
                    _eBookDataService = null;
                }

            }
            catch (Exception e)
            {
                THNRLogger.Log(e.Message);
            }
        }

        protected virtual void EventUnregister()
        {
        }

        /// <summary>
        /// Handles a playlist created on the device, but only when the device supports the playlist
        /// service. A path not yet known is added to the table, and a new cache entry is made for
        /// it. A path already known has its cached items cleared, so they are read again.
        /// Exceptions are logged.
        /// </summary>
        protected void DeviceHelper_CreatePlayListEvent(object sender, PlayListEventArgs e)
        {
            try
            {
                if (Plugin.DeviceHelper.CheckSupportApp(DeviceServiceEnum.PODPlayList))
                {
                    object tp =
                        FindPluginPlaylistPath(e.PlaylistPath);           // Playlist(sub.pla) 루트에  존재하는지 검색하여 전달한 경로(e.PlaylistPath)에 생성
                    // A null result means the playlist is new. Its row is added as a user
                    // playlist, and the cache entry is named from the path without its extension:
                    // "\\Playlists\\Road.pla" gives "Road".
                    if (tp == null)
                    {
                        AddToPlayListTable(e.PlaylistPath, EPlaylistType.USER_PL);

                        //Added Playlist cache
                        PlayListItemManager newPListItemMgr = new PlayListItemManager(Path.GetFileNameWithoutExtension(e.PlaylistPath), e.PlaylistObjectID, e.PlaylistPUOID);
                        PlaylistItemMgr.Add(newPListItemMgr);
                    }
                    else
                    {
                        // For a playlist that is already known, the cache entry is looked up by
                        // the event's playlist name and its items are cleared.
                        if (PlaylistItemMgr != null)
                            ClearPlaylistItemMgr(FindPlaylistItemMgr(e.PlaylistName, PlaylistFindType.Name), 0, true);
                    }
                }
            }
            catch (Exception e1)
            {
                THNRLogger.Log(e1.Message);
            }
        }

        /// <summary>
        /// Reacts to an item being inserted into a device playlist. It finds the item's row in
        /// ItemsTable, copies it into _PlayListItemsTable and marks that playlist's cache as
        /// needing an update. Exceptions are logged.
        /// </summary>
        protected void DeviceHelper_InsertPlayListItemEvent(object sender, PlayListItemEventArgs e)
        {
            try
            {
                if (SelectedPlaylist != null)
                {
                    // Acts only when the playlist on screen has the name carried in e.ItemName;
                    // inserts into any other playlist change neither the table nor the cache.
                    if (SelectedPlaylist.Name.Equals(e.ItemName))
                    {
                        DataRow newRow = null;
                        string puoid = string.Empty;

                        // The row is looked up only for upnp, usbcm and MTP connections; in any
                        // other mode newRow stays null and nothing is added.
                        if ((ConMode == ConnectionMode.upnp) ||
                            (ConMode == ConnectionMode.usbcm) ||
                            (ConMode == ConnectionMode.MTP))
                        {
                            // An item path may start with a PUOID tag. For example,
                            // "[PUOID]1234\\song.mp3" is split at the backslash, and removing the
                            // tag from the first part leaves "1234".
                            if (e.ItemPath.StartsWith("[PUOID]"))
                            {
                                string[] array = e.ItemPath.Split(new char[] { '\\' });
                                puoid = array[0].Replace("[PUOID]", "");
                                // Single quotes are doubled so the id stays one string literal
                                // inside the DataTable filter expression; only the first matching
                                // row is used.
                                DataRow[] selectedFiles = ItemsTable.Select("PUOID = '" + puoid.Replace("'", "''") + "'");
                                if (selectedFiles != null && selectedFiles.GetLength(0) > 0)
                                {
                                    newRow = selectedFiles[0];
                                }
                            }
                            else
                            {
                                // Rows.Find takes the table's two-column primary key, here the
                                // path plus a location tag. The tag "in" is tried first, then
                                // "out_add1".
                                newRow = ItemsTable.Rows.Find(new object[] { e.ItemPath, "in" });
                                if (newRow == null)
                                {
                                    newRow = ItemsTable.Rows.Find(new object[] { e.ItemPath, "out_add1" });
                                }
                            }
                        }

                        if (newRow != null)
                        {
                            // Only rows whose IsListing flag is set are copied into the playlist
                            // view.
                            if (Convert.ToBoolean(newRow["IsListing"]))
                            {
                                // The values go in by position, so this order must match the
                                // column order of _PlayListItemsTable.
                                _PlayListItemsTable.Rows.Add(new object[]{newRow["IsListing"], newRow["LinkError"], newRow["PlayState"], 
                                    newRow["FileName"], newRow["FileSize"], newRow["Title"], newRow["Artist"], newRow["Album"], newRow["Genre"], 
                                    newRow["PlayTime"], newRow["Position"], newRow["FilePath"], newRow["OriPlayTime"], 
                                    newRow["VolumeInfo"],
                                    newRow["PUOID"], //감시에 의한 삽입
                                });
                            }

                            //Playlist cache Used
                            PlayListItemManager updatePListMgr = FindPlaylistItemMgr(e.ItemName, PlaylistFindType.Name);
                            // The cache entry is marked stale for any matched row, including rows
                            // not copied because IsListing is false.
                            if (updatePListMgr != null )
                                updatePListMgr.IsNeedUpdate = true;
                        }
                    }
                }
            }
            catch (Exception e1)
            {
                THNRLogger.Log(e1.Message);
            }
        }

        /// <summary>
        /// Resets the listing state before a new listing. The counters, playlist flags and memory
        /// sizes go back to their defaults, the playlist list and cache are emptied, and
        /// IsPlaylistLoaded becomes false.
        /// </summary>
        public void InitListFlag()
        {
            _listCount = 0;
            _FailCnt_PC = 0; _SuccessCnt_PC = 0;
            _playListFlag = false; _isShowPlayListTable = false; _listPlayList = false;

            // Invoke runs the clear on the UI thread and blocks until it finishes, so PlaylistList
            // is empty before the method goes on.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal,
                new Action(
                    delegate
                    {
                        if (PlaylistList != null)
                            PlaylistList.Clear();
                    })
                );

            if (PlaylistItemMgr != null)
                PlaylistItemMgr.Clear();

            _inFreeSzie = 0;
            _inTotalSize = 0;
            _exFreeSzie = 0;
            _exTotalSize = 0;

            IsPlaylistLoaded = false;
        }

        /// <summary>
        /// Clears the data tables, then reads device information: the device connection mode uses
        /// GetDeviceInformationWM, and every other mode uses GetDeviceInformation.
        /// </summary>
        public void InitConnectionInfo()
        {
            ClearDataTable();
            if (ConMode == ConnectionMode.device)
                GetDeviceInformationWM();
            else
                GetDeviceInformation();

            if (DevInfo_Current == null)
                return;
        }

        //비동기 콜의 응답처리 : 파일리스팅
        public void DataLoading(bool IsRefresh)
        {
            // Order of steps: clear the tables and the device cache, stop if the plugin is
            // disposed, then defer while the device is busy. After that comes the media privacy
            // lock check, and last the listing itself. Exceptions anywhere in these steps are
            // logged.
            try
            {
                ClearDataTable();
                Plugin.DeviceHelper.RefreshDeviceCache();        // 객체 캐쉬값만 Clear // 각 컨탠츠별 플러그인서비스에서 캐쉬된 기기정보 Clear

                // A disposed plugin stops here, after its tables and the device cache have already
                // been cleared.
                if (Plugin.IsDispose)
                {
                    return;
                }

                SetStatusOfListed();

                // In USB mode with no modem listing under way, listing is deferred. The loading
                // animation is shown, and a timer is started in its place. Once that timer exists,
                // a later call passes this block and goes on to list.
                if (ConMode == ConnectionMode.USB && !Plugin.DeviceHost.IsModemListing)
                {
                    if (_timerWaitForModemMemory == null)
                    {
                        if (Plugin.DeviceHost.IsListingFromRoot)
                        {
                            // The host's animation is set through BeginInvoke, so this call does
                            // not wait for the UI thread.
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                new Action(
                                    () =>
                                    {
                                        Plugin.DeviceHost.ShowLoadingAnimationofDevicePlugin(true);
                                    })
                                );
                        }
                        else
                        {
                            ShowLoadingAnimation = true;
                        }

                        string eventID = "DataLoading";
                        // The timer first fires at once (due time 0) and then every 5000 ms,
                        // passing "DataLoading" as its state to tmWaitForModemMemory.
                        _timerWaitForModemMemory = new System.Threading.Timer(tmWaitForModemMemory, eventID, 0, 5000);
                        return;
                    }
                }
                // upnp and usbcm skip the busy check: the animation is hidden, and the field for
                // the no-operation timer is cleared.
                if (ConMode == ConnectionMode.upnp || ConMode == ConnectionMode.usbcm)
                {
                    ShowLoadingAnimation = false;
                    _timerWaitForNoOperation = null;
                }
                else
                {
                    // In other modes, a transfer in progress defers listing behind a timer that
                    // fires at once and then every 2000 ms. If that timer already exists, listing
                    // goes ahead.
                    if (DevInfo_Current.Parent.CheckWorking(DeviceOperation.Transfer))
                    {
                        if (_timerWaitForNoOperation == null)
                        {
                            if (Plugin.DeviceHost.IsListingFromRoot)
                                Plugin.DeviceHost.ShowLoadingAnimationofDevicePlugin(true);
                            else
                                ShowLoadingAnimation = true;

                            string eventID = "DataLoading";
                            _timerWaitForNoOperation = new System.Threading.Timer(tmWaitForNoOperation, eventID, 0, 2000);
                            return;
                        }
                    }
                }
                //If the device is unlocked or is set to the Unrestricted mode
                bool usesPhoneInfo = false;

                //It is an Exception during TDMB, Send and receive SMS.
                //On this case, try to get Music And Video Items.
                usesPhoneInfo = DevInfo_Current.Parent.IsUsedPhoneinfo();
                // The media lock is checked for photo and video views, and for music only when the
                // device is not reported as using phone info.
                if (MyContentsType == EContentsType.Photo ||
                    MyContentsType == EContentsType.Video ||
                    (MyContentsType == EContentsType.Music && !usesPhoneInfo))
                {
                    // Any lock answer other than Unlock sends the user to the device host plugin
                    // and records the cancel; nothing is listed.
                    if (!(Plugin.DeviceHost.CheckPrivacyLock(PrivacyLockType.LockMedia) == LockResponseInfo.Unlock))
                    {
                        Plugin.PluginHost.PluginTree.GotoPlugin(Plugin.DeviceHost);
                        Plugin.DeviceHost.IsPrivacyLockCanceled = true;
                        return;
                    }
                    else
                    {
                        Plugin.DeviceHost.IsPrivacyLockCanceled = false;
                    }
                }
                
                // A refresh of an MTP photo view forces photo metadata to be fetched again.
                if (IsRefresh && IsMTPPhoto)
                {
                    NeedMTPPhotoMetadata = true;
                }

                #region Listing
                // Listing from the root fills the tables shared with the host; otherwise the view
                // lists its own data.
                if (Plugin.DeviceHost.IsListingFromRoot)
                {
                    ReLoadListDataRoot(IsRefresh);
                }
                else
                {
                    ReLoadListData(IsRefresh);
                }
                #endregion // Listing
            }
            catch (Exception e)
            {
                THNRLogger.Log(e.Message);
            }
        }

        /// <summary>
        /// Adds eMeta unless an entry with the same FileName is already present; a null argument is
        /// ignored. For example, two calls for "a.epub" leave one entry. The loop checks every
        /// entry and does not stop at the first match.
        /// </summary>
        private void AddEBookDownloadFolderMetaList(EBookMetadata eMeta)
        {
            if (eMeta == null) return;

            bool IsExist = false;
            foreach (EBookMetadata meta in EBookDownloadFolderMetaList)
            {
                if (meta.FileName == eMeta.FileName) IsExist = true;
            }

            if (!IsExist) EBookDownloadFolderMetaList.Add(eMeta);
        }

        #region 비동기 명령어 결과 콜백 함수
        /// <summary>
        /// Dispatches a device file event by its mode. DownloadEnd queues metadata fetching; Access
        /// passes a new file to DataProcessThread; Delete removes rows; FileRename queues metadata
        /// again; PODPlayListItemDel marks a playlist cache as stale. Nothing runs once the plugin
        /// is disposed, and every mode except DownloadEnd needs FileInfo and its ConInfo.
        /// </summary>
        private void FileEvent(FileServiceEventArgs e)
        {
            if (Plugin.IsDispose)
            {
                return;
            }

            #region By EventMode Check

            #region DownloadEnd : (Add File Complete)
            // Metadata is fetched only after listing has finished and items were added, and it is
            // queued on the UI dispatcher.
            if (e.EventMode == EventMode.DownloadEnd)
            {
                if (IsListed && IsItemsAdded)
                {
                    // 데이타를 모두 수신한 후 메타정보를 구하기 위한 로직 처리
                    Application.Current.Dispatcher.BeginInvoke(new NoParamTimerDelegete(GetMetaData), null);
                }
            }
            #endregion // DownloadEnd

            else
            {
                // FileEvent EventMode.Add ==> UI가 추가되지 않았을 때 
                // (Date loading 전, MTP 모드에서는 Table.ComuteExtendedProperties.IsLoaded = null)
                // 파일정보만 저장
                // 사유 - 기기에서 파일 추가할 경우 HostDeviceManager에서는 즉시 "add event"를 지원하기 때문에
                // ms-vista(start)에서 File 리스트 수신 중이 아닌 경우에도 s2g_file_add 관련 이벤트가 수신되는 경우 있음
                // ms-vista(end) 에서 추가되지 않은 파일에 대한 AddFile이 시도되면, add fileName null 현상 발생 
                if (e.FileInfo == null || e.FileInfo.ConInfo == null)
                    return;

                #region Access
                // Each filter below returns early: files on unbrowsable connections, podcast data,
                // unknown media types, voice recordings and unsupported files are dropped before a
                // row is made.
                if (e.EventMode == EventMode.Access)
                {
                    #region Protection
                    if (e.FileInfo.ConInfo != null && !e.FileInfo.ConInfo.CanBeBrowsed)
                    {
                        return; //Not Interested.	
                    }

                    if (Plugin.DeviceHost.CheckPodCastData(e.FileInfo))
                        return;
                    #endregion

                    #region MediaType Check
                    EMediaType mediaType = EMediaType.Unknown;
                    bool supported = Plugin.PluginHost.CheckSupportedMediaType(Plugin.DeviceHelper, e.FileInfo.Path, out mediaType);

                    // If the media type is unknown, the lowercased extension decides: ".dcf" and
                    // ".sap" are treated as supported music, and any other file is ignored.
                    if (mediaType == EMediaType.Unknown)
                    {
                        string ext = (new FileInfo(e.FileInfo.Path)).Extension.ToLowerInvariant();
                        if (!string.IsNullOrEmpty(ext) &&
                            (ext.Equals(".dcf") || ext.Equals(".sap")))
                        {
                            mediaType = EMediaType.Music;
                            supported = true;
                        }
                        else
                        {
                            return;//media type not relevant.
                        }
                    }
                    #endregion
                    #region voice dialing and recording protection
                    if ((mediaType & EMediaType.Music) == EMediaType.Music) // Record Voice and Voice Dialing skipping
                    {
                        if (Plugin.PluginHost.IsVoiceRecordFile(e.FileInfo.ConInfo.Parent.DCAProgID, e.FileInfo.Path))
                        {
                            return;//recorded, image and voice dialing file are excluded.                            
                        }
                    }
                    #endregion

                    // Returns when the host reports the file type as unsupported, even though its
                    // media type is known.
                    if (!supported)
                    {
                        return;//media over 4G size
                    }

                    CallbackInfo info;
                    // In root listing, directories are skipped and each view takes only files
                    // whose media type has its own bit. The EBook view and any other content type
                    // take nothing here.
                    if (Plugin.DeviceHost.IsListingFromRoot)
                    {
                        if (e.FileInfo.IsDirectory) return;

                        switch (MyContentsType)
                        {
                            case EContentsType.Music:
                                #region Music
                                if ((mediaType & EMediaType.Music) == EMediaType.Music)
                                {
                                    if ((mediaType & (EMediaType.Music | EMediaType.PLAYLIST | EMediaType.Document)) == mediaType)
                                    {
                                        return;// ringtone, playlist file are excluded.		
                                    }

                                    if (Plugin.PluginHost.IsVoiceRecordFile(e.FileInfo.ConInfo.Parent.DCAProgID, e.FileInfo.Path))
                                    {
                                        return;//voice dialing and recording are excluded.                            
                                    }

                                    info = new CallbackInfo(CallError.None, CallStatus.Progress, String.Empty
                                        , 0.0, 0.0, e.FileInfo, null);
                                    DataProcessThread(info);
                                }
                                #endregion
                                break;

                            case EContentsType.Photo:
                                #region Photo
                                if ((mediaType & EMediaType.Image) == EMediaType.Image)
                                {
                                    info = new CallbackInfo(CallError.None, CallStatus.Progress, String.Empty
                                        , 0.0, 0.0, e.FileInfo, null);
                                    DataProcessThread(info);
                                }
                                #endregion
                                break;

                            case EContentsType.Video:
                                #region Video
                                if ((mediaType & EMediaType.Video) == EMediaType.Video)
                                {
                                    info = new CallbackInfo(CallError.None, CallStatus.Progress, String.Empty
                                        , 0.0, 0.0, e.FileInfo, null);
                                    DataProcessThread(info);
                                }
                                #endregion
                                break;

                            case EContentsType.EBook:
                                break;

                            default:
                                break;
                        }
                    }
                    else
                    {
                        // Outside root listing, every file that passed the filters is processed,
                        // except in the EBook view.
                        if (MyContentsType != EContentsType.EBook)
                        {
                            info = new CallbackInfo(CallError.None, CallStatus.Progress, String.Empty
                                , 0.0, 0.0, e.FileInfo, null);
                            DataProcessThread(info);
                        }
                    }

                    IsItemsAdded = true;        // 파일리스팅 수행중에 추가된 파일에 대한 MetaData 강제설정, 리스팅이 완료되더라도 RefreshUI함수에 의해서 리스팅이 완료되지 않았다고 판단하는 원인 제공 
                }

                #endregion

                #region Delete : (File내부 S2G_FILE_DELETE 이벤트) 파일이 기기에서 삭제시 이벤트
                else if (e.EventMode == EventMode.Delete)
                {
                    // The memory type tag for the row is picked by which known connection the file
                    // came from. A path of "\\" means the file is removed by its PUOID instead of
                    // its path. Files from any other connection are ignored.
                    if (e.FileInfo.ConInfo == DevInfo_Internal)
                    {
                        if (e.FileInfo.Path == "\\")
                            DelToTable(GetStringMemoryType(EMemoryType.Internal), e.FileInfo.PUOID);
                        else
                            DelToTable(GetStringMemoryType(EMemoryType.Internal), e.FileInfo.Path, e.FileInfo.ConInfo);
                    }
                    else if (e.FileInfo.ConInfo == DevInfo_Internal_2)
                    {
                        if (e.FileInfo.Path == "\\")
                            DelToTable(GetStringMemoryType(EMemoryType.Internal_Add2), e.FileInfo.PUOID);
                        else
                            DelToTable(GetStringMemoryType(EMemoryType.Internal_Add2), e.FileInfo.Path, e.FileInfo.ConInfo);
                    }
                    else if (e.FileInfo.ConInfo == DevInfo_Internal_3)
                    {
                        if (e.FileInfo.Path == "\\")
                            DelToTable(GetStringMemoryType(EMemoryType.Internal_Add3), e.FileInfo.PUOID);
                        else
                            DelToTable(GetStringMemoryType(EMemoryType.Internal_Add3), e.FileInfo.Path, e.FileInfo.ConInfo);
                    }
                    else if (e.FileInfo.ConInfo == DevInfo_External)
                    {
                        if (e.FileInfo.Path == "\\")
                            DelToTable(GetStringMemoryType(EMemoryType.External_Add1), e.FileInfo.PUOID);
                        else
                            DelToTable(GetStringMemoryType(EMemoryType.External_Add1), e.FileInfo.Path, e.FileInfo.ConInfo);
                    }
                    else if (e.FileInfo.ConInfo == DevInfo_Ringtone)
                    {
                        // Ringtone memory uses the tag "in", the same tag the lookups above try
                        // first.
                        if (e.FileInfo.Path == "\\")
                            DelToTable("in", e.FileInfo.PUOID);
                        else
                            DelToTable("in", e.FileInfo.Path, e.FileInfo.ConInfo);
                    }
                }
                #endregion //Delete

                #region FileRename : (File이동 or 파일명 변경)
                else if (e.EventMode == EventMode.FileRename)
                {
                    // A rename after listing has finished queues a metadata refresh; MTP photo
                    // views also ask for photo metadata to be fetched again.
                    if (IsListed && IsItemsAdded)
                    {
                        if (IsMTPPhoto)
                        {
                            NeedMTPPhotoMetadata = true;
                        }

                        Application.Current.Dispatcher.BeginInvoke(new NoParamTimerDelegete(GetMetaData), null);
                    }
                }
                #endregion //FileRename

                #region PODPlayListItemDel
                else if (e.EventMode == EventMode.PODPlayListItemDel)
                {
                    // The event path is used as the playlist name to find the cache entry, which
                    // is marked to be read again.
                    PlayListItemManager playlistItemManager = FindPlaylistItemMgr(e.FileInfo.Path, PlaylistFindType.Name);
                    if (playlistItemManager != null)
                        playlistItemManager.IsNeedUpdate = true;

                    // A Music view that has not finished listing also lists its playlists again,
                    // queued on the UI dispatcher.
                    if (MyContentsType == EContentsType.Music && !IsListed)
                        Application.Current.Dispatcher.BeginInvoke(new NoParamTimerDelegete(ListPlayList), null);
                }
                #endregion//PODPlayListItemDel
            }
            #endregion
        }



        /// <summary>
        /// Handler attached to DeviceHelper.FileEvent (DeviceDisconnected detaches it); it only
        /// forwards to FileEvent.
        /// </summary>
        void DeviceHelper_FileEvent(object sender, FileServiceEventArgs e)
        {
            FileEvent(e);
        }

        /// <summary>
        /// Stores the e-book source paths as they are passed in, replacing any earlier selection.
        /// </summary>
        protected void DeviceCommBaseVM_setEBookSourcePathEvent(string[] sourcePath)
        {
            _eBookSelectedFiles = sourcePath;
        }
        #endregion// 비동기 명령어 결과 콜백 함수

        /// <summary>
        /// Returns the playlist table only while a list view exists and a playlist is selected; in
        /// every other case it returns the full item table.
        /// </summary>
        protected DataTable MusicTable
        {
            get
            {
                if (_mdListView != null)
                {
                    if (SelectedPlaylist != null)
                        return _PlayListItemsTable;
                }
                return _itemsTable;
            }
        }
    }
}
