/*
 * Example view model of a device content plug-in: the device's music as a list. It gives
 * DeviceCommBaseVM its content type, the columns of its table, the page's list view, the table
 * that a selected playlist's items go into and the sidebar menu of a user playlist; the rest is
 * the library's.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Kies.Interface.Framework;
using Kies.Interface.Multimedia;
using Kies.Interface.Multimedia.MediaPlay;
using Kies.Locale.Resources;
using Kies.Plugin.DeviceCommonLib;
using Kies.UI.Controls;

namespace Kies.Plugin.ExampleDevice
{
    public class ExampleMusicVM : DeviceCommBaseVM
    {
        private IPlayerControl _player;

        public ExampleMusicVM(DevicePluginBase plugin, MultiDragListView listView)
            : base(plugin, EContentsType.Music)
        {
            _mdListView = listView;
            _PlayListItemsTable = ItemsTable.Clone();

            // The library tells of a change of the shown rows (a search, a playlist's items) as
            // ItemsTable, whichever table they are in.
            PropertyChanged += new PropertyChangedEventHandler(ExampleMusicVM_PropertyChanged);
            InitPluginContextMenu();
        }

        /// <summary>
        /// In the order in which DeviceCommBaseVM adds the values of a music row (EMusicColumnType
        /// between PlayState and PUOID); FilePath and Position are the table's key.
        /// </summary>
        protected override string[] MakeDataColumns
        {
            get
            {
                return new string[]
                {
                    "IsListing", "LinkError", "PlayState", "FileName", "FileSize", "Title", "Artist", "Album", "Genre",
                    "PlayTime", "Position", "FilePath", "OriPlayTime", "VolumeInfo", "PUOID", "MusicThumbnail", "ObjectID"
                };
            }
        }

        /// <summary>
        /// The rows the page shows: the selected playlist's items, else all the music.
        /// </summary>
        public DataTable PageItems
        {
            get { return MusicTable; }
        }

        /// <summary>
        /// The library lists the phone's playlists by itself only on a refresh.
        /// </summary>
        public void ListPlaylists()
        {
            ListPlayList();
        }

        /// <summary>
        /// The menu of a user playlist in the sidebar. Each item is its own command parameter: the
        /// library finds the playlist through the item's data context, the playlist's tree item.
        /// Every user playlist shares this one menu, so it takes that data context from the tree
        /// item it opens on.
        /// </summary>
        public override void InitPluginContextMenu()
        {
            Binding treeItem = new Binding("PlacementTarget.DataContext");
            treeItem.RelativeSource = RelativeSource.Self;
            UserPlaylistContextMenu.SetBinding(FrameworkElement.DataContextProperty, treeItem);
            AddPlaylistMenuItem(Res.MNU_Rename, RenamePlaylistCommand);
            AddPlaylistMenuItem(Res.MNU_Delete, DeletePlaylistCommand);
            AddPlaylistMenuItem(Res.MNU_SaveToPC, SaveToPCPlayListCommand);
        }

        /// <summary>
        /// The page is shown again after it was listed: File, Edit and View act on it again, as
        /// at the end of its listing.
        /// </summary>
        public void LoadMainMenu()
        {
            SetMainMenuCommand(false);
        }

        /// <summary>
        /// The page is left: the menus are given back, unless another phone's page, shown first
        /// (a playlist's page loads before the old page unloads), has bound them since.
        /// </summary>
        public void UnloadMainMenu()
        {
            if (Plugin.PluginHost.MainMenu.GetCategorySubMenu(Res.MNU_Edit, Res.MNU_Delete).Command == DelFilesCommand)
            {
                UnloadMainMenuCommand();
            }
        }

        /// <summary>
        /// Called when a listing ends, after the library has bound the menus to this page: a
        /// listing that ends after the page was left gives them back.
        /// </summary>
        public override void UpdateLoaingControlMessage(string message)
        {
            if (Plugin.MainView.Visibility != Visibility.Visible)
            {
                UnloadMainMenu();
            }
        }

        /// <summary>
        /// The page hands its rows to the host's player: from then on the row of the file that
        /// the player plays for this page is marked as playing, as the library's delete looks
        /// for.
        /// </summary>
        public void WatchPlayer(IPlayerControl player)
        {
            if (_player == null)
            {
                _player = player;
                _player.Played += new Action<IMediaPlayControl>(Player_PlayedOrClosed);
                _player.Closed += new Action<IMediaPlayControl>(Player_PlayedOrClosed);
            }
        }

        /// <summary>
        /// Rows listed while their file plays keep the mark.
        /// </summary>
        public override bool IsItemPlayed(string filePath, string memPosition, ref PlayStates state)
        {
            state = PlayStates.Playing;
            return IsPlayedHere(filePath);
        }

        /// <summary>
        /// Called by the library before it deletes a row marked as playing (bDelete true) and
        /// when the phone goes (false): either way the file goes, so the host's player closes it
        /// if it plays this page's list.
        /// </summary>
        public override void PlayStop(bool bDelete)
        {
            if (_player != null && _player.OwnerPlugin == Plugin)
            {
                _player.Close();
            }
        }

        /// <summary>
        /// The plug-in is disposed when its phone goes (or the program closes): the library's
        /// disconnect ends the delete and playlist tasks still running and stops the player, then
        /// the base leaves the device's events.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
            DeviceDisconnected();
            if (_player != null)
            {
                _player.Played -= new Action<IMediaPlayControl>(Player_PlayedOrClosed);
                _player.Closed -= new Action<IMediaPlayControl>(Player_PlayedOrClosed);
            }
            base.Dispose(isDisposing);
        }

        private void ExampleMusicVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ItemsTable")
            {
                OnPropertyChanged("PageItems");
            }
        }

        /// <summary>
        /// A file played (or the player closed): in the music and in the playlist's items, only
        /// the rows of the file that plays for this page stay marked as playing.
        /// </summary>
        private void Player_PlayedOrClosed(IMediaPlayControl control)
        {
            foreach (DataTable table in new DataTable[] { _itemsTable, _PlayListItemsTable })
            {
                foreach (DataRow row in table.Rows)
                {
                    long state = IsPlayedHere(row["FilePath"].ToString()) ? (long)PlayerState.PLAYING : (long)PlayStates.UNKNOWN;
                    if ((long)row["PlayState"] != state)
                    {
                        row["PlayState"] = state;
                    }
                }
            }
        }

        private bool IsPlayedHere(string filePath)
        {
            return _player != null && _player.OwnerPlugin == Plugin && filePath == _player.Source;
        }

        private void AddPlaylistMenuItem(string header, ICommand command)
        {
            MenuItem item = new MenuItem();
            item.Header = header;
            item.Command = command;
            item.CommandParameter = item;
            UserPlaylistContextMenu.Items.Add(item);
        }
    }
}
