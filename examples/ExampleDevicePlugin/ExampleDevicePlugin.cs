/*
 * Example device content plug-in: the host creates it from ExampleDevicePlugin.xml with (host,
 * device host) for each device that supports music; MainView lists the music via ExampleMusicVM,
 * the phone's playlists hang under the plug-in in the sidebar, and a double click plays a row
 * through the host's player.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GongSolutions.Wpf.DragDrop;
using Kies.Interface.Framework;
using Kies.Interface.Multimedia.MediaPlay;
using Kies.Locale.Resources;
using Kies.ServiceManager;
using Kies.UI.Controls;

namespace Kies.Plugin.ExampleDevice
{
    public class ExampleDevicePlugin : DevicePluginBase, IPlaylistFramework, IDisposable
    {
        private readonly ObservableCollection<IPluginPlaylist> _playlistList = new ObservableCollection<IPluginPlaylist>();
        private readonly ExampleMusicVM _viewModel;
        private readonly ContentControl _mainView;
        private readonly MultiDragListView _listView;
        private IPluginPlaylist _selectedPlaylist;

        public ExampleDevicePlugin(IPluginHost pluginHost, IDeviceHost deviceHost)
            : base(pluginHost, deviceHost)
        {
            PluginName = Res.MNU_Music;
            _mainView = (ContentControl)Application.LoadComponent(new Uri("/ExampleDevicePlugin;component/ExampleMusicView.xaml", UriKind.Relative));
            _listView = (MultiDragListView)LogicalTreeHelper.FindLogicalNode(_mainView, "ui_musicList");
            _viewModel = new ExampleMusicVM(this, _listView);
            _mainView.DataContext = _viewModel;
            _mainView.Visibility = Visibility.Collapsed;

            // The view model's delete, save and drag act on the list's selection, and a press tells
            // the drag helper what it landed on.
            _listView.SelectionChanged += ListView_SelectionChanged;
            _listView.PreviewMouseLeftButtonDown += ListView_PreviewMouseLeftButtonDown;
            _listView.MouseDoubleClick += ListView_MouseDoubleClick;
        }

        public override PluginCategoryEnum CategoryType
        {
            get { return PluginCategoryEnum.Device; }
        }

        /// <summary>
        /// As written in ExampleDevicePlugin.xml.
        /// </summary>
        public override int OrderInCategory
        {
            get { return 0; }
        }

        public override bool IsServiceAvailable
        {
            get { return DeviceHelper != null && DeviceHelper.CheckSupportApp(DeviceServiceEnum.PodMusicPlayer); }
        }

        public override ContentControl MainView
        {
            get { return _mainView; }
        }

        /// <summary>
        /// Lists the music and the playlists the first time, unless the device host listed them
        /// from the root (the listing's end binds the main menu to the page); later the menu is
        /// bound again here.
        /// </summary>
        public override void LoadPlugin()
        {
            _mainView.Visibility = Visibility.Visible;
            if (!_viewModel.IsListed)
            {
                _viewModel.InitConnectionInfo();
                _viewModel.DataLoading(false);
                _viewModel.ListPlaylists();
            }
            else
            {
                _viewModel.LoadMainMenu();
            }
        }

        /// <summary>
        /// Also called by the sidebar tree before it disposes the plug-in of a phone that goes
        /// while its page is shown, so the menus are given back then too.
        /// </summary>
        public override void UnloadPlugin()
        {
            _mainView.Visibility = Visibility.Collapsed;
            _viewModel.UnloadMainMenu();
        }

        /// <summary>
        /// The example looks the same in every mode.
        /// </summary>
        public override void SetModeChange()
        {
        }

        /// <summary>
        /// While shown, the view model handles device changes as for the page on screen. The
        /// plug-in's own entry shows all the music again.
        /// </summary>
        public override void OnPluginTreeItemSelected(bool isSelected)
        {
            _viewModel.PluginLoaded = isSelected;
            if (isSelected && _selectedPlaylist != null)
            {
                SelectedPlaylist = null;
            }
        }

        public override void DragOver(DropInfo dropInfo)
        {
            _viewModel.DragOver(dropInfo);
        }

        public override void Drop(DropInfo dropInfo)
        {
            _viewModel.Drop(dropInfo);
        }

        #region IPlaylistFramework

        public ObservableCollection<IPluginPlaylist> PlaylistList
        {
            get { return _playlistList; }
        }

        /// <summary>
        /// The playlist chosen in the sidebar: the page shows its items, or all the music for null.
        /// </summary>
        public IPluginPlaylist SelectedPlaylist
        {
            get { return _selectedPlaylist; }
            set
            {
                _selectedPlaylist = value;
                _viewModel.OnPlaylistSelected(value, value != null);
            }
        }

        public void OnStartDrag(DragInfo dragInfo, IPluginPlaylist playlist)
        {
            _viewModel.PlayListDrag(dragInfo, playlist);
        }

        public void OnDragOver(DropInfo dropInfo, IPluginPlaylist playlist)
        {
            _viewModel.DragOver(dropInfo);
        }

        public void OnDrop(DropInfo dropInfo, IPluginPlaylist playlist)
        {
            _viewModel.Drop(dropInfo, playlist);
        }

        #endregion

        private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _viewModel.ItemSelectionChangedCommand.Execute(e);
        }

        private void ListView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _viewModel.PreviewMouseLeftButtonDownCommand.Execute(e);
        }

        /// <summary>
        /// Plays the row under the pointer through the host's player, with the rows the page shows
        /// (in their order, after the search) as the play list. Outside full mode the host has no
        /// player.
        /// </summary>
        private void ListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            HitTestResult hit = VisualTreeHelper.HitTest(_listView, e.GetPosition(_listView));
            ListViewItem item = (hit == null) ? null : ItemsControl.ContainerFromElement(_listView, hit.VisualHit) as ListViewItem;
            IPlayerControl player = PluginHost.Player;
            if (item == null || player == null)
            {
                return;
            }

            PlaylistProviderBase playList = new PlaylistProviderBase(((DataRowView)item.Content).DataView);
            playList.CurrentIndex = _listView.ItemContainerGenerator.IndexFromContainer(item);
            _viewModel.WatchPlayer(player);
            player.OwnerPlugin = this;
            player.PlayListProvider = playList;
            player.Source = playList.Current;
            player.Play();
        }

        /// <summary>
        /// Called by the sidebar tree when the device host goes: from here on the view model's
        /// callbacks stop, and it leaves the device's and the host's events.
        /// </summary>
        public void Dispose()
        {
            IsDispose = true;
            _viewModel.DeleteMultiDragList();
            _viewModel.Dispose();
        }
    }
}
