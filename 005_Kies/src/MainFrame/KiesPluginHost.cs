/*
 * Acts as the host object that plugins receive. It hands out shared services, each built on first
 * read, reads plugin XML configurations from the Plugins folder into the plugin tree, and turns
 * device, disc and connection events into device hosts with their per-device plugins.
 * LoadPluginCoreModule makes sure the COM device components are registered and subscribes to
 * DeviceCenter events. LoadPluginConfiguration reads every config, replays devices that connected
 * earlier and picks the plugin to show. Shared state is the DeviceHost and DiscHost configs used
 * as templates, the ordered DevicePluginList, the per-host lists of unsupported plugins, and
 * _pluginTree, which only the PluginTree getter assigns, so that getter must run before any method
 * that uses the field directly. File-support checks compare a file's media type or extension with
 * the format lists a connected device reports, and CloseHostService and NormalTerminate handle
 * shutdown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using System.Xml.Serialization;

using Kies.Interface.Device;
using Kies.Interface.Framework;
using Kies.Interface.Util;
using Kies.MainFrame;
using Kies.Interface.MainUI;
using Kies.Interface.Multimedia.MediaPlay;

using Microsoft.Win32;
using Kies.Interface.Database;
using Kies.Common.MediaPlay;
using Kies.UI.Dialogs;
using Kies.Interface;
using Kies.Interface.Multimedia.Metadata;
using Kies.Interface.Multimedia.Imaging;
using Kies.Interface.StoreService;
using Kies.Interface.AllShare;
using Kies.Common.Util;
using Kies.Interface.Multimedia.DRM;
using System.Diagnostics;
using Kies.Common.MainUI;
using System.Globalization;

namespace Kies.MainFrame
{
    /// <summary>
    /// Nearly every service below follows one pattern: a private field and a getter that builds the
    /// object on first read and returns the same instance afterwards. Some of these getters pass
    /// this host or other services into the new object, so reading one property can create several
    /// services.
    /// </summary>
    public class KiesPluginHost : IPluginHost
    {
        // for default configuration file.
        private const string DEFAULT_DEVICEHOST_XML_FILENAME = @".\Plugins\DeviceHost\DeviceHost.xml";

        /// <summary>
        /// Built by the field initializer rather than lazily, so DRMManager returns this instance
        /// from the moment the host is constructed.
        /// </summary>
        private IDRMManagement _DRMManager = new Kies.Common.Metadata.DRM.DRMManagement();

        /// <summary>
        /// Backing field for CRMManager. Besides plugins, the PluginTree getter reads CRMManager,
        /// so building the tree also creates this manager.
        /// </summary>
        public Common.CRMManager.CRMManager _crmManager;

        public ICRMManager CRMManager
        {
            get
            {
                if (_crmManager == null)
                {
                    _crmManager = new Common.CRMManager.CRMManager();
                }
                return _crmManager;
            }
        }

        /// <summary>
        /// One DBManager instance is shared by every media database wrapper below (podcast, music,
        /// photo, video, e-book, disc album and device media files), since each is built from
        /// CoreDBManager.
        /// </summary>
        public Common.DBManager.DBManager _coreDBManager;

        public IDBManager CoreDBManager
        {
            get
            {
                if (_coreDBManager == null)
                {
                    _coreDBManager = new Common.DBManager.DBManager();
                }
                return _coreDBManager;
            }
        }
        /// <summary>
        /// Menu control handed to plugins through MainMenu, created on first read.
        /// </summary>
        private Common.MainUI.MenuControl _mainMenu;
        public IMenuControl MainMenu
        {
            get
            {
                if (_mainMenu == null)
                {
                    _mainMenu = new Common.MainUI.MenuControl();
                }
                return _mainMenu;
            }
        }

        /// <summary>
        /// Config read from the DeviceHost XML and used as the template for every device host. Each
        /// connected device, and the connection guide, is a separate instance of its PluginType.
        /// Only the first DeviceHost config is kept; LoadPluginConfiguration returns false for
        /// later ones.
        /// </summary>
        private KiesPluginInfo _deviceHostPluginInfo;

        /// <summary>
        /// DiscHost config used as the template when a disc is inserted; while it is null, inserted
        /// discs get no host.
        /// </summary>
        private KiesPluginInfo _discHostPluginInfo;
        /// <summary>
        /// Set only in BAT mode, to the plugin whose name is BATPlugin; SendBATResult and
        /// SendBATInternalResult deliver responses to it.
        /// </summary>
        private IPlugin _batPlugin;

        /// <summary>
        /// Per-device plugin configs kept sorted by OrderInCategory. LoadDevicePlugin walks it in
        /// this order for every real device host.
        /// </summary>
        private IList<KiesPluginInfo> _devicePluginList;

        public IList<KiesPluginInfo> DevicePluginList
        {
            get
            {
                if (_devicePluginList == null)
                {
                    _devicePluginList = new List<KiesPluginInfo>();
                }
                return _devicePluginList;
            }
        }

        /// <summary>
        /// Needs both full mode and an existing main window, whose Dispatcher it is given. While
        /// either is missing the getter returns null without caching anything, so a later read
        /// tries again.
        /// </summary>
        private IPlayManager _playManager;

        private IPlayManager PlayManager
        {
            get
            {
                if (_playManager == null && IsKiesFullMode)
                {
                    if (Application.Current != null && Application.Current.MainWindow != null)
                    {
                        Dispatcher d = Application.Current.MainWindow.Dispatcher;
                        _playManager = new MediaPlayManager(d, this);
                    }
                }

                return _playManager;
            }
        }

        private IPlayerControl _player;
        /// <summary>
        /// Wraps PlayManager, so it stays null in non-full mode or until the main window exists. A
        /// null result is not cached, so later reads try again.
        /// </summary>
        public IPlayerControl Player
        {
            get
            {
                if (_player == null && IsKiesFullMode)
                {
                    if (PlayManager != null)
                    {
                        _player = new PlayerControl(PlayManager);
                    }
                }
                return _player;
            }
        }

        /// <summary>
        /// Encoder manager built with this host as its argument.
        /// </summary>
        private Kies.Interface.Multimedia.IVideoEncoder _videoEncoder;

        public Interface.Multimedia.IVideoEncoder VideoEncoderManager
        {
            get
            {
                if (_videoEncoder == null)
                {
                    _videoEncoder = new Kies.Common.MediaPlay.VideoEncoderManager(this);
                }
                return _videoEncoder;
            }
        }

        /// <summary>
        /// LogManager behind KiesLogger; AddDevicePlugin logs load failures through it.
        /// </summary>
        private LogManager _logManager;
        public ILogger KiesLogger
        {
            get
            {
                if (_logManager == null)
                {
                    _logManager = new LogManager();
                }
                return _logManager;
            }
        }

        /// <summary>
        /// LoadPluginCoreModule also creates this object, after its COM registration checks. If
        /// this getter creates it first, LoadPluginCoreModule skips the registration step but still
        /// subscribes its handlers.
        /// </summary>
        private Common.DeviceService.DeviceCenter _deviceCenter;
        public IDeviceCenter DeviceCenter
        {
            get
            {
                if (_deviceCenter == null)
                {
                    _deviceCenter = new Common.DeviceService.DeviceCenter(this);
                }
                return _deviceCenter;
            }
        }

        private Common.AllShare.AllShareCenter _allshareCenter;
        /// <summary>
        /// The constructor normally creates and subscribes this object already. The getter only
        /// builds it when the constructor returned early or after CloseHostService has set the
        /// field back to null. In both places the connect and disconnect handlers are attached
        /// right after creation.
        /// </summary>
        public IAllShareCenter AllShareCenter
        {
            get
            {
                if (_allshareCenter == null)
                {
                    _allshareCenter = new Kies.Common.AllShare.AllShareCenter(this);
                    _allshareCenter.DeviceConnected += new Kies.Interface.AllShare.OnDeviceConnectionEvent(AllShareCenter_DeviceConnected);
                    _allshareCenter.DeviceDisconnected += new Kies.Interface.AllShare.OnDeviceConnectionEvent(AllShareCenter_DeviceDisconnected);
                }
                return _allshareCenter;
            }
        }

        private PluginTree _pluginTree;
        /// <summary>
        /// The only assignment of _pluginTree. Handlers and loaders that use the field directly
        /// fail with a null reference until something has read this property.
        /// </summary>
        public IPluginTree PluginTree
        {
            get
            {
                if (_pluginTree == null)
                {
                    _pluginTree = new PluginTree(CRMManager);
                }
                return _pluginTree;
            }
        }

        private IProgressManager _progressManager;
        /// <summary>
        /// Bound to the main window's Dispatcher, so it is null until a main window exists, and a
        /// null result is retried on the next read. CloseHostService shuts it down and clears the
        /// field.
        /// </summary>
        public IProgressManager ProgressManager
        {
            get
            {
                if (_progressManager == null)
                {
                    if (Application.Current != null && Application.Current.MainWindow != null)
                    {
                        Dispatcher d = Application.Current.MainWindow.Dispatcher;
                        _progressManager = new Common.MainUI.ProgressManager(d);
                    }
                }
                return _progressManager;
            }
        }

        private IProgressManager _wifiprogressManager;
        /// <summary>
        /// A second, independent progress manager on the same Dispatcher, kept apart from
        /// ProgressManager so their messages don't mix. CloseHostService shuts it down but keeps
        /// the reference.
        /// </summary>
        public IProgressManager WifiProgressManager
        {
            get
            {
                if (_wifiprogressManager == null)
                {
                    if (Application.Current != null && Application.Current.MainWindow != null)
                    {
                        Dispatcher d = Application.Current.MainWindow.Dispatcher;
                        _wifiprogressManager = new Common.MainUI.ProgressManager(d);
                    }
                }
                return _wifiprogressManager;
            }
        }
        private IProgressManager _BatChExportImportProgressManager;
        /// <summary>
        /// A third progress manager, built the same way as the other two, and shut down but not
        /// cleared in CloseHostService.
        /// </summary>
        public IProgressManager BatChExportImportProgressManager
        {
            get
            {
                if (_BatChExportImportProgressManager == null)
                {
                    if (Application.Current != null && Application.Current.MainWindow != null)
                    {
                        Dispatcher d = Application.Current.MainWindow.Dispatcher;
                        _BatChExportImportProgressManager = new Common.MainUI.ProgressManager(d);
                    }
                }
                return _BatChExportImportProgressManager;
            }
        }
        private IMetadataManager _metaDataManager;
        /// <summary>
        /// Metadata facade created on first read.
        /// </summary>
        public IMetadataManager MetadataManager
        {
            get
            {
                if (_metaDataManager == null)
                {
                    _metaDataManager = new Kies.Common.Metadata.MetadataManagerFacade();
                }
                return _metaDataManager;
            }
        }
        /// <summary>
        /// Returns the instance made by the field initializer, never null.
        /// </summary>
        public IDRMManagement DRMManager
        {
            get
            {
                return _DRMManager;
            }
        }

        private IMediaFileInfo _MediaFileInfo;
        public IMediaFileInfo MediaFileInfo
        {
            get
            {
                if (_MediaFileInfo == null)
                {
                    _MediaFileInfo = new Kies.Common.Metadata.MediaFileInfo();
                }
                return _MediaFileInfo;
            }
        }
        private ILyricsHelper _LyricsHelper;
        /// <summary>
        /// Built with EnvironVar.Region, so the first read here also creates EnvironVar if it
        /// doesn't exist yet.
        /// </summary>
        public ILyricsHelper LyricsHelper
        {
            get
            {
                if (_LyricsHelper == null)
                {
                    _LyricsHelper = new Kies.Common.Metadata.LyricsHelper(EnvironVar.Region);
                }
                return _LyricsHelper;
            }
        }

        private IEnvironVar _EnvironVar;
        /// <summary>
        /// Source of the locale, region, SDK and local version strings and the default folder paths
        /// used across this class. The constructor reads it first, for the resource culture.
        /// </summary>
        public IEnvironVar EnvironVar
        {
            get
            {
                if (_EnvironVar == null)
                {
                    _EnvironVar = new EnvironVar();
                }
                return _EnvironVar;
            }
        }

        private IDragDropHelper _DragDropHelper;
        /// <summary>
        /// Drag-and-drop helper created on first read.
        /// </summary>
        public IDragDropHelper DragDropHelper
        {
            get
            {
                if (_DragDropHelper == null)
                {
                    _DragDropHelper = new KiesDragDropHelper();
                }

                return _DragDropHelper;
            }
        }

        private IImageHelper _ImageHelper;
        /// <summary>
        /// Image helper; the music, photo and video databases receive this same instance.
        /// </summary>
        public IImageHelper ImageHelper
        {
            get
            {
                if (_ImageHelper == null)
                {
                    _ImageHelper = new ImageUtility();
                }
                return _ImageHelper;
            }
        }

        private IMyfreeCodecCheck _MyfreeCodecChecker;
        /// <summary>
        /// The first read runs CheckCommonUtilVersion before creating the checker. When that check
        /// finds leftover library files it starts NormalTerminate, which shuts the application
        /// down.
        /// </summary>
        public IMyfreeCodecCheck MyfreeCodecChecker
        {
            get
            {
                if (_MyfreeCodecChecker == null)
                {
                    CheckCommonUtilVersion();
                    _MyfreeCodecChecker = new Kies.Common.Util.MyfreeCodec();
                }
                return _MyfreeCodecChecker;
            }
        }

        private Common.MediaDB.PodcastDB _podcastDB;
        /// <summary>
        /// Podcast database over the shared CoreDBManager.
        /// </summary>
        public IPodcastDB PodcastDB
        {
            get
            {
                if (_podcastDB == null)
                {
                    _podcastDB = new Common.MediaDB.PodcastDB(this.CoreDBManager);
                }
                return _podcastDB;
            }
        }

        private Common.MediaDB.MusicDB _musicDB;
        /// <summary>
        /// Music, photo and video databases take both the shared DB manager and the shared
        /// ImageHelper.
        /// </summary>
        public IMusicDB MusicDB
        {
            get
            {
                if (_musicDB == null)
                {
                    _musicDB = new Common.MediaDB.MusicDB(this.CoreDBManager, this.ImageHelper);
                }
                return _musicDB;
            }
        }

        private Common.MediaDB.PhotoDB _photoDB;
        public IPhotoDB PhotoDB
        {
            get
            {
                if (_photoDB == null)
                {
                    _photoDB = new Common.MediaDB.PhotoDB(this.CoreDBManager, this.ImageHelper);
                }
                return _photoDB;
            }
        }

        private Common.MediaDB.VideoDB _videoDB;
        public IVideoDB VideoDB
        {
            get
            {
                if (_videoDB == null)
                {
                    _videoDB = new Common.MediaDB.VideoDB(this.CoreDBManager, this.ImageHelper);
                }
                return _videoDB;
            }
        }

        private Common.MediaDB.EBookDB _eBookDB;
        /// <summary>
        /// E-book database over the shared CoreDBManager.
        /// </summary>
        public IEBookDB EBookDB
        {
            get
            {
                if (_eBookDB == null)
                {
                    _eBookDB = new Common.MediaDB.EBookDB(this.CoreDBManager);
                }
                return _eBookDB;
            }
        }

        private Common.MediaDB.DiscAlbumDB _discAlbumDB;
        /// <summary>
        /// Disc album database over the shared CoreDBManager.
        /// </summary>
        public Kies.Interface.Database.IDiscAlbumDB DiscAlbumDB
        {
            get
            {
                if (_discAlbumDB == null)
                {
                    _discAlbumDB = new Common.MediaDB.DiscAlbumDB(this.CoreDBManager);
                }
                return _discAlbumDB;
            }
        }
        /// <summary>
        /// Public backing field for DeviceMediaFileManager; the getter fills it with a manager over
        /// the shared CoreDBManager.
        /// </summary>
        public Common.Util.DeviceMediaDBManager _deviceMediaFileManager;
        public Kies.Interface.Util.IDeviceFileDBManager DeviceMediaFileManager
        {
            get
            {
                if (_deviceMediaFileManager == null)
                {
                    _deviceMediaFileManager = new Common.Util.DeviceMediaDBManager(this.CoreDBManager);
                }
                return _deviceMediaFileManager;
            }
        }

        private IFileFormatManager _fileFormatManager;
        /// <summary>
        /// File format manager; CheckSupportedMediaType asks it for a file's media type before
        /// falling back to the extension.
        /// </summary>
        public IFileFormatManager FileFormatManager
        {
            get
            {
                if (_fileFormatManager == null)
                {
                    _fileFormatManager = new Kies.Common.Metadata.FileFormat();
                }
                return _fileFormatManager;
            }
        }

        private Common.MainUI.CommonDialog _commonDlg;
        /// <summary>
        /// Common dialog helper created on first read.
        /// </summary>
        public ICommonDialog CommonDialog
        {
            get
            {
                if (_commonDlg == null)
                {
                    _commonDlg = new Kies.Common.MainUI.CommonDialog();
                }
                return _commonDlg;
            }
        }

        private ClipboardManager _clipboardManager;
        /// <summary>
        /// Clipboard manager created on first read.
        /// </summary>
        public IClipboardManager ClipboardManager
        {
            get
            {
                if (_clipboardManager == null)
                {
                    _clipboardManager = new ClipboardManager();
                }
                return _clipboardManager;
            }
        }

        private Common.StoreManager.StoreManager _storeManager;
        /// <summary>
        /// Store manager built with this host.
        /// </summary>
        public IStoreManager StoreManager
        {
            get
            {
                if (_storeManager == null)
                {
                    _storeManager = new Common.StoreManager.StoreManager(this);
                }
                return _storeManager;
            }
        }

        /// <summary>
        /// Reads the flag from the running App. Unlike IsKiesFullMode it does not check
        /// Application.Current for null, so it needs a running App.
        /// </summary>
        public bool IsKiesBATMode
        {
            get
            {
                return ((App)Application.Current).IsKiesBATMode;
            }
        }

        /// <summary>
        /// Passes through the App's WiFi screen flag, with the same need for a running App.
        /// </summary>
        public bool IsWifiScreenShow
        {
            get
            {
                return ((App)Application.Current).IsWifiScreenShow;
            }
        }

        private string _DummyPluginName = "";
        /// <summary>
        /// LoadDummyPluginConfiguration sets this to the name it receives before it constructs the
        /// dummy store plugin. LoadPluginConfiguration passes a store directory's full path as that
        /// name.
        /// </summary>
        public string DummyPluginName
        {
            get { return _DummyPluginName; }
            set { _DummyPluginName = value; }
        }

        /// <summary>
        /// False when there is no Application. It gates creation of PlayManager and Player, and
        /// LoadPluginConfiguration uses the App flag to choose between reading every plugin
        /// directory or only DeviceHost.
        /// </summary>
        public bool IsKiesFullMode
        {
            get
            {
                if (Application.Current == null)
                    return false;
                return ((App)Application.Current).IsKiesFullMode;
            }
        }

        /// <summary>
        /// Passes through the App's BR flag, false when no Application exists.
        /// </summary>
        public bool IsBRFlag
        {
            get
            {
                if (Application.Current == null)
                    return false;
                return ((App)Application.Current).IsBRFlag;
            }
        }

        /// <summary>
        /// Passes through the App's restore file path, or string.Empty when no Application exists.
        /// </summary>
        public string RestoreFilePath
        {
            get
            {
                if (Application.Current == null)
                    return string.Empty;
                return ((App)Application.Current).RestoreFilePath;
            }
        }

        private bool _IsAuthorWork;
        /// <summary>
        /// Plain flag that plugins can get and set; this class neither sets nor reads it.
        /// </summary>
        public bool IsAuthorWork
        {
            get
            {
                return _IsAuthorWork;
            }
            set
            {
                _IsAuthorWork = value;
            }
        }
        /// <summary>
        /// Set by LoadPluginConfiguration() on its first full-mode call, after which further calls
        /// return at once. In lite mode it stays false, so the configuration pass can run again.
        /// </summary>
        public bool IsKiesFullLoaded;

        private bool _isExistPreConnectedDevice = false;
        /// <summary>
        /// Set when a device connects during detect time or while the connection guide is the
        /// current plugin, and cleared once a real device's host is loaded. LoadPluginConfiguration
        /// reads it to open the DeviceHost entry instead of the saved plugin.
        /// </summary>
        public bool IsExistPreConnectedDevice
        {
            get
            {
                return _isExistPreConnectedDevice;
            }
            set
            {
                _isExistPreConnectedDevice = value;
            }
        }

        private bool _isDeviceDetectTime = true;
        /// <summary>
        /// Starts true. While true, a dummy device can trigger loading of the default DeviceHost
        /// config, and any connection marks a pre-connected device.
        /// </summary>
        public bool IsDeviceDetectTime
        {
            get
            {
                return _isDeviceDetectTime;
            }
            set
            {
                _isDeviceDetectTime = value;
            }
        }

        #region [Thread Synchronization]
        #region [Normal Termination]
        /// <summary>
        /// synchronization event for plugin host liveupdate
        /// default status is false ( block status ); waiters call EventWaitHandle.WaitOne()
        /// and are released when EventWaitHandle.Set() is called.
        /// </summary>
        private ManualResetEvent _pluginHostLiveUpdateFinishEvent;
        /// <summary>
        /// Created on first read in the non-signalled state and kept for the host's lifetime. The
        /// getter itself never resets or signals it.
        /// </summary>
        public ManualResetEvent PluginHostLiveUpdateFinishEvent
        {
            get
            {
                if (_pluginHostLiveUpdateFinishEvent == null)
                    _pluginHostLiveUpdateFinishEvent = new ManualResetEvent(false);
                return _pluginHostLiveUpdateFinishEvent;
            }
        }
        #endregion [Normal Termination]
        #endregion [Thread Synchronization]
        /// <summary>
        /// When the App is already shutting down, the constructor returns before setting the
        /// resource culture or log level and before creating AllShareCenter. Otherwise it
        /// initializes those in this order, starting with EnvironVar, because the culture comes
        /// from its Locale.
        /// </summary>
        public KiesPluginHost()
        {
            if (((App)Application.Current).IsShutDown)
            {
                return;
            }
#pragma warning disable 612, 618
            Kies.Locale.Resources.Res.Culture = new CultureInfo(this.EnvironVar.Locale);
#pragma warning restore 612, 618
            // The log level comes from a registry-backed setting and must be set before the SDK
            // version line below is logged.
            Kies.Interface.Util.KiesLogger.InitLogLevel(Common.Util.RegistryManager.LogLevel);

            THNRLogger.Log("PluginHost SDK Version:" + EnvironVar.SDKVersion);

            // At this point the field can only be null, so AllShareCenter is always created and
            // its two connection events are always subscribed here.
            if (_allshareCenter == null)
            {
                _allshareCenter = new Kies.Common.AllShare.AllShareCenter(this);
                _allshareCenter.DeviceConnected += new Kies.Interface.AllShare.OnDeviceConnectionEvent(AllShareCenter_DeviceConnected);
                _allshareCenter.DeviceDisconnected += new Kies.Interface.AllShare.OnDeviceConnectionEvent(AllShareCenter_DeviceDisconnected);
            }
        }


        /// <summary>
        /// Registers the device manager component first and the device file service second, running
        /// the external registrar if needed. If either step fails, it returns without creating
        /// DeviceCenter or subscribing, so no device or disc events reach this host. Each call adds
        /// the five handlers again, so it belongs to a single start-up call.
        /// </summary>
        public void LoadPluginCoreModule()
        {
            if (_deviceCenter == null)
            {
                if (!RegisterCOMDeviceManagerIfNotRegistered(true))
                    return;

                if (!RegisterCOMDeviceManagerIfNotRegistered(false))
                    return;

                _deviceCenter = new Common.DeviceService.DeviceCenter(this);

            }

            // The connect, disconnect, unlock, disc-insert and disc-eject handlers below all work
            // on _pluginTree, so the PluginTree property must have been read before DeviceCenter
            // raises these events.
            _deviceCenter.OnDeviceConnected += new DeviceEventHandler(DeviceServiceCenter_OnDeviceConnected);
            _deviceCenter.OnDeviceDisconnected += new DeviceEventHandler(DeviceCenter_OnDeviceDisconnected);
            _deviceCenter.OnDeviceUnLocked += new DeviceEventHandler(DeviceServiceCenter_OnDeviceUnLocked);
            _deviceCenter.OnDiscInsertedEvent += new Common.DeviceService.DeviceCenter.CDEventhandler(DeviceCenter_OnDiscInsertedEvent);
            _deviceCenter.OnDiscEjectedEvent += new Common.DeviceService.DeviceCenter.CDEventhandler(DeviceCenter_OnDiscEjectedEvent);

        }

        private void PreloadModule()
        {

        }

        private void AllShareCenter_DeviceDisconnected(IAllShareDevice device)
        {

        }

        private void AllShareCenter_DeviceConnected(IAllShareDevice device)
        {

        }

        /// <summary>
        /// A disc host is found by drive letter, because DeviceCenter_OnDiscInsertedEvent names
        /// each disc host after its drive. PluginUnloadingEvent listeners are told before the
        /// plugin unloads; then it is taken out of the tree. An eject for a drive with no host does
        /// nothing.
        /// </summary>
        private void DeviceCenter_OnDiscEjectedEvent(string driveLetter, bool isAudioCD)
        {
            var deviceHost = this._pluginTree.FindDiscDeviceHostVM(driveLetter);

            if (deviceHost == null)
            {
                return;
            }

            if (PluginUnloadingEvent != null)
            {
                this.PluginUnloadingEvent(deviceHost.Plugin);
            }

            deviceHost.Plugin.UnloadPlugin();

            if (deviceHost != null)
            {
                _pluginTree.RemovePlugin(deviceHost.Plugin);
            }
        }

        private void DeviceCenter_OnDiscInsertedEvent(string driveLetter, bool isAudioCD)
        {
            // A disc host is made from the DiscHost config, like a device host from the DeviceHost
            // one; without that config (read with the plugin tree) there is none. It is named after
            // its drive, which is how the eject finds it again.
            if (_discHostPluginInfo == null)
            {
                return;
            }

            // The disc host type must have a constructor taking this host as its only argument,
            // because Activator.CreateInstance is called with that single argument.
            IDiscHost discHost = (IDiscHost)Activator.CreateInstance(_discHostPluginInfo.PluginType, this);
            discHost.PluginInfo = _discHostPluginInfo;
            discHost.PluginName = driveLetter;
            _pluginTree.AddPlugin(discHost);
        }

        /// <summary>
        /// Removes the host that owns this device helper. Whether it was the only device host and
        /// also the selection is worked out before removal; in that case the default plugin is
        /// expanded afterwards. Example: one phone selected, count 1, so IsAlone is true; after
        /// removal the guide is refreshed and ExpandDefaultPlugin runs.
        /// </summary>
        private void DeviceCenter_OnDeviceDisconnected(IDeviceHelper deviceHelper)
        {
            if (this._pluginTree != null && deviceHelper != null)
            {
                var plugin = this._pluginTree.FindDeviceHostVM(deviceHelper);
                if (plugin != null)
                {
                    bool IsAlone = false;
                    int CurrentCount = _pluginTree.GetDeviceHostVMCount();
                    if (CurrentCount == 1 && _pluginTree.CurrentPlugin is IDeviceHost)
                        IsAlone = true;
                    // The guide refresh runs after a successful removal and also when removal
                    // throws, so the connection guide is reconsidered either way. The exception
                    // itself is not rethrown.
                    try
                    {
                        _pluginTree.RemovePlugin(plugin.Plugin);
                        RefreshDeviceConnectionGuidePlugin();
                    }
                    catch
                    {
                        RefreshDeviceConnectionGuidePlugin();
                    }

                    if (IsAlone)
                    {
                        this._pluginTree.ExpandDefaultPlugin();
                    }
                }
            }
        }

        /// <summary>
        /// Walks the DeviceHost category for the host whose DeviceHelper is this same object and
        /// tells it to unlock its view. The break ends only the inner loop over that category's
        /// children. Any exception is logged and swallowed.
        /// </summary>
        private void DeviceServiceCenter_OnDeviceUnLocked(IDeviceHelper deviceHelper)
        {
            try
            {
                foreach (var category in _pluginTree.PluginCategoryVMList)
                {
                    if (category.CategoryType == PluginCategoryEnum.DeviceHost)
                    {
                        foreach (var item in category.Children)
                        {
                            var host = item.DataContext as IDeviceHost;
                            if (host != null && host.DeviceHelper == deviceHelper)
                            {
                                host.DeviceUnLockView();
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                THNRLogger.Log("[Plugin Host] DeviceServiceCenter_OnDeviceUnLocked" + e.ToString());
            }
        }

        /// <summary>
        /// Creates and loads a device host for a newly connected device. If the DeviceHost config
        /// has not been read yet, the device is skipped; LoadPluginConfiguration later replays all
        /// connected devices through this method. Exceptions anywhere in the sequence are logged
        /// and swallowed.
        /// </summary>
        private void DeviceServiceCenter_OnDeviceConnected(IDeviceHelper deviceHelper)
        {
            // A device counts as pre-connected if it arrives during detect time or while the
            // connection guide is showing. LoadPluginConfiguration then opens the device host
            // rather than the saved plugin.
            if ((IsDeviceDetectTime) || (this.PluginTree.CurrentPlugin == _pluginTree.GetDeviceConnectionGuidePlugin()))
            {
                IsExistPreConnectedDevice = true;
            }
            try
            {
                // A dummy device during detect time is enough reason to read the default
                // DeviceHost config early, from a path relative to the working directory. Real
                // devices wait for the normal configuration pass.
                if (_deviceHostPluginInfo == null && deviceHelper != null && deviceHelper.Device.IsDummyDevice && IsDeviceDetectTime)
                {
                    LoadPluginConfiguration(DEFAULT_DEVICEHOST_XML_FILENAME);
                }

                if (_deviceHostPluginInfo == null || deviceHelper == null)
                    return;

                // A phone whose host LoadPluginConfiguration already made is not added again.
                if (_pluginTree.FindDeviceHostVM(deviceHelper) != null)
                    return;

                // Like all hosts, the device host type is built with this host as its single
                // constructor argument. It gets the shared DeviceHost config and the helper for
                // this device.
                IDeviceHost deviceHost = (IDeviceHost)Activator.CreateInstance(_deviceHostPluginInfo.PluginType, this);
                deviceHost.PluginInfo = _deviceHostPluginInfo;
                deviceHost.DeviceHelper = deviceHelper;

                // Only dummy devices with a name get a connecting message, posted through the new
                // host's PluginHost.ProgressManager.
                if (!string.IsNullOrEmpty(deviceHost.DeviceHelper.DeviceName) &&
                    deviceHost.DeviceHelper.Device.IsDummyDevice)
                {
                    deviceHost.PluginHost.ProgressManager.RegisterMessage(
                        string.Format(Kies.Locale.Resources.Res.MSG_DeviceConnecting, deviceHost.DeviceHelper.DeviceName));
                }

                // The host goes into the tree before LoadDevicePlugin, because that method adds
                // each device plugin to the tree under its host. The guide refresh comes last,
                // when the new host is counted.
                _pluginTree.AddPlugin(deviceHost);

                deviceHost.LoadDevicePlugin();
                RefreshDeviceConnectionGuidePlugin();
                // Only a real device clears the flag. A dummy device leaves it set, so the start
                // page still goes to the device host.
                if (IsExistPreConnectedDevice && !deviceHelper.Device.IsDummyDevice)
                {
                    IsExistPreConnectedDevice = false;
                }
            }
            catch (Exception e)
            {
                THNRLogger.Log("[Plugin Host] DeviceServiceCenter_OnDeviceConnected" + e.ToString());
            }
        }

        /// <summary>
        /// Adds or removes the connection-guide host, a DeviceHost instance with no DeviceHelper. A
        /// fresh instance is built on every call, if only to read IsFusInProgress. The guide is
        /// added when no device host is counted or when FUS is in progress; with more than one
        /// device host counted it is removed, unless the guide itself reports FUS in progress.
        /// </summary>
        public void RefreshDeviceConnectionGuidePlugin()
        {
            if (_pluginTree == null)
            {
                return;
            }

            if (_deviceHostPluginInfo == null)
            {
                return;
            }

            int deviceHostVMCount = _pluginTree.GetDeviceHostVMCount();

            IDeviceHost plugin = (IDeviceHost)Activator.CreateInstance(_deviceHostPluginInfo.PluginType, this);

            if ((deviceHostVMCount == 0) || (plugin.IsFusInProgress))
            {
                plugin.PluginInfo = _deviceHostPluginInfo;
                plugin.DeviceHelper = null;

                _pluginTree.AddPlugin(plugin);

                // During FUS the guide cannot be cancelled and is selected at once. Otherwise it
                // is selected only when nothing is selected and the saved CurrentPlugin setting
                // names a device or phonebook plugin. For example, a saved value containing
                // "PhonebookPlugin" makes the guide the start page.
                if (plugin.IsFusInProgress)
                {
                    plugin.IsLoadingNonCancelable = true;
                    _pluginTree.GotoPlugin(plugin);
                }
                else if (_pluginTree.CurrentPlugin == null &&
                    (Kies.Properties.Settings.Default.CurrentPlugin.Contains("Device") ||
                    Kies.Properties.Settings.Default.CurrentPlugin.Contains("PhonebookPlugin")))
                {
                    _pluginTree.GotoPlugin(plugin);
                }
            }
            else
            {
                IPlugin deviceHost = _pluginTree.GetDeviceConnectionGuidePlugin();
                if (deviceHost != null && deviceHost is IDeviceHost)
                {
                    if (((IDeviceHost)deviceHost).IsFusInProgress)
                    {
                        return;
                    }

                    if (deviceHostVMCount > 1)
                    {
                        _pluginTree.RemovePlugin(deviceHost);
                    }
                }
            }
        }

        /// <summary>
        /// Raised synchronously by SplashWindowClosed when at least one listener is attached.
        /// </summary>
        public event System.Action OnSplashWindowClosed;

        public void SplashWindowClosed()
        {
            if (OnSplashWindowClosed != null)
            {
                OnSplashWindowClosed();
            }
        }

        /// <summary>
        /// Raised just before a plugin is unloaded on disc eject or in lite-mode unloading, and for
        /// every plugin in NormalTerminate. Listeners receive the plugin that is going away.
        /// </summary>
        public event System.Action<IPlugin> PluginUnloadingEvent;

        /// <summary>
        /// Forwards to the tree, which must already exist.
        /// </summary>
        public void ExpandPlugin(IDeviceHost deviceHost)
        {
            _pluginTree.ExpandPlugin(deviceHost);
        }

        /// <summary>
        /// Loads device plugins for every device host already in the tree, including the connection
        /// guide. LoadDevicePlugin skips the guide's plugins, because it has no DeviceHelper, but
        /// still raises DevicePluginAddCompleteEvent, so the event fires once per host found.
        /// </summary>
        public void FullModeLoadDeviceHost()
        {
            foreach (var category in _pluginTree.PluginCategoryVMList)
            {
                if (category.CategoryType == PluginCategoryEnum.DeviceHost)
                {
                    foreach (var item in category.Children)
                    {
                        var host = item.DataContext as IDeviceHost;
                        if (host != null)
                        {
                            LoadDevicePlugin(host);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when the tree has not been created yet.
        /// </summary>
        public void ExpandDevicePlugin()
        {
            if (_pluginTree != null)
            {
                _pluginTree.ExpandDevicePlugin();
            }
        }

        /// <summary>
        /// Scratch list that AddDevicePlugin fills with configs the device does not support during
        /// a single LoadDevicePlugin pass. The dictionary below keeps that list per device host so
        /// ReLoadDevicePlugin can retry those plugins later.
        /// </summary>
        private List<KiesPluginInfo> _NotsupportPluginLists = new List<KiesPluginInfo>();
        private Dictionary<IDeviceHost, List<KiesPluginInfo>> _dicNotSupportPlugins = new Dictionary<IDeviceHost, List<KiesPluginInfo>>();

        /// <summary>
        /// Creates one device plugin per supported config, in DevicePluginList order, for real
        /// devices only. Dummy devices, devices flagged IsForeignClassic and the guide (no helper)
        /// are skipped. The completion event is raised in every case.
        /// </summary>
        public void LoadDevicePlugin(IDeviceHost deviceHost)
        {
            if (deviceHost.DeviceHelper != null && !deviceHost.DeviceHelper.Device.IsDummyDevice && !deviceHost.DeviceHelper.Device.IsForeignClassic)
            {
                // Each host gets a list of its own, so loading a second host keeps the list
                // already stored for the first.
                _NotsupportPluginLists = new List<KiesPluginInfo>();
                foreach (KiesPluginInfo devicePluginInfo in DevicePluginList)
                {
                    AddDevicePlugin(deviceHost, devicePluginInfo, false);
                }
                // Only the first load of a host stores its unsupported list. Loading the same host
                // again still adds newly supported plugins, but the list already stored is kept.
                if (!_dicNotSupportPlugins.ContainsKey(deviceHost))
                {
                    _dicNotSupportPlugins.Add(deviceHost, _NotsupportPluginLists);
                }
            }
            if (DevicePluginAddCompleteEvent != null)
            {
                DevicePluginAddCompleteEvent();
            }
        }

        /// <summary>
        /// Retries the plugins a host skipped as unsupported, with isReload set so configs that are
        /// still unsupported are not collected again. The host's entry is then removed, so a second
        /// call for the same host does nothing.
        /// </summary>
        public void ReLoadDevicePlugin(IDeviceHost deviceHost)
        {
            if (_dicNotSupportPlugins.Count >0 && _dicNotSupportPlugins.ContainsKey(deviceHost))
            {
                List<KiesPluginInfo> notSupportList = _dicNotSupportPlugins[deviceHost];
                foreach (KiesPluginInfo devicePluginInfo in notSupportList)
                {
                    AddDevicePlugin(deviceHost, devicePluginInfo, true);
                }
                _dicNotSupportPlugins.Remove(deviceHost);
            }
        }

        /// <summary>
        /// Drops a host's unsupported list without retrying it, so a later ReLoadDevicePlugin for
        /// that host does nothing.
        /// </summary>
        public void RemovePluginDic(IDeviceHost deviceHost)
        {
            if (_dicNotSupportPlugins.Count > 0 && _dicNotSupportPlugins.ContainsKey(deviceHost))
            {
                _dicNotSupportPlugins.Remove(deviceHost);
            }
        }

        /// <summary>
        /// Adds one device plugin to a host if the device reports support for its service type.
        /// Null configs or types are logged and skipped. A plugin whose name equals the ToString of
        /// one already on the host counts as a duplicate and is skipped. An unsupported config is
        /// remembered in the scratch list unless this is a reload.
        /// </summary>
        private void AddDevicePlugin(IDeviceHost deviceHost, KiesPluginInfo devicePluginInfo, bool isReload)
        {
            if (deviceHost == null || deviceHost.DeviceHelper == null)
                return;

            if (devicePluginInfo == null || devicePluginInfo.PluginType == null)
            {
                // The log line is the plugin name followed by a fixed message; the name part is
                // null when the config itself is null.
                KiesLogger.Log((devicePluginInfo == null ? null : devicePluginInfo.PluginName) + @"을 로딩하는데 문제가 있습니다.");
                return;
            }

            if (deviceHost.DeviceHelper.CheckSupportApp(devicePluginInfo.DeviceServiceType))
            {
                if (devicePluginInfo.PluginType == null)
                {
                    KiesLogger.Log(devicePluginInfo.PluginName + @"을 로딩하는데 문제가 있습니다.");
                    return;
                }

                try
                {
                    if (deviceHost == null)
                        return;

                    if (deviceHost.DevicePluginList != null)
                    {
                        foreach (IDevicePlugin addedDevicePlugin in deviceHost.DevicePluginList)
                        {
                            if (addedDevicePlugin != null && !string.IsNullOrEmpty(devicePluginInfo.PluginName) &&
                                devicePluginInfo.PluginName.Equals(addedDevicePlugin.ToString()))
                            {
                                KiesLogger.Log(devicePluginInfo.PluginName + "이미 존재하는 플러그인입니다.");
                                return;
                            }
                        }
                    }

                    // Device plugin types need a constructor taking this host and the device host,
                    // in that order. A constructor exception is caught below and logged with the
                    // plugin name.
                    IDevicePlugin devicePlugin = (IDevicePlugin)Activator.CreateInstance(devicePluginInfo.PluginType, this, deviceHost);
                    if (devicePlugin != null)
                    {
                        devicePlugin.PluginInfo = devicePluginInfo;

                        // E-book plugins are built but only added to the tree when the EBookTest
                        // registry value is set. Otherwise the instance is dropped.
                        if (devicePlugin.PluginInfo.DeviceServiceType == DeviceServiceEnum.POD_EBOOK && !IsSetEBookTestValue())
                        {
                            return;
                        }

                        // If the tree has not been created yet, the plugin is created but never
                        // shown.
                        if (_pluginTree != null)
                        {
                            _pluginTree.AddDevicePlugin(devicePlugin);
                        }
                    }
                }
                catch (Exception e)
                {
                    if (devicePluginInfo != null)
                    {
                        KiesLogger.Log(devicePluginInfo.PluginName + " loading failed.\n");
                    }
                    KiesLogger.Log(e.ToString());
                }
            }
            else
            {
                if (!isReload)
                {
                    if (_NotsupportPluginLists != null)
                        _NotsupportPluginLists.Add(devicePluginInfo);
                }
            }
        }

        /// <summary>
        /// True only when the current-user key exists and its EBookTest value, converted to upper
        /// case, equals "TRUE". "true" and "True" pass, while "1" or a missing value (which reads
        /// as "false") do not. The key is closed after reading.
        /// </summary>
        private bool IsSetEBookTestValue()
        {
            RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(@"Software\Quavilor\SUABnR2.0");
            bool isEBookTestOn = false;

            if (registryKey != null)
            {
                string eBookTestValue = registryKey.GetValue("EBookTest", "false").ToString();
                if (eBookTestValue.ToUpper().CompareTo("TRUE") == 0)
                {
                    isEBookTestOn = true;
                }
                else
                {
                    isEBookTestOn = false;
                }
                registryKey.Close();
            }
            if (isEBookTestOn == false)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// The full configuration pass. It reads plugin XMLs from each subfolder of Plugins,
        /// relative to the working directory, then builds hosts for devices connected earlier,
        /// refreshes the connection guide and selects a start plugin. The order of subfolders comes
        /// from Directory.GetDirectories, which does not promise any sort. Device plugin order
        /// comes from OrderInCategory instead.
        /// </summary>
        public void LoadPluginConfiguration()
        {
            // After one full-mode run, later calls return at once. In lite mode the flag stays
            // false, so every call repeats the pass.
            if (IsKiesFullLoaded)
            {
                return;
            }
            else
            {
                if (((App)Application.Current).IsKiesFullMode)
                    IsKiesFullLoaded = true;
            }

            if (Directory.Exists("Plugins"))
            {
                DirectoryInfo directory = new DirectoryInfo("Plugins");
                string[] pluginDirs = Directory.GetDirectories(directory.FullName);

                foreach (string dir in pluginDirs)
                {
                    // Lite mode reads only folders whose path contains "DeviceHost" and loads each
                    // XML in them.
                    if(!((App)Application.Current).IsKiesFullMode)
                    {
                        if(dir.Contains("DeviceHost"))
                        {
                            var configXMLs = Directory.GetFiles(dir, "*.xml");
                            foreach (var xmlFileName in configXMLs)
                            {
                                LoadPluginConfiguration(xmlFileName);
                            }
                        }
                    }
                    else
                    {
                        var configXMLs = Directory.GetFiles(dir, "*.xml");
                        // In full mode, a folder with exactly one XML is always loaded normally,
                        // even for a store folder. A store folder (astore, podcastservice or
                        // musicstore in its path) with any other number of XMLs becomes a dummy
                        // store plugin named after the folder path. Example: a MusicStore folder
                        // with two XMLs goes to LoadDummyPluginConfiguration; with one XML it
                        // loads like any other plugin.
                        if (configXMLs.Length == 1)
                        {
                            foreach (var xmlFileName in configXMLs)
                            {
                                LoadPluginConfiguration(xmlFileName);
                            }
                        }
                        else if (dir.ToLower().Contains("astore") || dir.ToLower().Contains("podcastservice") || dir.ToLower().Contains("musicstore"))
                        {
                            LoadDummyPluginConfiguration(dir);
                        }
                        else
                        {
                            // Folders that match none of the above load every XML they hold; a
                            // folder with no XML adds nothing.
                            foreach (var xmlFileName in configXMLs)
                            {
                                LoadPluginConfiguration(xmlFileName);
                            }
                        }
                    }
                }
            }

            // A phone that connected before the DeviceHost config was read was skipped by
            // DeviceServiceCenter_OnDeviceConnected; its host is made now. That skip left
            // IsExistPreConnectedDevice set for the start page below, which the replay clears once
            // the host is made, so the flag is kept.
            if (_deviceCenter != null)
            {
                bool isExistPreConnectedDevice = IsExistPreConnectedDevice;
                foreach (IDeviceInfo device in _deviceCenter.GetConnectedDeviceList())
                {
                    // Each replayed device goes through the same handler as a live connection,
                    // which now finds the DeviceHost config.
                    DeviceServiceCenter_OnDeviceConnected(_deviceCenter.GetDeviceHelper(device));
                }
                IsExistPreConnectedDevice = isExistPreConnectedDevice;
            }

            // The guide is refreshed once more after the replay, so it reflects the final number
            // of device hosts.
            RefreshDeviceConnectionGuidePlugin();

            // A plugin named at start-up by the App wins over the CurrentPlugin saved in settings.
            // With neither, the default plugin is expanded.
            string SelectedPlugin = string.Empty;
            if (!string.IsNullOrEmpty(((App)Application.Current).StartWithPluginName))
            {
                SelectedPlugin = ((App)Application.Current).StartWithPluginName;
            }
            else if (!string.IsNullOrEmpty(Kies.Properties.Settings.Default.CurrentPlugin))
            {
                SelectedPlugin = Kies.Properties.Settings.Default.CurrentPlugin;
            }

            if (string.IsNullOrEmpty(SelectedPlugin))
            {
                _pluginTree.ExpandDefaultPlugin();
                return;
            }

            // When the App asks to launch the store apps, the AStorePlugin entry is opened in its
            // category if it is in the tree. Otherwise selection falls through to the checks
            // below.
            if (((App)Application.Current).IsLaunchQuavilorApps)
            {
                var launchStoreVM = _pluginTree.FindPluginVM("Kies.Plugin.AStore.AStorePlugin");
                if (launchStoreVM != null)
                {
                    PluginCategoryVM parent = launchStoreVM.Parent as PluginCategoryVM;
                    if (parent != null)
                    {
                        _pluginTree.ExpandPluginCategory(parent._pluginCategory.Type, launchStoreVM.Plugin);
                        return;
                    }
                }
            }

            // A pre-connected device takes precedence over the saved plugin. If no DeviceHost
            // entry is found, the saved plugin is not tried and the default is expanded.
            if (IsExistPreConnectedDevice)
            {
                var newHostVM = _pluginTree.FindPluginVM(@"Kies.Plugin.DeviceHost.DeviceHost");
                if (newHostVM != null)
                {
                    PluginCategoryVM parent = newHostVM.Parent as PluginCategoryVM;
                    if (parent != null)
                    {
                        _pluginTree.ExpandPluginCategory(parent._pluginCategory.Type, newHostVM.Plugin);
                        return;
                    }
                }
            }
            else
            {
                var selectedPluginVM = _pluginTree.FindPluginVM(SelectedPlugin);
                if (selectedPluginVM != null)
                {
                    PluginCategoryVM parent = selectedPluginVM.Parent as PluginCategoryVM;
                    if (parent != null)
                    {
                        _pluginTree.ExpandPluginCategory(parent._pluginCategory.Type, selectedPluginVM.Plugin);
                        return;
                    }
                }
            }
            // Reached when the chosen entry is missing or has no PluginCategoryVM parent.
            _pluginTree.ExpandDefaultPlugin();
        }

        /// <summary>
        /// Reads the config at this path and builds a plugin from it, the same way
        /// LoadPluginConfiguration does, checking IsServiceAvailable. The instance is not added to
        /// the tree. A missing file or an XML that fails to deserialize ends with false.
        /// </summary>
        public bool SePlugintSelectIndex(string pluginConfigXMLFileName)
        {
            if (File.Exists(pluginConfigXMLFileName) == false)
            {
                return false;
            }

            // read plugin assembly info file
            KiesPluginInfo pInfo = null;

            try
            {
                XmlSerializer sxe = new XmlSerializer(typeof(KiesPluginInfo));
                using (TextReader tr = new StreamReader(pluginConfigXMLFileName))
                {
                    pInfo = sxe.Deserialize(tr) as KiesPluginInfo;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return false;
            }

            if (pInfo != null)
            {
                try
                {
                    IPlugin plugin = (IPlugin)Activator.CreateInstance(pInfo.PluginType, this);
                    if (plugin.IsServiceAvailable == false)
                    {
                        return false;
                    }

                    plugin.PluginInfo = pInfo;
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            }
            return false;
        }

        /// <summary>
        /// Builds a new plugin instance from the config and passes it to RemovePlugin, so the tree
        /// receives this fresh instance, not the one it already holds. A missing or unreadable
        /// file, or a plugin reporting no service, returns before any removal.
        /// </summary>
        public bool UnLoadPluginConfiguration(string pluginConfigXMLFileName)
        {
            if (File.Exists(pluginConfigXMLFileName) == false)
            {
                return false;
            }

            // read plugin assembly info file
            KiesPluginInfo pInfo = null;

            try
            {
                XmlSerializer sxe = new XmlSerializer(typeof(KiesPluginInfo));
                using (TextReader tr = new StreamReader(pluginConfigXMLFileName))
                {
                    pInfo = sxe.Deserialize(tr) as KiesPluginInfo;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return false;
            }

            if (pInfo != null)
            {
                try
                {
                    IPlugin plugin = (IPlugin)Activator.CreateInstance(pInfo.PluginType, this);
                    if (plugin.IsServiceAvailable == false)
                    {
                        return false;
                    }

                    plugin.PluginInfo = pInfo;

                    _pluginTree.RemovePlugin(plugin);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            }
            return false;
        }

        /// <summary>
        /// Removes a dummy plugin through the tree's RemoveDummyPlugin with the given dummy text,
        /// then selects every item in the NoCategory category whose DataContext text contains
        /// dummydlltypestr. That text is lower-cased before the check, so dummydlltypestr only
        /// matches when it is lower-case too. Every matching item is selected, not just the first.
        /// </summary>
        public bool UnLoadDummyPluginConfiguration(string pluginConfigXMLFileName, string dummystr, string dummydlltypestr)
        {
            if (File.Exists(pluginConfigXMLFileName) == false)
            {
                return false;
            }

            // read plugin assembly info file
            KiesPluginInfo pInfo = null;

            try
            {
                XmlSerializer sxe = new XmlSerializer(typeof(KiesPluginInfo));
                using (TextReader tr = new StreamReader(pluginConfigXMLFileName))
                {
                    pInfo = sxe.Deserialize(tr) as KiesPluginInfo;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return false;
            }

            if (pInfo != null)
            {
                try
                {
                    IPlugin plugin = (IPlugin)Activator.CreateInstance(pInfo.PluginType, this);
                    if (plugin.IsServiceAvailable == false)
                    {
                        return false;
                    }

                    plugin.PluginInfo = pInfo;

                    _pluginTree.RemoveDummyPlugin(plugin, dummystr);

                    try
                    {
                        foreach (PluginCategoryVM cate in this._pluginTree.PluginCategoryVMList)
                        {
                            if (cate.CategoryType == PluginCategoryEnum.NoCategory)
                            {
                                foreach (PluginTreeItemVM item in cate.Children)
                                {
                                    if (item.DataContext.ToString().ToLower().Contains(dummydlltypestr))
                                    {
                                        item.IsSelected = true;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Common.Util.THNRLogger.Log("[Plugin Host] DeviceServiceCenter_OnDeviceUnLocked" + e.ToString());
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            }
            return false;
        }

        /// <summary>
        /// Searches the Plugins subfolders whose names contain DummyStorePlugin for
        /// DummyStorePlugin.xml. The first such folder without that file ends the method with
        /// false. Deserialization errors are ignored, and a later matching folder overwrites the
        /// config from an earlier one.
        /// </summary>
        public bool LoadDummyPluginConfiguration(string dummyPluginName)
        {
            DirectoryInfo directory = new DirectoryInfo("Plugins");
            string[] pluginDirs = Directory.GetDirectories(directory.FullName);
            // read plugin assembly info file
            KiesPluginInfo pInfo = null;
            foreach (string dir in pluginDirs)
            {
                if (dir.Contains("DummyStorePlugin"))
                {
                    if (File.Exists(dir + "\\DummyStorePlugin.xml") == false)
                        return false;
                    try
                    {
                        XmlSerializer sxe = new XmlSerializer(typeof(KiesPluginInfo));
                        using (TextReader tr = new StreamReader(dir + "\\DummyStorePlugin.xml"))
                        {
                            pInfo = sxe.Deserialize(tr) as KiesPluginInfo;
                        }
                    }
                    catch
                    {
                    }
                }
            }
            // Unlike LoadPluginConfiguration, this path checks neither the SDK version nor
            // IsServiceAvailable. It records the dummy name first, then builds the plugin with
            // this host and adds it to the tree.
            if (pInfo != null)
            {
                DummyPluginName = dummyPluginName;
                IPlugin plugin = (IPlugin)Activator.CreateInstance(pInfo.PluginType, this);
                plugin.PluginInfo = pInfo;
                _pluginTree.AddPlugin(plugin);                
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads one plugin config and registers it by category. Device configs go into the ordered
        /// DevicePluginList, DeviceHost and DiscHost configs become the single templates,
        /// DeviceHostOnline is ignored, and every other category is instantiated and added to the
        /// tree. A missing file or bad XML returns false; a missing SDK version shows a message box
        /// and returns false.
        /// </summary>
        public bool LoadPluginConfiguration(string pluginConfigXMLFileName)
        {
            if (File.Exists(pluginConfigXMLFileName) == false)
            {
                return false;
            }

            // read plugin assembly info file
            KiesPluginInfo pInfo = null;

            try
            {
                XmlSerializer sxe = new XmlSerializer(typeof(KiesPluginInfo));
                using (TextReader tr = new StreamReader(pluginConfigXMLFileName))
                {
                    pInfo = sxe.Deserialize(tr) as KiesPluginInfo;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return false;
            }

            if (pInfo != null)
            {
                if (pInfo.SDKVersion == null)
                {
                    KiesMessageBox.Show(Application.Current.MainWindow, pInfo.DllName + Kies.Locale.Resources.Res.MSG_CannotPluginLoad + Kies.Locale.Resources.Res.MSG_NoSDKVersionInfo);
                    return false;
                }

                // A plugin is rejected when its SDK version is numerically higher than the host's.
                if (new Version(pInfo.SDKVersion) > new Version(EnvironVar.SDKVersion))
                {
                    KiesMessageBox.Show(Application.Current.MainWindow, pInfo.DllName + Kies.Locale.Resources.Res.MSG_CannotPluginLoad + Kies.Locale.Resources.Res.MSG_UpperSDKVersionInfo);
                    return false;
                }

                // After the check, the config's SDKVersion is replaced by the host's local
                // version, so later readers of this config see that value rather than the plugin's
                // own.
                pInfo.SDKVersion = this.EnvironVar.LocalVer;

                switch (pInfo.CategoryType)
                {
                    case PluginCategoryEnum.Device:
                        // Insertion keeps the list sorted: the new config goes before the first
                        // entry with a greater OrderInCategory, so equal values stay in load
                        // order. Example: orders [1,3,3,5] plus a new 3 stops at index 3 (5 > 3),
                        // giving [1,3,3,3,5].
                        int order = 0;
                        for (order = 0; order < DevicePluginList.Count; order++)
                        {
                            if (DevicePluginList[order].OrderInCategory > pInfo.OrderInCategory)
                                break;
                        }

                        DevicePluginList.Insert(order, pInfo);
                        return true;
                    case PluginCategoryEnum.DeviceHost:
                        // The first DeviceHost config wins, and later ones return false. This also
                        // makes the early default-config load in
                        // DeviceServiceCenter_OnDeviceConnected harmless once a config exists.
                        if (_deviceHostPluginInfo != null)
                        {
                            return false;
                        }
                        _deviceHostPluginInfo = pInfo;
                        return true;
                    case PluginCategoryEnum.DiscHost:
                        if (_discHostPluginInfo != null)
                        {
                            return false;
                        }
                        _discHostPluginInfo = pInfo;
                        return true;
                    case PluginCategoryEnum.DeviceHostOnline:
                        return false;
                    default:
                        if (pInfo.PluginType == null)
                        {
                            THNRLogger.Log(pInfo.PluginName + @"을 로딩하는데 문제가 있습니다.");
                            return false;
                        }

                        try
                        {
                            // The dummy store type is skipped here and only enters the tree
                            // through LoadDummyPluginConfiguration. Such a config still returns
                            // true.
                            if (!pInfo.PluginType.FullName.ToLower().Contains("dummystoreplugin"))//dummy store plugin added to PluginTree after device connected
                            {
                                IPlugin plugin = (IPlugin)Activator.CreateInstance(pInfo.PluginType, this);

                                if (plugin.IsServiceAvailable == false)
                                {
                                    return false;
                                }

                                plugin.PluginInfo = pInfo;

                                _pluginTree.AddPlugin(plugin);

                                // In BAT mode, the first BATMode plugin named BATPlugin becomes
                                // the receiver of BAT responses.
                                if (IsKiesBATMode && _batPlugin == null && pInfo.CategoryType == PluginCategoryEnum.BATMode && pInfo.PluginName == @"Kies.Plugin.BATPlugin.BATPlugin")
                                {
                                    _batPlugin = plugin;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e);
                        }

                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Moves the selection to a device context unless a device host is already current. A
        /// current device plugin with a full chain to its device goes back to that device's plugin.
        /// Otherwise the category lists are searched for device hosts: with a null sender every
        /// device host gets LiteForGotoPlugin, while a non-null sender selects the first one found
        /// and stops.
        /// </summary>
        public void SetSelectedPlugin(object sender)
        {
            if (!(this.PluginTree.CurrentPlugin is IDeviceHost))
            {
                if (PluginTree.CurrentPlugin is IDevicePlugin)
                {
                    IDevicePlugin devicePlugin = PluginTree.CurrentPlugin as IDevicePlugin;
                    if (devicePlugin != null && devicePlugin.DeviceHost != null &&
                        devicePlugin.DeviceHost.DeviceHelper != null && devicePlugin.DeviceHost.DeviceHelper.Device != null)
                    {
                        this.PluginTree.GotoDevicePlugin(devicePlugin.DeviceHost.DeviceHelper.Device);
                        return;
                    }
                }

                for (int x = 0; x < this._pluginTree._pluginCategoryList.Count; x++)
                {
                    PluginCategory category = this._pluginTree._pluginCategoryList[x];
                    for (int i = 0; i < category.PluginList.Count; i++)
                    {
                        IPlugin plugin = category.PluginList[i];
                        if (plugin is IDeviceHost)
                        {
                            IPlugin it = plugin as IPlugin;
                            if (it != null)
                            {
                                if (sender == null)
                                {
                                    this.PluginTree.LiteForGotoPlugin(it);
                                }
                                else
                                {
                                    this.PluginTree.GotoPlugin(it);
                                    return;
                                }
                            }
                        }
                    }// category plugin list
                }
            }
        }

        /// <summary>
        /// Clears the remembered playlist tree item, then unloads every plugin that is not a device
        /// host, raising PluginUnloadingEvent before each one. The plugins stay in their category
        /// lists; only their UnloadPlugin runs. The result is true in every case.
        /// </summary>
        public bool UnloadPluginForLiteMode(object obj)
        {
            if (_pluginTree != null)
            {
                _pluginTree.LastSelectedPlayListTreeItem = null;
            }

            for (int x = 0; x < this._pluginTree._pluginCategoryList.Count; x++)
            {
                PluginCategory category = this._pluginTree._pluginCategoryList[x];

                for (int i = 0; i < category.PluginList.Count; i++)
                {
                    IPlugin plugin = category.PluginList[i];
                    if (!(plugin is IDeviceHost))
                    {
                        IPlugin it = plugin as IPlugin;
                        if (it != null)
                        {
                            if (PluginUnloadingEvent != null)
                            {
                                this.PluginUnloadingEvent(it);
                            }

                            it.UnloadPlugin();
                        }
                    }
                }// category plugin list
            }

            return true;
        }

        // For supporting multiple Mode SetModechange.
        public void SetModeChange()
        {
            // Set all plugin's mode value.
            for (int x = 0; x < this._pluginTree._pluginCategoryList.Count; x++)
            {
                // Every plugin in every category is told about the mode change, device hosts
                // included; null entries are skipped.
                PluginCategory category = this._pluginTree._pluginCategoryList[x];
                for (int i = 0; i < category.PluginList.Count; i++)
                {
                    IPlugin plugin = category.PluginList[i];
                    if (plugin != null)
                    {
                        plugin.SetModeChange();
                    }
                }
            }
        }

        /// <summary>
        /// A null target sends a BAT error response when a BAT plugin exists and param is an
        /// ActionRequest, then returns false. Otherwise the result is whatever the target's
        /// OnReceivePluginMessage returns.
        /// </summary>
        public bool SendPluginMessage(IPlugin targetPlugin, object param)
        {
            if (targetPlugin == null)
            {
                SendBATInternalResult(BATErrorCode.BATPluginIsNotAvailable, param);
                return false;
            }

            return targetPlugin.OnReceivePluginMessage(param);
        }

        /// <summary>
        /// Looks the target up by category and full type name. A miss is reported to the BAT plugin
        /// the same way as a null target.
        /// </summary>
        public bool SendPluginMessage(PluginCategoryEnum pluginCategoryType, string targetPluginTypeFullName, object param)
        {
            PluginVM target = _pluginTree.FindPluginVM(pluginCategoryType, targetPluginTypeFullName);
            if (target == null)
            {
                SendBATInternalResult(BATErrorCode.BATPluginIsNotAvailable, param);
                return false;
            }

            return this.SendPluginMessage(target.Plugin, param);
        }

        /// <summary>
        /// False without a BAT plugin; otherwise it delivers the response through
        /// SendPluginMessage, whose target here is never null.
        /// </summary>
        public bool SendBATResult(ActionResponse response)
        {
            if (_batPlugin == null)
            {
                return false;
            }

            return SendPluginMessage(_batPlugin, response);
        }

        /// <summary>
        /// Shuts down host services in this order: player, all plugins, the three progress
        /// managers, DeviceCenter, then AllShareCenter. Reading Player and the progress manager
        /// properties here creates them on the spot if their conditions are met and they did not
        /// exist yet. Only _progressManager and _allshareCenter are set back to null.
        /// </summary>
        public void CloseHostService()
        {
            //Clean up services used by PluginHost.
            if (Player != null)
            {
                Player.Stop();
                Player.Close();
            }

            if (_pluginTree != null)
            {
                _pluginTree.DisposeAllPlugin();
            }

            var pm = this.ProgressManager as Common.MainUI.ProgressManager;
            if (pm != null)
            {
                pm.ShutDown();
                _progressManager = null;
            }
            var wpm = this.WifiProgressManager as Common.MainUI.ProgressManager;
            if (wpm != null)
            {
                wpm.ShutDown();
            }

            var _ipm = this.BatChExportImportProgressManager as Common.MainUI.ProgressManager;
            if (_ipm != null)
            {
                _ipm.ShutDown();
            }
            if (_deviceCenter != null)
            {
                _deviceCenter.Dispose();
            }

            if (_allshareCenter != null)
            {
                // The same handler methods are detached before disposal, so the AllShare center no
                // longer calls into this host.
                _allshareCenter.DeviceConnected -= new Kies.Interface.AllShare.OnDeviceConnectionEvent(AllShareCenter_DeviceConnected);
                _allshareCenter.DeviceDisconnected -= new Kies.Interface.AllShare.OnDeviceConnectionEvent(AllShareCenter_DeviceDisconnected);
                _allshareCenter.Dispose();
                _allshareCenter = null;
            }
        }

        /// <summary>
        /// With no tree there are no plugins to wait for, so closing is allowed; otherwise the tree
        /// decides.
        /// </summary>
        public bool IsReadyToClose()
        {
            if (_pluginTree == null)
            {
                return true;
            }

            return _pluginTree.IsReadyToClose();
        }

        public string GetConnectecdDevices()
        {
            return string.Empty;
        }


        /// <summary>
        /// Raised once at the end of every LoadDevicePlugin call, whether or not any plugin was
        /// added.
        /// </summary>
        public event Action DevicePluginAddCompleteEvent;

        /// <summary>
        /// Runs the main window view model's update confirmation command, so it needs a main window
        /// whose DataContext is MainWindowVM.
        /// </summary>
        public bool ShowVersionCheckDlg()
        {
            MainWindowVM mainVM = (MainWindowVM)Application.Current.MainWindow.DataContext;
            mainVM.UpdateConfirmCommand_Execute();

            return false;
        }

        /// <summary>
        /// Creates each of the ten default folders named by EnvironVar that does not exist yet.
        /// Directory.CreateDirectory also creates any missing parent folders. IO errors are not
        /// caught here.
        /// </summary>
        public void CreateDefaultFolder()
        {
            //create folders
            if (Directory.Exists(EnvironVar.DefaultFolder) == false)
            {
                Directory.CreateDirectory(EnvironVar.DefaultFolder);
            }

            if (Directory.Exists(EnvironVar.DefaultPhotoFolder) == false)
            {
                Directory.CreateDirectory(EnvironVar.DefaultPhotoFolder);
            }

            if (Directory.Exists(EnvironVar.DefaultVideoFolder) == false)
            {
                Directory.CreateDirectory(EnvironVar.DefaultVideoFolder);
            }

            if (Directory.Exists(EnvironVar.DefaultAudioFolder) == false)
            {
                Directory.CreateDirectory(EnvironVar.DefaultAudioFolder);
            }

            if (Directory.Exists(EnvironVar.DefaultPIMSFolder) == false)
            {
                Directory.CreateDirectory(EnvironVar.DefaultPIMSFolder);
            }

            if (Directory.Exists(EnvironVar.DefaultBackupFolder) == false)
            {
                Directory.CreateDirectory(EnvironVar.DefaultBackupFolder);
            }

            if (Directory.Exists(EnvironVar.DefaultPodcastFolder) == false)
            {
                Directory.CreateDirectory(EnvironVar.DefaultPodcastFolder);
            }

            if (Directory.Exists(EnvironVar.DefaultApplicationFolder) == false)
            {
                Directory.CreateDirectory(EnvironVar.DefaultApplicationFolder);
            }

            if (Directory.Exists(EnvironVar.DefaultRingtoneFolder) == false)
            {
                Directory.CreateDirectory(EnvironVar.DefaultRingtoneFolder);
            }

            if (Directory.Exists(EnvironVar.DefaultEbookFolder) == false)
            {
                Directory.CreateDirectory(EnvironVar.DefaultEbookFolder);
            }
        }

        /// <summary>
        /// Raises PluginUnloadingEvent for every non-null plugin in the tree without calling
        /// UnloadPlugin, then runs the main view model's closed command and shuts the Application
        /// down. It needs both _pluginTree and a main window with MainWindowVM as DataContext.
        /// </summary>
        public void NormalTerminate()
        {
            for (int x = 0; x < this._pluginTree._pluginCategoryList.Count; x++)
            {
                PluginCategory category = this._pluginTree._pluginCategoryList[x];

                for (int i = 0; i < category.PluginList.Count; i++)
                {
                    IPlugin plugin = category.PluginList[i];
                    if (plugin != null)
                    {
                        if (PluginUnloadingEvent != null)
                        {
                            this.PluginUnloadingEvent(plugin);
                        }
                    }
                }// category plugin list
            }//Category List

            MainWindowVM mainVM = (MainWindowVM)Application.Current.MainWindow.DataContext;
            mainVM.ClosedCommand_Execute();
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Two pairs of COM registry keys: the dm pair is checked when IsDM is true, the dev pair
        /// when it is false.
        /// </summary>
        static readonly string dmregkey = @"HKEY_CLASSES_ROOT\CLSID\{E0B46273-3EDF-40b5-BF4E-04AFE5BAD334}";
        static readonly string dmfactoryInterfaceKey = @"HKEY_CLASSES_ROOT\Interface\{9DD16637-5B4D-410F-9B6A-72FD161E277F}";

        static readonly string devregkey = @"HKEY_CLASSES_ROOT\CLSID\{AE6923B9-72BF-41be-BE4B-33AD0C49D449}";
        static readonly string devfactoryInterfaceKey = @"HKEY_CLASSES_ROOT\Interface\{52170B60-04D6-4b82-B85A-C73C03F1ECC0}";

        /// <summary>
        /// With IsDM false, the interface key must also have ProxyStubClsid32 and TypeLib subkeys
        /// with non-empty default values.
        /// </summary>
        public bool IsDeviceManagerCOMRegistered(bool IsDM)
        {
            if (IsDM)
                return (IsRegKeyExist(dmregkey) && IsRegKeyExist(dmfactoryInterfaceKey));
            else
                return (IsRegKeyExist(devregkey) && IsRegKeyExist(devfactoryInterfaceKey) && IsProxyStubClsid32());
        }

        /// <summary>
        /// True only when both components pass their checks; the device file service is checked
        /// first.
        /// </summary>
        public bool IsDeviceManagerCOMRegistered()
        {
            if (IsDeviceManagerCOMRegistered(false) == false || IsDeviceManagerCOMRegistered(true) == false)
                return false;
            else
                return true;
        }

        /// <summary>
        /// A null value name makes Registry.GetValue read the key's default value, and it returns
        /// null when the key is missing. So a key counts as present only if its default value is a
        /// non-empty string. A non-string default fails the cast, and the catch turns that into
        /// false.
        /// </summary>
        public bool IsRegKeyExist(string key)
        {
            try
            {
                string keyvalue = (string)Registry.GetValue(key, null, null);
                if (string.IsNullOrEmpty(keyvalue) == false)
                {
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }
        private bool IsProxyStubClsid32()
        {
            if (IsRegKeyExist(devfactoryInterfaceKey + @"\ProxyStubClsid32") &&
                IsRegKeyExist(devfactoryInterfaceKey + @"\TypeLib"))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns true at once when the component is already registered. Otherwise it starts
        /// RegisterCOM.exe from External\DeviceModules under the WorkingFolder value, waits for it
        /// to exit and checks the registry again. Example: WorkingFolder "C:\App\" becomes
        /// "C:\App\External\DeviceModules\RegisterCOM.exe". A failed start or any other exception
        /// falls through to the failure log and false.
        /// </summary>
        private bool RegisterCOMDeviceManagerIfNotRegistered(bool IsDM)
        {
            try
            {
                if (IsDeviceManagerCOMRegistered(IsDM))
                {
                    return true;
                }

                string workingFolder = Common.Util.RegistryManager.GetValue(string.Empty, "WorkingFolder", string.Empty);

                Process registerProcess;
                if (IsDM)
                {
                    THNRLogger.Log("DM has not been registered. Trying to Register!");
                    registerProcess = Process.Start(workingFolder.TrimEnd('\\') + "\\External\\DeviceModules\\RegisterCOM.exe", "/DEVICEMANAGER");
                }
                else
                {
                    THNRLogger.Log("DevFileService has not been registered. Trying to Register!");
                    registerProcess = Process.Start(workingFolder.TrimEnd('\\') + "\\External\\DeviceModules\\RegisterCOM.exe", "/DEVFILESERVICE");
                }
                
                // The registry is checked again once RegisterCOM.exe has exited.
                registerProcess.WaitForExit();

                if (IsDeviceManagerCOMRegistered(IsDM))
                {
                    if (IsDM)
                    {
                        THNRLogger.Log("DM Register Successed");
                    }
                    else
                    {
                        THNRLogger.Log("DevFileService Register Successed");
                    }

                    return true;
                }
            }
            catch
            {
            }

            if (IsDM)
            {
                THNRLogger.Log("DM Register Failed");
            }
            else
            {
                THNRLogger.Log("DevFileService Register Failed");
            }

            return false;
        }

        /// <summary>
        /// Decides from the DCA ProgID and the path whether a file is a voice recording. Both the
        /// ProgID and the path are compared case-insensitively, and only the extensions .amr, .evrc
        /// and .3ga qualify. A path whose directory name is null, such as a root, throws inside the
        /// try and yields false.
        /// </summary>
        public bool IsVoiceRecordFile(string DCAProgID, string filePath)
        {
            bool isvoiceRecordfile = false;

            try
            {
                if (!string.IsNullOrEmpty(DCAProgID) && !string.IsNullOrEmpty(filePath))
                {
                    string lowerCaseDCAProgID = DCAProgID.ToLowerInvariant();
                    string lowerCaseDirectoryPath = Path.GetDirectoryName(filePath).ToLowerInvariant();
                    string lowerCaseExtension = Path.GetExtension(filePath).ToLowerInvariant();

                    if (lowerCaseDCAProgID.Contains("DeviceDataParagonObex".ToLowerInvariant()))
                    {
                        // For the first ProgID the directory must be exactly one of the two listed
                        // folders. Example: "\Sounds\Voice clips\a.AMR" matches once lower-cased.
                        if ((lowerCaseDirectoryPath == @"\sounds\voice clips" || lowerCaseDirectoryPath == @"\sounds\음성메모") &&
                            (lowerCaseExtension == ".amr" || lowerCaseExtension == ".evrc" || lowerCaseExtension == ".3ga"))
                        {
                            isvoiceRecordfile = true;
                        }


                    }
                    else if (lowerCaseDCAProgID.Contains("DeviceDataKoreaMitsObex".ToLowerInvariant()))
                    {
                        // For the second ProgID the directory only has to end in "sounds" and be
                        // longer than six characters. "\sounds" (seven characters) passes,
                        // "sounds" alone does not, and "\mysounds" also passes, because only the
                        // ending is checked.
                        if (lowerCaseDirectoryPath.Length > 6 && lowerCaseDirectoryPath.Substring(lowerCaseDirectoryPath.Length - 6 , 6).ToLower() == "sounds")
                        {
                            if (lowerCaseExtension == ".amr" || lowerCaseExtension == ".evrc" || lowerCaseExtension == ".3ga")
                            {
                                isvoiceRecordfile = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                THNRLogger.OutputDebugString("[jdoe] Check voice record file Error : " + ex.Message);
            }

            return isvoiceRecordfile;
        }

        /// <summary>
        /// Checks a media type against one device format string by text. With phone info,
        /// formatType is a comma-separated list: each entry is upper-cased and stripped of dots,
        /// then matched if the enum name contains it or if PrefixMediaTypeAdapt maps it to this
        /// type. Example: Photo_JPEG with ".jpeg" gives "JPEG", which the name contains. An empty
        /// entry, as after a trailing comma, is contained in any name.
        /// </summary>
        private bool IsSupportedMedia(Interface.Multimedia.EMediaType mediaType, string formatType, bool usePhoneInfo)
        {
            bool result = false;

            string sMediaType = mediaType.ToString();

            if (usePhoneInfo)
            {
                string[] arrFormatType = formatType.Split(',');
                foreach (string strFormat in arrFormatType)
                {
                    string trimmedDotString = strFormat.ToUpperInvariant().TrimStart('.');

                    string formatExtension = trimmedDotString.TrimEnd('.');

                    if (sMediaType.Contains(formatExtension))
                    {
                        result = true;
                        break;
                    }

                    Interface.Multimedia.EMediaType adaptedMediaType = PrefixMediaTypeAdapt(formatExtension);

                    if (adaptedMediaType == mediaType)
                    {
                        result = true;
                        break;
                    }
                }
            }
            else
            {
                // Without phone info, formatType is one value. Only leading underscores are
                // removed, not dots, so "_MP4" becomes "MP4".
                string formatExtension = formatType.ToUpperInvariant().TrimStart('_');
                if (sMediaType.Contains(formatExtension))
                {
                    result = true;
                }
                else
                {
                    Interface.Multimedia.EMediaType adaptedMediaType = PrefixMediaTypeAdapt(formatExtension);
                    if (adaptedMediaType == mediaType)
                    {
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Checks an already normalized extension against device format strings. Each entry goes
        /// through the same PrefixFileFormatAdapt step, so aliases meet. Example: file "a.jpeg"
        /// gives "JPG", and device entry ".jpeg" also gives "JPG". Without phone info, leading dots
        /// and then underscores are removed, so "_TIFF" becomes "TIF".
        /// </summary>
        private bool IsSupportedMedia(string fileExt, string formatType, bool usePhoneInfo)
        {
            bool result = false;

            if (usePhoneInfo)
            {
                string[] arrFormatType = formatType.Split(',');
                foreach (string strFormat in arrFormatType)
                {
                    string trimmedDotString = strFormat.TrimStart('.');

                    string formatExtension = PrefixFileFormatAdapt(trimmedDotString.TrimEnd('.'));

                    if (fileExt.Equals(formatExtension))
                    {
                        result = true;
                        break;
                    }
                }
            }
            else
            {
                string trimmedDotString = formatType.TrimStart('.');

                string formatExtension = PrefixFileFormatAdapt(trimmedDotString.TrimStart('_'));

                if (fileExt.Equals(formatExtension))
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Tries the file's media type first. If it is known, the answer comes from the enum
        /// overload, and fixedFileType reports that type even when it is unsupported. Otherwise the
        /// extension is tested against the device's photo, music and video formats in that order,
        /// and the first match sets the main type of that group. A null device, a missing extension
        /// or any exception gives false.
        /// </summary>
        public bool CheckSupportedMediaType(IDeviceHelper deviceHelper, string filePath, out Interface.Multimedia.EMediaType fixedFileType)
        {
            fixedFileType = Interface.Multimedia.EMediaType.Unknown;

            try
            {
                Interface.Multimedia.EMediaType fileType = FileFormatManager.RetrieveFileMediaType(filePath);

                // check file type first
                if (fileType != Interface.Multimedia.EMediaType.Unknown)
                {
                    bool checkSupport = CheckSupportedMediaType(deviceHelper, fileType);
                    fixedFileType = fileType;
                    return checkSupport;
                }

                if (deviceHelper != null && deviceHelper.Device != null && string.IsNullOrEmpty(filePath) == false)
                {
                    // The extension is normalized the same way as device entries. Example:
                    // "clip.3GPP2" gives "3GP".
                    string sFileExt = PrefixFileFormatAdapt(Path.GetExtension(filePath).TrimStart('.'));

                    if (string.IsNullOrEmpty(sFileExt))
                    {
                        return false;
                    }

                    bool usePhoneInfo = deviceHelper.Device.IsUsedPhoneinfo();

                    List<Interface.Device.PhotoFormatInfo> devicePhotoFormats = deviceHelper.Device.PhotoInfo.FormatInfos;
                    List<Interface.Device.MusicFormatInfo> deviceMusicFormats = deviceHelper.Device.MusicInfo.FormatInfos;
                    List<Interface.Device.VideoFormatInfo> deviceVideoFormats = deviceHelper.Device.VideoInfo.FormatInfos;

                    foreach (Interface.Device.PhotoFormatInfo format in devicePhotoFormats)
                    {
                        if (IsSupportedMedia(sFileExt, format.formatType, usePhoneInfo))
                        {
                            fixedFileType = Kies.Interface.Multimedia.EMediaType.PhotoMain;
                            return true;
                        }
                    }

                    foreach (Interface.Device.MusicFormatInfo format in deviceMusicFormats)
                    {
                        if (IsSupportedMedia(sFileExt, format.formatType, usePhoneInfo))
                        {
                            fixedFileType = Kies.Interface.Multimedia.EMediaType.MusicMain;
                            return true;
                        }
                    }

                    foreach (Interface.Device.VideoFormatInfo format in deviceVideoFormats)
                    {
                        if (IsSupportedMedia(sFileExt, format.formatType, usePhoneInfo))
                        {
                            fixedFileType = Kies.Interface.Multimedia.EMediaType.VideoMain;
                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                THNRLogger.OutputDebugString(string.Format("[jdoe] - PluginHost::CheckSupportedMediaType => error : {0}", e.Message));
                return false;
            }

            return false;
        }

        /// <summary>
        /// Checks a media type against the device's format lists by testing flag bits: (value &amp;
        /// X) == X means every bit of X is set in the type. Lossy music is compared with the music
        /// formats. Video types that pass the container or Video test are accepted without looking
        /// at the device. Photo containers use the photo formats, and VideoMain uses the transfer
        /// option or the video formats. Anything else, a missing device or an exception gives
        /// false.
        /// </summary>
        public bool CheckSupportedMediaType(IDeviceHelper deviceHelper, Interface.Multimedia.EMediaType mediaType)
        {
            bool result = false;

            try
            {
                if (deviceHelper != null && deviceHelper.Device != null)
                {
                    bool usePhoneInfo = deviceHelper.Device.IsUsedPhoneinfo();

                    if (((int)mediaType & (int)Interface.Multimedia.EMediaType.MusicContainer_Lossy) == (int)Interface.Multimedia.EMediaType.MusicContainer_Lossy)
                    {
                        // These four lossy AAC, MP4 and 3GP music containers are refused before
                        // the device's music list is consulted.
                        if(mediaType == Interface.Multimedia.EMediaType.MusicContainer_Lossy_AAC_M4A || 
                            mediaType == Interface.Multimedia.EMediaType.MusicContainer_Lossy_AAC_MP4 || 
                            mediaType == Interface.Multimedia.EMediaType.MusicContainer_Lossy_MP4_Lossless ||
                            mediaType == Interface.Multimedia.EMediaType.MusicContainer_Lossy_AAC_3GP)
                        {
                            result = false;
                            return result;
                        }

                        List<Interface.Device.MusicFormatInfo> deviceFormats = deviceHelper.Device.MusicInfo.FormatInfos;
                        foreach (Interface.Device.MusicFormatInfo format in deviceFormats)
                        {
                            if (IsSupportedMedia(mediaType, format.formatType, usePhoneInfo))
                            {
                                result = true;
                                break;
                            }
                        }
                    }
                    else if ((((int)mediaType & (int)Interface.Multimedia.EMediaType.VideoContainer) == (int)Interface.Multimedia.EMediaType.VideoContainer &&
                              (int)mediaType != (int)Interface.Multimedia.EMediaType.VideoContainer_Mp4) || // support mp4 only option
                              ((int)mediaType & (int)Interface.Multimedia.EMediaType.Video) == (int)Interface.Multimedia.EMediaType.Video)
                    {
                        result = true;
                    }
                    else
                    {
                        if (((int)mediaType & (int)Interface.Multimedia.EMediaType.PhotoContainer) == (int)Interface.Multimedia.EMediaType.PhotoContainer)
                        {
                            List<Interface.Device.PhotoFormatInfo> deviceFormats = deviceHelper.Device.PhotoInfo.FormatInfos;
                            foreach (Interface.Device.PhotoFormatInfo format in deviceFormats)
                            {
                                if (IsSupportedMedia(mediaType, format.formatType, usePhoneInfo))
                                {
                                    result = true;
                                    break;
                                }
                            }
                        }
                        else if (((int)mediaType & (int)Interface.Multimedia.EMediaType.VideoMain) == (int)Interface.Multimedia.EMediaType.VideoMain)
                        {
                            // A transfer option containing "preserve" accepts every VideoMain type
                            // without checking the format list.
                            if (!string.IsNullOrEmpty(deviceHelper.Device.VideoInfo.videoTrasferOption) && deviceHelper.Device.VideoInfo.videoTrasferOption.Contains("preserve"))
                            {
                                result = true;
                            }
                            else
                            {
                                List<Interface.Device.VideoFormatInfo> deviceFormats = deviceHelper.Device.VideoInfo.FormatInfos;
                                foreach (Interface.Device.VideoFormatInfo format in deviceFormats)
                                {
                                    if (IsSupportedMedia(mediaType, format.formatType, usePhoneInfo))
                                    {
                                        result = true;
                                        break;
                                    }
                                }
                            }

                        }
                    }
                }
            }
            catch (Exception e)
            {
                THNRLogger.OutputDebugString(string.Format("[jdoe] - PluginHost => error : {0}", e.Message));
                return false;
            }

            return result;
        }
        // To make get requested MediaType
        private Interface.Multimedia.EMediaType PrefixMediaTypeAdapt(string extension)
        {
            Interface.Multimedia.EMediaType mediaType = Interface.Multimedia.EMediaType.Unknown;

            if (extension.Equals("WBMP"))
            {
                mediaType = Interface.Multimedia.EMediaType.Photo_BMP;
            }
            else if (extension.Equals("JPEG"))
            {
                mediaType = Interface.Multimedia.EMediaType.Photo_JPEG;
            }
            else if (extension.Equals("TIFF"))
            {
                mediaType = Interface.Multimedia.EMediaType.Photo_TIFF;
            }
            else if (extension.Equals("MP4"))
            {
                mediaType = Interface.Multimedia.EMediaType.Video_MP4;
            }
            else if (extension.Equals("MPEG"))
            {
                mediaType = Interface.Multimedia.EMediaType.Video_MPEG_4;
            }
            else if (extension.Equals("RMVB"))
            {
                mediaType = Interface.Multimedia.EMediaType.Video_H_264;
            }
            else if (extension.Equals("FLAC"))
            {
                mediaType = Interface.Multimedia.EMediaType.MusicContainer_Lossless_FLAC_Lossless;
            }
            return mediaType;
        }

        /// <summary>
        /// Upper-cases the extension and folds known aliases onto one short form; other values come
        /// back only upper-cased. Examples: "jpeg" gives "JPG", "3gpp2" gives "3GP", "png" gives
        /// "PNG".
        /// </summary>
        private string PrefixFileFormatAdapt(string extension)
        {
            extension = extension.ToUpperInvariant();
            string result = extension;
            if (extension.Equals("WBMP"))
            {
                result = "BMP";
            }
            else if (extension.Equals("JPEG"))
            {
                result = "JPG";
            }
            else if (extension.Equals("TIFF"))
            {
                result = "TIF";
            }
            else if (extension.Equals("MPEG"))
            {
                result = "MPG";
            }
            else if (extension.Equals("RMVB"))
            {
                result = "RM";
            }
            else if (extension.Equals("FLAC"))
            {
                result = "FLC";
            }
            else if (extension.Equals("3GPP") || extension.Equals("3GPP2"))
            {
                result = "3GP";
            }

            return result;
        }

        /// <summary>
        /// Builds an error response only when a BAT plugin exists and param is an ActionRequest. It
        /// copies the request's ActionID so the response can be matched to its request. Sending
        /// goes through SendBATResult, whose target is the non-null BAT plugin, so this cannot call
        /// back into itself.
        /// </summary>
        private bool SendBATInternalResult(BATErrorCode errorCode, object param)
        {
            if (_batPlugin != null && param != null)
            {
                ActionRequest request = param as ActionRequest;
                if (request != null)
                {
                    ActionResponse response = new ActionResponse();
                    response.ActionID = request.ActionID;
                    response.Parameter.ErrorCode = errorCode;
                    response.Parameter.ErrorDescription = "Cannot send message to plug-in";

                    return SendBATResult(response);
                }
            }

            return false;
        }


        #region Call thru VM or MainWindow
        /// <summary>
        /// Forwards to the main window view model, which must be MainWindowVM.
        /// </summary>
        public void CloseMenuCommand_Execute()
        {
            MainWindowVM mainVM = (MainWindowVM)Application.Current.MainWindow.DataContext;
            mainVM.CloseMenuCommand_Execute();
        }
        #endregion
        /// <summary>
        /// The || stops after the first check that finds something, so the pending-delete check
        /// runs only when no leftover library was found. On a hit, IsShutDown is set on the App
        /// before NormalTerminate, and the constructor returns early when it sees that flag.
        /// </summary>
        private void CheckCommonUtilVersion()
        {
            if (this.CheckUnnecessaryCommonUtilFile() || this.CheckPendingDeleteFile())
            {
                // set for the nomal terminate
                ((App)Application.Current).IsShutDown = true;
                this.NormalTerminate();

            }
        }

        /// <summary>
        /// Reads the system's PendingFileRenameOperations list, a multi-string value that arrives
        /// as string[]; any other form gives null and no check. The first entry whose file name
        /// contains "kies" with a dll or exe extension shows one message and makes the result true.
        /// Later matches add no further message.
        /// </summary>
        private bool CheckPendingDeleteFile()
        {
            // get pending delete file & check regsiter
            bool hasKiesFile = false;
            string[] pendingDeleteFileList = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\Session Manager", "PendingFileRenameOperations", string.Empty) as string[];

            if (pendingDeleteFileList != null)
            {
                foreach (string fileName in pendingDeleteFileList)
                {
                    if (Path.GetFileName(fileName).ToLowerInvariant().Contains("kies"))
                    {
                        if (Path.GetExtension(fileName).ToLowerInvariant().Contains("dll") || Path.GetExtension(fileName).ToLowerInvariant().Contains("exe"))
                        {
                            if (!hasKiesFile)
                            {
                                MessageBox.Show(Kies.Locale.Resources.Res.MSG_ErrorDeviceManager);
                                hasKiesFile = true;
                            }
                        }
                    }
                }

            }
            return hasKiesFile;
        }
        /// <summary>
        /// Looks for the common util DLL in the install path from the current-user registry value.
        /// If it exists, a message is shown and the DLL is deleted, or renamed to .old if deletion
        /// leaves it in place; the result is true whether or not either step worked. If only an
        /// .old file is left, it is deleted and the result is false.
        /// </summary>
        private bool CheckUnnecessaryCommonUtilFile()
        {
            bool hasOldVersionKiesCommon = false;

            // get install path
            string installPath = Registry.GetValue(@"HKEY_CURRENT_USER\Software\Quavilor\SUABnR2.0", "InstallPath", string.Empty) as string;
            if (installPath == null)
            {
                return hasOldVersionKiesCommon;
            }
            // Trailing backslashes are removed so the file name can be appended with one
            // separator, e.g. "C:\App\" becomes "C:\App".
            installPath = installPath.TrimEnd('\\');

            // check source file
            string sourceFileName = installPath + @"\Kies.Common.Util.dll";
            string destFileName = Path.ChangeExtension(sourceFileName, ".old");
            if (File.Exists(sourceFileName))
            {
                // show message box
                MessageBox.Show(Kies.Locale.Resources.Res.MSG_ErrorDeviceManager);

                // delete Kies.Common.Util.dll
                // try for old file without admininstrator privilege
                try
                {
                    File.Delete(sourceFileName);
                }
                catch (Exception e)
                {
                    THNRLogger.Log(e.Message);
                }

                if (File.Exists(sourceFileName))
                {
                    try
                    {
                        // File.Move fails when the .old name already exists. That failure, like
                        // the delete failure above, is only logged.
                        File.Move(sourceFileName, destFileName);
                    }
                    catch (Exception e)
                    {
                        THNRLogger.Log(e.Message);
                    }
                }
                hasOldVersionKiesCommon = true;
            }
            else if (File.Exists(destFileName))
            {
                try
                {
                    File.Delete(destFileName);
                }
                catch (Exception e)
                {
                    THNRLogger.Log(e.Message);
                }
            }
            return hasOldVersionKiesCommon;
        }
    }
}
