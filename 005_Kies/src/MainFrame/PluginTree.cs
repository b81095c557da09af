/*
 * The sidebar tree of plugins. It keeps one PluginCategory and one PluginCategoryVM per category
 * that holds plugins, in category order; a category node goes away with its last plugin. Device
 * and disc hosts get a DeviceHostVM, and device plugins hang under their host's node. Selecting a
 * node loads its plugin (PluginVM.OnSelected), which sets CurrentPlugin.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Kies.Interface.Device;
using Kies.Interface.Framework;
using Kies.Interface.Util;

namespace Kies.MainFrame
{
    public class PluginTree : IPluginTree
    {
        public List<PluginCategory> _pluginCategoryList = new List<PluginCategory>();
        private readonly ObservableCollection<PluginCategoryVM> _pluginCategoryVMList = new ObservableCollection<PluginCategoryVM>();
        private IPlugin _currentPlugin;
        private bool _isPlayListSelected;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The host passes its CRM manager; the tree records no usage itself.
        /// </summary>
        public PluginTree(ICRMManager crmManager)
        {
        }

        /// <summary>
        /// The category nodes that the sidebar shows.
        /// </summary>
        public IEnumerable<PluginCategoryVM> PluginCategoryVMList
        {
            get { return _pluginCategoryVMList; }
        }

        #region IPluginTree

        /// <summary>
        /// The current plugin's type is saved as the page the next start opens
        /// (KiesPluginHost.LoadPluginConfiguration).
        /// </summary>
        public IPlugin CurrentPlugin
        {
            get { return _currentPlugin; }
            set
            {
                _currentPlugin = value;
                if (value != null)
                {
                    Kies.Properties.Settings.Default.CurrentPlugin = value.GetType().FullName;
                    try
                    {
                        Kies.Properties.Settings.Default.Save();
                    }
                    catch (Exception e)
                    {
                        KiesLogger.Log(e.ToString());
                    }
                }
                OnPropertyChanged("CurrentPlugin");
            }
        }

        public bool IsPlayListSelected
        {
            get { return _isPlayListSelected; }
            set
            {
                _isPlayListSelected = value;
                OnPropertyChanged("IsPlayListSelected");
            }
        }

        /// <summary>
        /// The playlist node chosen last through SelectPlaylist.
        /// </summary>
        public object LastSelectedPlayListTreeItem { get; set; }

        public void GotoPlugin(IPlugin plugin)
        {
            SelectPluginVM(FindPluginVM(plugin), true);
        }

        /// <summary>
        /// Lite mode has no sidebar to open, so the node is selected without expanding its parents.
        /// </summary>
        public void LiteForGotoPlugin(IPlugin plugin)
        {
            SelectPluginVM(FindPluginVM(plugin), false);
        }

        /// <summary>
        /// Goes to the first device plugin of the device, or to its host page when it has none.
        /// </summary>
        public void GotoDevicePlugin(IDevice device)
        {
            PluginVM hostVM = DeviceHostVMs().FirstOrDefault(vm =>
                ((IDeviceHost)vm.Plugin).DeviceHelper != null && ((IDeviceHost)vm.Plugin).DeviceHelper.Device == device);
            if (hostVM != null)
            {
                SelectPluginVM(hostVM.Children.OfType<PluginVM>().FirstOrDefault() ?? hostVM, true);
            }
        }

        public void SelectPlaylist(IPlugin plugin, string playlistName)
        {
            PluginPlaylistVM playlistVM = GetPluginPlaylistVM(plugin, playlistName) as PluginPlaylistVM;
            if (playlistVM != null)
            {
                playlistVM.Parent.IsExpanded = true;
                playlistVM.IsSelected = true;
                LastSelectedPlayListTreeItem = playlistVM;
            }
        }

        public IPluginTreeItem GetPluginPlaylistVM(IPlugin plugin, string playlistName)
        {
            PluginVM pluginVM = FindPluginVM(plugin);
            return (pluginVM != null) ? pluginVM.FindPluginPlaylistVM(playlistName) : null;
        }

        #endregion

        #region Adding and removing

        /// <summary>
        /// Puts the plugin under its category, creating the category node if needed.
        /// </summary>
        public void AddPlugin(IPlugin plugin)
        {
            PluginCategoryVM categoryVM = FindCategoryVM(plugin.CategoryType);
            if (categoryVM == null)
            {
                PluginCategory category = new PluginCategory(plugin.CategoryType);
                categoryVM = new PluginCategoryVM(category, this);
                int index = _pluginCategoryList.Count(c => c.Type < category.Type);
                _pluginCategoryList.Insert(index, category);
                _pluginCategoryVMList.Insert(index, categoryVM);
            }

            if (plugin is IDeviceHost || plugin is IDiscHost)
            {
                categoryVM.AddChildren(new DeviceHostVM(plugin, categoryVM));
            }
            else
            {
                categoryVM.AddChildren(new PluginVM(plugin, categoryVM));
            }
        }

        /// <summary>
        /// Puts the device plugin under the node of its device host, which also adds it to the
        /// host's DevicePluginList.
        /// </summary>
        public void AddDevicePlugin(IDevicePlugin plugin)
        {
            PluginVM hostVM = FindPluginVM(plugin.DeviceHost);
            if (hostVM != null)
            {
                hostVM.AddChildren(new PluginVM(plugin, hostVM));
            }
        }

        public void RemovePlugin(IPlugin plugin)
        {
            RemovePluginVM(FindPluginVM(plugin));
        }

        /// <summary>
        /// Removes the placeholder node whose plugin is named dummyType.
        /// </summary>
        public void RemoveDummyPlugin(IPlugin plugin, string dummyType)
        {
            PluginCategoryVM categoryVM = FindCategoryVM(plugin.CategoryType);
            if (categoryVM != null)
            {
                RemovePluginVM(categoryVM.FindDummyPluginVM(plugin, dummyType));
            }
        }

        /// <summary>
        /// A device plugin that is shown while its host goes away is unloaded, since its node goes
        /// with the host's. The node's plugins are disposed as DisposeAllPlugin disposes them.
        /// </summary>
        private void RemovePluginVM(PluginVM pluginVM)
        {
            if (pluginVM == null)
            {
                return;
            }

            IDevicePlugin currentDevicePlugin = CurrentPlugin as IDevicePlugin;
            if (currentDevicePlugin != null && (currentDevicePlugin == pluginVM.Plugin || currentDevicePlugin.DeviceHost == pluginVM.Plugin))
            {
                currentDevicePlugin.UnloadPlugin();
                CurrentPlugin = null;
            }

            PluginTreeItemVM parent = pluginVM.Parent;
            parent.RemoveChildren(pluginVM);
            DisposePlugin(pluginVM);

            PluginCategoryVM categoryVM = parent as PluginCategoryVM;
            if (categoryVM != null && categoryVM.Children.Count == 0)
            {
                _pluginCategoryList.Remove(categoryVM._pluginCategory);
                _pluginCategoryVMList.Remove(categoryVM);
            }
        }

        /// <summary>
        /// Unloads the current plugin and disposes every node and every plugin that can be
        /// disposed, device plugins first.
        /// </summary>
        public void DisposeAllPlugin()
        {
            if (CurrentPlugin != null)
            {
                CurrentPlugin.UnloadPlugin();
                CurrentPlugin = null;
            }

            foreach (PluginCategoryVM categoryVM in _pluginCategoryVMList)
            {
                foreach (PluginVM pluginVM in categoryVM.Children.OfType<PluginVM>().ToList())
                {
                    DisposePlugin(pluginVM);
                }
            }
            _pluginCategoryVMList.Clear();
            _pluginCategoryList.Clear();
        }

        /// <summary>
        /// A node's device plugins are disposed before the node's own plugin.
        /// </summary>
        private static void DisposePlugin(PluginVM pluginVM)
        {
            foreach (PluginVM devicePluginVM in pluginVM.Children.OfType<PluginVM>().ToList())
            {
                DisposePlugin(devicePluginVM);
            }
            IDisposable plugin = pluginVM.Plugin as IDisposable;
            pluginVM.Dispose();
            if (plugin != null)
            {
                plugin.Dispose();
            }
        }

        /// <summary>
        /// The program may close once no device host has a task still working (a listing that
        /// was not cancelled, DeviceHost.IsTaskWorking).
        /// </summary>
        public bool IsReadyToClose()
        {
            return !DeviceHostVMs().Any(vm => ((IDeviceHost)vm.Plugin).IsTaskWorking);
        }

        #endregion

        #region Navigation

        /// <summary>
        /// Goes to the first plugin of the library, or to the first plugin of the tree when there
        /// is no library.
        /// </summary>
        public void ExpandDefaultPlugin()
        {
            PluginCategoryVM categoryVM = FindCategoryVM(PluginCategoryEnum.LOCAL_CONTENT) ?? _pluginCategoryVMList.FirstOrDefault();
            if (categoryVM != null && categoryVM.Children.Count > 0)
            {
                categoryVM.IsExpanded = true;
                SelectPluginVM(categoryVM.Children[0] as PluginVM, true);
            }
        }

        public void ExpandPlugin(IDeviceHost deviceHost)
        {
            PluginVM hostVM = FindPluginVM(deviceHost);
            if (hostVM != null)
            {
                hostVM.IsExpanded = true;
            }
        }

        /// <summary>
        /// Opens every device node, so the device plugins show.
        /// </summary>
        public void ExpandDevicePlugin()
        {
            foreach (PluginVM hostVM in DeviceHostVMs())
            {
                hostVM.IsExpanded = true;
            }
        }

        public void ExpandPluginCategory(PluginCategoryEnum category, IPlugin plugin)
        {
            PluginCategoryVM categoryVM = FindCategoryVM(category);
            if (categoryVM != null)
            {
                categoryVM.IsExpanded = true;
            }
            GotoPlugin(plugin);
        }

        private static void SelectPluginVM(PluginVM pluginVM, bool expandParents)
        {
            if (pluginVM == null)
            {
                return;
            }
            if (expandParents && pluginVM.Parent != null)
            {
                pluginVM.Parent.IsExpanded = true;
            }
            pluginVM.IsSelected = true;
        }

        #endregion

        #region Finding

        /// <summary>
        /// The node of the plugin by type name, device plugins included.
        /// </summary>
        public PluginVM FindPluginVM(string typeFullName)
        {
            return _pluginCategoryVMList.Select(c => c.FindPluginVM(typeFullName)).FirstOrDefault(vm => vm != null);
        }

        /// <summary>
        /// The node of the plugin by type name within one category; device plugins are found under
        /// the device hosts.
        /// </summary>
        public PluginVM FindPluginVM(PluginCategoryEnum category, string typeFullName)
        {
            PluginCategoryVM categoryVM = FindCategoryVM(category == PluginCategoryEnum.Device ? PluginCategoryEnum.DeviceHost : category);
            return (categoryVM != null) ? categoryVM.FindPluginVM(typeFullName) : null;
        }

        public DeviceHostVM FindDeviceHostVM(IDeviceHelper deviceHelper)
        {
            return DeviceHostVMs().FirstOrDefault(vm => ((IDeviceHost)vm.Plugin).DeviceHelper == deviceHelper) as DeviceHostVM;
        }

        /// <summary>
        /// The disc host whose name holds the drive letter.
        /// </summary>
        public DeviceHostVM FindDiscDeviceHostVM(string driveLetter)
        {
            PluginCategoryVM categoryVM = FindCategoryVM(PluginCategoryEnum.DiscHost);
            if (categoryVM == null)
            {
                return null;
            }
            return categoryVM.Children.OfType<DeviceHostVM>().FirstOrDefault(vm =>
                vm.Plugin.PluginName != null && vm.Plugin.PluginName.IndexOf(driveLetter, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        public int GetDeviceHostVMCount()
        {
            return DeviceHostVMs().Count();
        }

        /// <summary>
        /// The connect-a-device page: the device host without a device.
        /// </summary>
        public IPlugin GetDeviceConnectionGuidePlugin()
        {
            PluginVM guideVM = DeviceHostVMs().FirstOrDefault(vm => ((IDeviceHost)vm.Plugin).DeviceHelper == null);
            return (guideVM != null) ? guideVM.Plugin : null;
        }

        /// <summary>
        /// The node of the plugin, looked up by reference in the categories and under the hosts.
        /// </summary>
        private PluginVM FindPluginVM(IPlugin plugin)
        {
            foreach (PluginCategoryVM categoryVM in _pluginCategoryVMList)
            {
                PluginVM pluginVM = categoryVM.FindPluginVM(plugin);
                if (pluginVM != null)
                {
                    return pluginVM;
                }
                foreach (PluginVM hostVM in categoryVM.Children.OfType<DeviceHostVM>())
                {
                    pluginVM = hostVM.FindPluginVM(plugin);
                    if (pluginVM != null)
                    {
                        return pluginVM;
                    }
                }
            }
            return null;
        }

        private PluginCategoryVM FindCategoryVM(PluginCategoryEnum category)
        {
            return _pluginCategoryVMList.FirstOrDefault(c => c.CategoryType == category);
        }

        private IEnumerable<PluginVM> DeviceHostVMs()
        {
            PluginCategoryVM categoryVM = FindCategoryVM(PluginCategoryEnum.DeviceHost);
            if (categoryVM == null)
            {
                return Enumerable.Empty<PluginVM>();
            }
            return categoryVM.Children.OfType<PluginVM>().Where(vm => vm.Plugin is IDeviceHost);
        }

        #endregion

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
