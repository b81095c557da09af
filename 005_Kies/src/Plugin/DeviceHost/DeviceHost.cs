/*
 * The device-host plugin: one node of the sidebar's connected-device category. It holds the helper
 * of one connected device and the device plugins loaded for it; with no helper it is the page that
 * asks the user to connect a device. KiesPluginHost creates it from DeviceHost.xml with
 * (host), sets PluginInfo and DeviceHelper, adds it to the tree and then calls LoadDevicePlugin.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GongSolutions.Wpf.DragDrop;
using Kies.Common.Util;
using Kies.Interface.Device;
using Kies.Interface.Framework;
using Kies.Interface.Multimedia;
using Kies.Locale.Resources;
using Kies.MainFrame;
using Kies.Plugin.DeviceCommonLib;

namespace Kies.Plugin.DeviceHost
{
    public class DeviceHost : PluginBase, IDeviceHost, ILoadingDeviceContents
    {
        /// <summary>
        /// Root listing fills one table per kind: [0] audio, [1] image, [2] video, [3] document.
        /// </summary>
        private readonly IList<DataTable> _itemTable = new List<DataTable>
        {
            new DataTable("Audio"), new DataTable("Image"), new DataTable("Video"), new DataTable("Document")
        };
        private readonly IList<IDevicePlugin> _devicePluginList = new List<IDevicePlugin>();
        private IDeviceHelper _deviceHelper;
        private ContentControl _mainView;
        private TextBlock _viewText;

        public DeviceHost(IPluginHost pluginHost)
            : base(pluginHost)
        {
            PluginName = Res.MNU_ConnectedDevice;
        }

        #region IPlugin

        public override PluginCategoryEnum CategoryType
        {
            get { return PluginCategoryEnum.DeviceHost; }
        }

        /// <summary>
        /// The order written in DeviceHost.xml.
        /// </summary>
        public override int OrderInCategory
        {
            get
            {
                KiesPluginInfo info = PluginInfo as KiesPluginInfo;
                return info != null ? info.OrderInCategory : 0;
            }
        }

        public override bool IsServiceAvailable
        {
            get { return PluginHost != null && PluginHost.DeviceCenter != null; }
        }

        /// <summary>
        /// The device page: the device's name, or the request to connect one.
        /// </summary>
        public override ContentControl MainView
        {
            get
            {
                if (_mainView == null)
                {
                    _viewText = new TextBlock();
                    _viewText.HorizontalAlignment = HorizontalAlignment.Center;
                    _viewText.VerticalAlignment = VerticalAlignment.Center;
                    _mainView = new ContentControl();
                    _mainView.Content = _viewText;
                    _mainView.Visibility = Visibility.Collapsed;
                }
                _viewText.Text = (_deviceHelper == null) ? Res.MNU_ConnectedDevice : _deviceHelper.Device.DisplayName;
                return _mainView;
            }
        }

        /// <summary>
        /// The page's data context is this host's sidebar node, so the main window's Ctrl+E finds
        /// the node's DeviceCloseCommand there.
        /// </summary>
        public override void LoadPlugin()
        {
            MainView.DataContext = ((PluginTree)PluginHost.PluginTree).FindDeviceHostVM(_deviceHelper);
            MainView.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// A rename of the host's node renames the device, whose name the node's tooltip shows.
        /// </summary>
        public override string PluginName
        {
            get { return base.PluginName; }
            set
            {
                base.PluginName = value;
                if (_deviceHelper != null)
                {
                    _deviceHelper.Device.DisplayName = value;
                }
            }
        }

        public override void UnloadPlugin()
        {
            if (_mainView != null)
            {
                _mainView.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The device plugins sit under this host rather than in a category, so the host passes
        /// the mode change on to them.
        /// </summary>
        public override void SetModeChange()
        {
            foreach (IDevicePlugin devicePlugin in _devicePluginList)
            {
                devicePlugin.SetModeChange();
            }
        }

        /// <summary>
        /// Selecting the host opens its device plugins in the tree.
        /// </summary>
        public override void OnPluginTreeItemSelected(bool isSelected)
        {
            KiesPluginHost host = PluginHost as KiesPluginHost;
            if (isSelected && host != null && _devicePluginList.Count > 0)
            {
                host.ExpandPlugin(this);
            }
        }

        /// <summary>
        /// Drops on the host go to its first device plugin; with none the drop is refused.
        /// </summary>
        public override void DragOver(DropInfo dropInfo)
        {
            IDevicePlugin target = _devicePluginList.FirstOrDefault();
            if (target != null)
            {
                target.DragOver(dropInfo);
            }
            else
            {
                dropInfo.Effects = DragDropEffects.None;
            }
        }

        public override void Drop(DropInfo dropInfo)
        {
            IDevicePlugin target = _devicePluginList.FirstOrDefault();
            if (target != null)
            {
                target.Drop(dropInfo);
            }
            else
            {
                dropInfo.Effects = DragDropEffects.None;
            }
        }

        #endregion

        #region IDeviceHost

        /// <summary>
        /// Setting the helper names the host after the device, the name that drags from this
        /// device carry; a null helper makes it the connect-a-device page. The device service has
        /// listed a device's modem memory by the time it hands the device over.
        /// </summary>
        public IDeviceHelper DeviceHelper
        {
            get { return _deviceHelper; }
            set
            {
                _deviceHelper = value;
                PluginName = (value == null) ? Res.MNU_ConnectedDevice : value.DeviceName;
                IsModemListing = value != null;
            }
        }

        public IList<IDevicePlugin> DevicePluginList
        {
            get { return _devicePluginList; }
        }

        public IList<DataTable> ItemTable
        {
            get { return _itemTable; }
        }

        /// <summary>
        /// True while one of the firmware update programs in External\FirmwareUpdate runs.
        /// </summary>
        public bool IsFusInProgress
        {
            get
            {
                string fusFolder = Path.Combine(RegistryManager.WorkingFolder, "External", "FirmwareUpdate");
                if (!Directory.Exists(fusFolder))
                {
                    return false;
                }
                return Directory.GetFiles(fusFolder, "*.exe")
                    .Any(exe => Process.GetProcessesByName(Path.GetFileNameWithoutExtension(exe)).Length > 0);
            }
        }

        /// <summary>
        /// True while a device plugin reads metadata from the device.
        /// </summary>
        public bool IsGetMetaData
        {
            get { return _devicePluginList.OfType<DevicePluginBase>().Any(p => p.IsGetMetaData); }
        }

        /// <summary>
        /// An MTP device is listed once from its root into ItemTable, which all its device
        /// plugins share; other connections are listed by each plugin for its own contents.
        /// </summary>
        public bool IsListingFromRoot
        {
            get
            {
                return _deviceHelper != null && _deviceHelper.Device != null &&
                    (_deviceHelper.Device.DeviceConnectionMode == DeviceConnectMode.Connected_MTP ||
                     _deviceHelper.Device.DeviceConnectionMode == DeviceConnectMode.Connected_OpenMTP);
            }
        }

        /// <summary>
        /// While FUS runs the connect page keeps its loading state.
        /// </summary>
        public bool IsLoadingNonCancelable
        {
            set { IsLoading = value; }
        }

        /// <summary>
        /// Set once the modem memory has been listed: when the device is handed over, and again
        /// after each listing.
        /// </summary>
        public bool IsModemListing { get; set; }

        /// <summary>
        /// Set when the user did not unlock the device for a listing; the unlock then lists again.
        /// </summary>
        public bool IsPrivacyLockCanceled { private get; set; }

        /// <summary>
        /// True while the device's contents are being listed and the listing was not cancelled:
        /// the node's close button then only stops the listing, and the program does not close.
        /// The user's own tasks are not counted; closing asks about them.
        /// </summary>
        public bool IsTaskWorking
        {
            get { return _deviceHelper != null && !_deviceHelper.IsTaskCanceled && !isContentsLoadingCompleted; }
        }

        /// <summary>
        /// False while a device plugin shows its loading animation, that is while it lists the
        /// device's contents.
        /// </summary>
        public bool isContentsLoadingCompleted
        {
            get { return !DevicePluginViewModels().Any(vm => vm.ShowLoadingAnimation); }
        }

        public bool SkipOnSelectedOnce { get; set; }

        public void LoadDevicePlugin()
        {
            ((KiesPluginHost)PluginHost).LoadDevicePlugin(this);
        }

        /// <summary>
        /// Starts the root listing again: the shared tables are emptied and every device plugin
        /// counts as not listed.
        /// </summary>
        public void DevicePluginReload()
        {
            foreach (DataTable table in _itemTable)
            {
                table.Clear();
            }
            foreach (DeviceCommBaseVM viewModel in DevicePluginViewModels())
            {
                viewModel.IsListed = false;
            }
        }

        public void SetListedStatusofDevicePlugin()
        {
            foreach (DeviceCommBaseVM viewModel in DevicePluginViewModels())
            {
                viewModel.IsListed = true;
            }
        }

        public void ShowLoadingAnimationofDevicePlugin(bool show)
        {
            foreach (DeviceCommBaseVM viewModel in DevicePluginViewModels())
            {
                viewModel.ShowLoadingAnimation = show;
            }
        }

        public void SetForceTaskCanceled()
        {
            if (_deviceHelper != null)
            {
                _deviceHelper.IsTaskCanceled = true;
            }
            ShowLoadingAnimationofDevicePlugin(false);
        }

        /// <summary>
        /// After a root listing each device plugin's view model reads the metadata of its rows.
        /// </summary>
        public void RefreshMetadata()
        {
            foreach (DeviceCommBaseVM viewModel in DevicePluginViewModels())
            {
                viewModel.GetMetaData();
            }
        }

        /// <summary>
        /// The device was unlocked: device plugins that it refused while locked are tried again,
        /// and a listing the user gave up at the lock starts again: its plugins count as not
        /// listed, and going to the first of them lists it.
        /// </summary>
        public void DeviceUnLockView()
        {
            ((KiesPluginHost)PluginHost).ReLoadDevicePlugin(this);
            if (IsPrivacyLockCanceled)
            {
                IsPrivacyLockCanceled = false;
                DevicePluginReload();
                PluginHost.PluginTree.GotoDevicePlugin(_deviceHelper.Device);
            }
        }

        /// <summary>
        /// A locked device keeps its memories closed, so the media is unlocked once one of them is
        /// ready.
        /// </summary>
        public LockResponseInfo CheckPrivacyLock(PrivacyLockType type)
        {
            if (_deviceHelper != null && _deviceHelper.Device.DeviceConnectionList.Any(conInfo => _deviceHelper.IsDriveReady(conInfo)))
            {
                return LockResponseInfo.Unlock;
            }
            return LockResponseInfo.Cancel;
        }

        /// <summary>
        /// Files under a "Podcasts" folder belong to the podcast plugin, not to the music list.
        /// </summary>
        public bool CheckPodCastData(FileInfo_ fileInfo)
        {
            if (fileInfo == null || string.IsNullOrEmpty(fileInfo.Path))
            {
                return false;
            }
            return fileInfo.Path.Replace('/', '\\').Split('\\')
                .Any(folder => folder.Equals("Podcasts", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The folder of the media kind on the memory; withMemoryPath puts the memory's path in
        /// front of it.
        /// </summary>
        public string GetDefaultFolder(IDeviceConnectionInfo conInfo, EMediaType mediaType, bool withMemoryPath)
        {
            string folder = string.Empty;
            if ((mediaType & EMediaType.Music) == EMediaType.Music)
            {
                folder = "Music";
            }
            else if ((mediaType & EMediaType.Image) == EMediaType.Image)
            {
                folder = "Pictures";
            }
            else if ((mediaType & EMediaType.Video) == EMediaType.Video)
            {
                folder = "Videos";
            }
            else if ((mediaType & EMediaType.Document) == EMediaType.Document)
            {
                folder = "Documents";
            }

            if (withMemoryPath && conInfo != null)
            {
                return Path.Combine(conInfo.GetPathName(), folder);
            }
            return folder;
        }

        public string GetSupportMusicFromDevice()
        {
            return MakeFilter(Res.MNU_Music, _deviceHelper.Device.MusicInfo.FormatInfos.Select(f => f.formatType));
        }

        public string GetSupportPhotoFromDevice()
        {
            return MakeFilter(Res.MNU_Photo, _deviceHelper.Device.PhotoInfo.FormatInfos.Select(f => f.formatType));
        }

        public string GetAllVideoFormat()
        {
            return MakeFilter(Res.MNU_Video, _deviceHelper.Device.VideoInfo.FormatInfos.Select(f => f.formatType));
        }

        #endregion

        /// <summary>
        /// An open-file filter such as "Music|*.mp3;*.wma" from the device's format texts, which
        /// are comma lists (".mp3,.wma") or single tokens ("_MP3").
        /// </summary>
        private static string MakeFilter(string title, IEnumerable<string> formatTypes)
        {
            IEnumerable<string> patterns = formatTypes
                .Where(t => !string.IsNullOrEmpty(t))
                .SelectMany(t => t.Split(','))
                .Select(t => t.Trim().TrimStart('.', '_').ToLowerInvariant())
                .Where(t => t.Length > 0)
                .Distinct()
                .Select(t => "*." + t);
            return title + "|" + string.Join(";", patterns);
        }

        /// <summary>
        /// The view models of the device plugins, which come from the device common library.
        /// </summary>
        private IEnumerable<DeviceCommBaseVM> DevicePluginViewModels()
        {
            return _devicePluginList.Where(p => p.MainView != null)
                .Select(p => p.MainView.DataContext as DeviceCommBaseVM)
                .Where(vm => vm != null);
        }
    }
}
