/*
 * Base view model for a device content plugin. It holds the device connection info for each memory
 * area, and `UseViewEMemoryType` chooses which one `GetCurrentConnectionInfo` returns. Commands
 * bound from the UI are created lazily and reused, and most of their execute handlers are virtual
 * hooks that derived view models override. Timer callbacks poll the device until transfers stop or
 * modem listing begins, then hide the loading animation and reload data. Photo metadata loading
 * can be stopped and restarted through `UserStoppedMetadataLoading`, and `DevInfo_Current` decides
 * whether a restart is allowed.
 */
using GongSolutions.Wpf.DragDrop;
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
using Kies.UI.Controls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Kies.Plugin.DeviceCommonLib {
    public abstract partial class DeviceCommBaseVM : ViewModelBase, IDropTarget, IDragSource, IDropCallBackObject, IDragInfoObject, IShowLoadingAnimation, IViewProperties, IViewInWindowsExplorer {
        /// <summary>
        /// Backing fields for the commands below. Each is built on the first read of its `ICommand`
        /// property and then kept, so every binding sees the same instance and its `CanExecute`
        /// wiring.
        /// </summary>
        private RelayCommand _stopLoadPhotoMetaData;
        private RelayCommand _reLoadPhotoMetaData;
        private RelayCommand _ListViewCheckedCommand;
        private RelayCommand _ThumnailViewCheckedCommand;
        /// <summary>
        /// Holds the thumbnail sort direction; until `SortType` is set, it has the enum default,
        /// `Ascending`.
        /// </summary>
        private System.ComponentModel.ListSortDirection _SortType;

        private RelayCommand _thumbnailIncreaseSortCommand;
        private RelayCommand _thumbnailDecreaseSortCommand;
        private RelayCommand _thumbnailSortCommand;

        /// <summary>
        /// Filled in lazily by `PlaylistItemMgr`, so callers reading through that property never
        /// get null.
        /// </summary>
        private IList<PlayListItemManager> _playlistItemMgr;
        protected MultiDragListView _mdListView;
        public string[] _eBookSelectedFiles;
        private System.Windows.Visibility _openProperties;                
        private RelayCommand _SelectFileNotPCSaveCommand;

        private RelayCommand _addFilesCommand;
        private RelayCommand _addFolderCommand;
        private RelayCommand _delFilesCommand;
        private RelayCommand _saveFilesCommand;
        private RelayCommand _noticeCommand;

        private RelayCommand _ViewInWindowsExplorerCommand;
        private RelayCommand _selecteAllCommand;
        private RelayCommand _deSelectAllCommand;
        private RelayCommand _copyCommand;
        private RelayCommand _pasteCommand;
        private RelayCommand _viewPropertiesCommand;
        private RelayCommand _reLoadClickCommand;
        private RelayCommand _MemorySelectCommand_File;
        private RelayCommand _PreviewMouseLeftButtonDownCommand;

        private string _externalMemoryDirveName = "";
        private string _internalMemoryDirveName = "";
        private string _internalMemoryDirveName_2 = "";
        private string _internalMemoryDirveName_3 = "";

        private System.ComponentModel.BackgroundWorker bgwSearch = null;
        private IList _selectedItems;
        private RelayCommand _itemSelectionChangedCommand;
        private RelayCommand _showThumbnailViewCommand;
        private RelayCommand _showListViewCommand;

        private ContextMenu _userPlaylistContextMenu;
        private RelayCommand _addPlaylistCommand;
        private RelayCommand _addPhotoAlbumCommand;
        private RelayCommand _addVideoPlayListCommand;        
        private RelayCommand _deletePlaylistCommand;
        private RelayCommand _renamePlaylistCommand;
        private RelayCommand _saveToPCPlayListCommand;
        private RelayCommand _PlaylistMenuEnable;
        private RelayCommand _addToPlaylistCommand;
        private string[] arrTempDropFiles;

        private Action _pendingAction;

        private RelayCommand _ReadToPlayInfoCancel;
        private RelayCommand _refreshCommand;

        private List<string> BATDeleteTotalList;
        private int BATFileSendCount;
        string _batActionID;
        private ITaskProvider _taskProvider;

        private IPluginPlaylist _preGetPlaylist;

        private int _fileCount;
        private string _targetPath;

        private ContextMenu _memoryMenu;
        private IPluginPlaylist _playedPlaylist;

        private ConnectionMode _connectionMode;

        private DeviceType _deviceType;

        private ManagerType _managerType;
        /// <summary>
        /// Each concrete view model supplies the column names for its own content type here.
        /// </summary>
        protected abstract string[] MakeDataColumns { get; }
        
        protected DevicePluginBase Plugin { get => _plugin; set => _plugin = value; }

        private DevicePluginBase _plugin;
        protected EContentsType MyContentsType { get => _myContentsType; set => _myContentsType = value; }
        private EContentsType _myContentsType;
        /// <summary>
        /// The memory area currently in use. Both timer callbacks and `ReLoadPhotoMetaData_CanExec`
        /// treat a null value, or a null `Parent`, as having no device to work with.
        /// </summary>
        protected IDeviceConnectionInfo DevInfo_Current { get => _devInfoCurrent; set => _devInfoCurrent = value; }
        private IDeviceConnectionInfo _devInfoCurrent;
        /// <summary>
        /// `GetCurrentConnectionInfo` picks among this property and the other per-area connection
        /// infos below, based on `UseViewEMemoryType`.
        /// </summary>
        protected IDeviceConnectionInfo DevInfo_Internal { get => _devInfoInternal; set => _devInfoInternal = value; }
        private IDeviceConnectionInfo _devInfoInternal;
        protected IDeviceConnectionInfo DevInfo_Internal_2 { get => _devInfoInternal2; set => _devInfoInternal2 = value; }
        private IDeviceConnectionInfo _devInfoInternal2;
        protected IDeviceConnectionInfo DevInfo_Internal_3 { get => _devInfoInternal3; set => _devInfoInternal3 = value; }
        private IDeviceConnectionInfo _devInfoInternal3;
        protected IDeviceConnectionInfo DevInfo_External { get => _devInfoExternal; set => _devInfoExternal = value; }
        private IDeviceConnectionInfo _devInfoExternal;
        protected IDeviceConnectionInfo DevInfo_Ringtone { get => _devInfoRingtone; set => _devInfoRingtone = value; }
        private IDeviceConnectionInfo _devInfoRingtone;

        private ISyncJob _eBookJob;

        private Action<IEnumerable<string>> _filesAction;
        private object _syncObject;

        public bool PluginLoaded {

            get {

                return _plugInLoaded;
            }

            set {
                _plugInLoaded = value;

            }
        }



        /// <summary>
        /// Gates `ReLoadPhotoMetaData_Exec`: while this is false, the reload command does nothing
        /// even when it is enabled.
        /// </summary>
        public bool NeedMTPPhotoMetadata {

            get {

                return _needMTPPhotoMetadata;
            }

            set {

                _needMTPPhotoMetadata = value;
            }

        }


        /// <summary>
        /// Unlike the plain flags above, this setter raises a change notification, so the UI
        /// updates when thumbnail loading starts or ends.
        /// </summary>
        public bool PhotoThumbnailLoading {

            get {

                return _photoThumbnailLoading;
            }

            set {
                _photoThumbnailLoading = value;
                OnPropertyChanged("PhotoThumbnailLoading");
            }

        }

        /// <summary>
        /// The setter raises no notification for itself. Instead it drives `VisibilityIsMTPMode`,
        /// using `Hidden` rather than `Collapsed`, so the status bar keeps its layout space while
        /// invisible.
        /// </summary>
        public bool ShowThumbnailStatusBar {

            get {

                return _showThumbnailStatusBar;
            }

            set {

                _showThumbnailStatusBar = value;
                if (_showThumbnailStatusBar) {
                    VisibilityIsMTPMode = System.Windows.Visibility.Visible;

                } else {
                    VisibilityIsMTPMode = System.Windows.Visibility.Hidden;
                }

            }
        }


        /// <summary>
        /// True only for photo content on an MTP connection; every other content type or connection
        /// mode gives false.
        /// </summary>
        private bool IsMTPPhoto {

            get {

                if (MyContentsType == EContentsType.Photo && ConMode == ConnectionMode.MTP) {
                    return true;

                }
                return false;
            }

        }


        /// <summary>
        /// Set to true by the stop command and back to false by the reload command, so other code
        /// can tell a user stop from a natural finish.
        /// </summary>
        public bool UserStoppedMetadataLoading {

            get {
                return _userStoppedMetadataLoading;
            }
            set {

                _userStoppedMetadataLoading = value;
            }

        }




        public System.Windows.Visibility VisibilityIsMTPMode {

            get {
                return _VisibilityIsMTPMode;
            }
            set {
                _VisibilityIsMTPMode = value;
                OnPropertyChanged("VisibilityIsMTPMode");

            }
        }

        /// <summary>
        /// Chooses which connection info `GetCurrentConnectionInfo` returns, and notifies bindings
        /// on each set.
        /// </summary>
        public EMemoryType UseViewEMemoryType {
            get { return _UseViewMemorytype; }
            set {
                _UseViewMemorytype = value;
                OnPropertyChanged("UseViewEMemoryType");
            }
        }

        /// <summary>
        /// Maps the selected memory type to its connection info. For `Whole`, internal memory is
        /// preferred, and external memory is used only when no internal info is set; for example,
        /// with `DevInfo_Internal` null and `DevInfo_External` set, `Whole` yields external. Any
        /// memory type without a case here returns null, so callers must handle null.
        /// </summary>
        protected IDeviceConnectionInfo GetCurrentConnectionInfo() {
            IDeviceConnectionInfo dev = null;

            switch (UseViewEMemoryType) {
                case EMemoryType.Internal:
                    dev = DevInfo_Internal;
                    break;
                case EMemoryType.Internal_Add2:
                    dev = DevInfo_Internal_2;
                    break;
                case EMemoryType.Internal_Add3:
                    dev = DevInfo_Internal_3;
                    break;
                case EMemoryType.External_Add1:
                    dev = DevInfo_External;
                    break;

                case EMemoryType.Whole:
                    if (DevInfo_Internal == null) {
                        dev = DevInfo_External;
                    } else {
                        dev = DevInfo_Internal;
                    }
                    break;

                default:
                    break;
            }
            return dev;

        }




        public string BatActionID {
            get { return _batActionID; }
            set { _batActionID = value; }
        }




        /// <summary>
        /// Can always execute; the execute hook below is empty and virtual, so the view switch
        /// takes effect only in derived classes that override it.
        /// </summary>
        public ICommand ListViewCheckedCommand {
            get {
                if (_ListViewCheckedCommand == null) {
                    _ListViewCheckedCommand = new RelayCommand(ListViewCheckedCommand_Execute, canexecute => true);
                }
                return _ListViewCheckedCommand;
            }
        }
        public virtual void ListViewCheckedCommand_Execute(object sender) {
        }

        public ICommand ThumnailViewCheckedCommand {
            get {
                if (_ThumnailViewCheckedCommand == null) {
                    _ThumnailViewCheckedCommand = new RelayCommand(ThumnailViewCheckedCommand_Execute, canexecute => true);
                }
                return _ThumnailViewCheckedCommand;
            }
        }
        public virtual void ThumnailViewCheckedCommand_Execute(object sender) {
        }

        /// <summary>
        /// Before the value is stored, the setter syncs the check marks of the increase and
        /// decrease items under View &gt; Thumbnail Sort in the host main menu. If the plugin is
        /// missing or disposed, or either menu item can't be found, only the field and the
        /// notification change.
        /// </summary>
        public System.ComponentModel.ListSortDirection SortType {
            get { return _SortType; }
            set {
                if (Plugin != null && !Plugin.IsDispose) {
                    System.Windows.Controls.MenuItem root = Plugin.PluginHost.MainMenu.GetCategorySubMenu(Res.MNU_View, Res.MNU_ThumbnailSort);
                    System.Windows.Controls.MenuItem increase = Plugin.PluginHost.MainMenu.GetSubMenu(Res.MNU_SortIncrease, root);
                    System.Windows.Controls.MenuItem decrease = Plugin.PluginHost.MainMenu.GetSubMenu(Res.MNU_SortDecrease, root);

                    if (increase != null && decrease != null) {
                        // Exactly one of the two menu items stays checked: `Ascending` checks
                        // increase, and any other direction checks decrease.
                        if (value == System.ComponentModel.ListSortDirection.Ascending) {
                            increase.IsChecked = true;
                            decrease.IsChecked = false;
                        } else {
                            increase.IsChecked = false;
                            decrease.IsChecked = true;
                        }
                    }
                }

                _SortType = value;
                OnPropertyChanged("SortType");
            }
        }

        /// <summary>
        /// The increase and decrease sort commands are enabled only while the thumbnail view is
        /// selected; what they do is left to overrides of the virtual `_Executed` methods.
        /// </summary>
        public ICommand ThumbnailIncreaseSortCommand {
            get {
                if (_thumbnailIncreaseSortCommand == null) {
                    _thumbnailIncreaseSortCommand = new RelayCommand((p) => this.ThumbnailIncreaseSort_Executed(), (p) => this.ThumbnailIncreaseSort_CanExecuted());
                }
                return _thumbnailIncreaseSortCommand;
            }
        }
        public bool ThumbnailIncreaseSort_CanExecuted() {
            return this.IsThumbnailViewSelected;
        }
        public virtual void ThumbnailIncreaseSort_Executed() {
        }

        public ICommand ThumbnailDecreaseSortCommand {
            get {
                if (_thumbnailDecreaseSortCommand == null) {
                    _thumbnailDecreaseSortCommand = new RelayCommand((p) => this.ThumbnailDecreaseSort_Executed(), (p) => this.ThumbnailDecreaseSort_CanExecuted());
                }
                return _thumbnailDecreaseSortCommand;
            }
        }
        public bool ThumbnailDecreaseSort_CanExecuted() {
            return this.IsThumbnailViewSelected;
        }
        public virtual void ThumbnailDecreaseSort_Executed() {
        }

        public ICommand ThumbnailSortCommand {
            get {
                if (_thumbnailSortCommand == null) {
                    _thumbnailSortCommand = new RelayCommand((p) => this.ThumbnailSort_Executed(), (p) => this.ThumbnailSort_CanExecuted());
                }
                return _thumbnailSortCommand;
            }
        }
        public void ThumbnailSort_Executed() {
        }
        /// <summary>
        /// Enabled only for photo or video content, in thumbnail view, with a table that is not
        /// empty. For example, photo content with an `ItemsTable` of 0 rows gives false, while a
        /// null table skips the row check and falls through to the view test.
        /// </summary>
        public bool ThumbnailSort_CanExecuted() {
            if (MyContentsType != EContentsType.Photo && MyContentsType != EContentsType.Video) {
                return false;
            }
            if (ItemsTable != null && ItemsTable.Rows.Count <= 0) return false;

            return this.IsThumbnailViewSelected;
        }



        /// <summary>
        /// True when the two counters are equal, meaning the metadata count has caught up with the
        /// listed file count.
        /// </summary>
        private bool CheckAvailableDelete {
            get {
                if (_GetMetaDataFile == _ListFileCnt) return true;
                else return false;
            }
        }

        #region drag & drop

        /// <summary>
        /// Creates the list on first read and returns the same instance after that, so callers can
        /// add to it directly.
        /// </summary>
        public IList<PlayListItemManager> PlaylistItemMgr {
            get {
                if (_playlistItemMgr == null) _playlistItemMgr = new List<PlayListItemManager>();
                return _playlistItemMgr;
            }
        }

        #endregion

        private ITaskProvider _globalProvider { get => _taskProvider; set => _taskProvider = value; }





        protected IPluginPlaylist PreGetPlaylist { get => _preGetPlaylist; set => _preGetPlaylist = value; }





        /// <summary>
        /// Plain state flags with no change notification; bindings won't see updates to them.
        /// </summary>
        public bool IsListed {
            get { return _isListed; }
            set { _isListed = value; }
        }

        public bool IsItemsAdded {
            get { return _isItemsAdded; }
            set { _isItemsAdded = value; }
        }

        public bool IsPlaylistLoaded {
            get { return _isPlaylistLoaded; }
            set { _isPlaylistLoaded = value; }
        }
        /// <summary>
        /// The next three properties notify on set, so progress and title changes reach bound UI at
        /// once.
        /// </summary>
        public bool AddFileFinished {
            get { return _addFileFinished; }
            set { _addFileFinished = value; OnPropertyChanged("AddFileFinished"); }
        }

        public int ProgressbarforReadyToPlay {
            get { return _progressbarforReadyToPlay; }
            set { _progressbarforReadyToPlay = value; OnPropertyChanged("ProgressbarforReadyToPlay"); }
        }


        public string TitleAsAMediaType {
            get { return _titleAsAMediaType; }
            set { _titleAsAMediaType = value; OnPropertyChanged("TitleAsAMediaType"); }
        }

        public bool HeaderCheckEnable {
            get { return _HeaderCheckEnable; }
            set { _HeaderCheckEnable = value; OnPropertyChanged("HeaderCheckEnable"); }
        }


        /// <summary>
        /// The table is created on first read only when the device host is not listing from root.
        /// In root listing mode it stays null until a value is assigned.
        /// </summary>
        public DataTable ItemsTable {
            get {
                if (_itemsTable == null) {
                    if (Plugin.DeviceHost.IsListingFromRoot == false) {
                        _itemsTable = new DataTable("DataTable1");
                    }
                }
                // Every read also updates `HeaderCheckEnable`, which is off for a null table or a
                // default view with no visible rows. That means each read of `ItemsTable` raises a
                // `HeaderCheckEnable` notification.
                if (_itemsTable == null || _itemsTable.DefaultView.Count == 0) {
                    HeaderCheckEnable = false;
                } else {
                    HeaderCheckEnable = true;
                }

                return _itemsTable;
            }
            set {
                // When the value assigned is the same object as `MusicTable`, the stored field is
                // left as it is, but the `ItemsTable` notification is still raised so bindings
                // refresh.
                if (MusicTable == value) {
                    OnPropertyChanged("ItemsTable");
                } else {
                    _itemsTable = value;
                    OnPropertyChanged("ItemsTable");
                }
            }
        }

        /// <summary>
        /// Lazily created; assigning null through the setter makes the next read create a new empty
        /// list.
        /// </summary>
        protected List<EBookMetadata> EBookDownloadFolderMetaList {
            get {
                if (_eBookMetaList == null) _eBookMetaList = new List<EBookMetadata>();
                return _eBookMetaList;
            }
            set {
                _eBookMetaList = value;
            }
        }

        ISyncJob EBookJob { get => _eBookJob; set => _eBookJob = value; }
        /// <summary>
        /// Returns null once the plugin is disposed. Otherwise it asks the device center for the
        /// `IEBook` data service of the current device on first use and caches it.
        /// </summary>
        IEBook EBookDataService {
            get {
                if (Plugin.IsDispose) return null;
                if (_eBookDataService == null) _eBookDataService = Plugin.PluginHost.DeviceCenter.GetDeviceHelper(Plugin.DeviceHost.DeviceHelper.Device).GetDataService<IEBook>();
                return _eBookDataService;
            }
        }


        /// <summary>
        /// Builds a fixed path under the roaming application data folder and creates the directory
        /// if it is missing.
        /// </summary>
        protected string TempFolderPath {
            get {
                string path = String.Format(@"{0}\Samsung\SUABnR\TempFiles", Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData));
                try {
                    if (Directory.Exists(path) == false) {
                        Directory.CreateDirectory(path);
                    }
                } catch (Exception e) {
                    THNRLogger.OutputDebugString("[dev]<CommBaseVM> Cannot Create TempFolder : error ==> " + e.Message);
                }


                // A trailing backslash is appended so callers can concatenate a file name
                // directly.
                return path += @"\";
            }
        }


        /// <summary>
        /// Timer callback that polls until the current device's parent reports no transfer in
        /// progress. While a transfer is running, each tick does nothing.
        /// </summary>
        private void tmWaitForNoOperation(object obj) {

            if (DevInfo_Current == null || DevInfo_Current.Parent == null) return;

            if (DevInfo_Current.Parent.CheckWorking(DeviceOperation.Transfer) == false) {

                // Disposing and clearing the timer means a tick that arrives after this one skips
                // the animation step. The animation hidden is the device host's when listing from
                // root, and this view model's otherwise.
                if (_timerWaitForNoOperation != null) {
                    _timerWaitForNoOperation.Dispose(); _timerWaitForNoOperation = null;
                    // Returning here also skips the reload below, so with no device host, no
                    // `DataLoading` call is made.
                    if (this.Plugin.DeviceHost == null) {
                        return;
                    }
                    if (this.Plugin.DeviceHost.IsListingFromRoot) this.Plugin.DeviceHost.ShowLoadingAnimationofDevicePlugin(false); else this.ShowLoadingAnimation = false;
                }


                // operation for waiting....
                string flag = obj as string;
                // The timer's state object picks the follow-up action; only the `"DataLoading"`
                // state triggers a reload, and it runs even if the timer was already cleared.
                if (flag == "DataLoading") {

                    DataLoading(false);
                }

            }

        }


        /// <summary>
        /// Timer callback that acts only once the device host reports modem listing. Until then
        /// each tick does nothing, and `Plugin` itself is assumed to be non-null here.
        /// </summary>
        private void tmWaitForModemMemory(object obj) {

            if (this.Plugin.DeviceHost != null && this.Plugin.DeviceHost.IsModemListing) {

                //기다리는거 끄고 다음 로딩 진행.
                if (_timerWaitForModemMemory != null) {
                    _timerWaitForModemMemory.Dispose(); _timerWaitForModemMemory = null;
                    if (this.Plugin.DeviceHost.IsListingFromRoot) this.Plugin.DeviceHost.ShowLoadingAnimationofDevicePlugin(false); else this.ShowLoadingAnimation = false;
                }
                // Device information is refreshed first, then data is reloaded. Both calls run on
                // every tick that sees modem listing, including ticks after the timer has been
                // cleared.
                GetDeviceInformation();
                DataLoading(false);
            }

        }




        public ICommand StopLoadPhotoMetaData {
            get {
                if (_stopLoadPhotoMetaData == null)
                    _stopLoadPhotoMetaData = new RelayCommand(StopLoadPhotoMetaData_Exec, StopLoadPhotoMetaData_CanExec);
                return _stopLoadPhotoMetaData;
            }
        }

        /// <summary>
        /// The user-stop flag is set before the metadata thread is stopped, so the stop is recorded
        /// as a user action.
        /// </summary>
        public void StopLoadPhotoMetaData_Exec(object sender) {
            this.UserStoppedMetadataLoading = true;
            StopMetaDataThread();
        }
        public bool StopLoadPhotoMetaData_CanExec(object sender) {
            return true;
        }

        public ICommand ReLoadPhotoMetaData {
            get {
                if (_reLoadPhotoMetaData == null)
                    _reLoadPhotoMetaData = new RelayCommand(ReLoadPhotoMetaData_Exec, ReLoadPhotoMetaData_CanExec);
                return _reLoadPhotoMetaData;
            }
        }

        /// <summary>
        /// Does nothing unless MTP photo metadata is needed. Otherwise it clears the user-stop flag
        /// and restarts metadata loading.
        /// </summary>
        public void ReLoadPhotoMetaData_Exec(object sender) {

            if (NeedMTPPhotoMetadata) {
                this.UserStoppedMetadataLoading = false;
                GetMetaData();
            }
        }
        /// <summary>
        /// Disabled when there is no current connection or parent device. While a transfer is
        /// running it stays enabled only if the plugin reports `IsGetMetaData`. For example, a
        /// transfer in progress with `IsGetMetaData` false gives false, and no transfer gives true.
        /// </summary>
        public bool ReLoadPhotoMetaData_CanExec(object sender) {
            bool _retVal = true;
            if (DevInfo_Current != null && DevInfo_Current.Parent != null) {
                if (DevInfo_Current.Parent.CheckWorking(DeviceOperation.Transfer) == true) {
                    if (!this.Plugin.IsGetMetaData) {
                        _retVal = false;
                    }
                }
            } else {
                _retVal = false;
            }
            return _retVal;

        }




        /// <summary>
        /// Returns the user's Personal (documents) folder on each read, and the base setter
        /// discards the value; it is virtual so derived classes can remember a real directory.
        /// </summary>
        public virtual string RecentSaveDirecotry {
            get {
                return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            }
            set { }
        }
    }
}
