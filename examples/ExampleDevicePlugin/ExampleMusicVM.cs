/*
 * Example view model of a device content plug-in: the device's music as a list. It gives
 * DeviceCommBaseVM its content type, the columns of its table, the page's list view, the table
 * that a selected playlist's items go into and the sidebar menu of a user playlist; the rest is
 * the library's.
 */
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Kies.Interface.Framework;
using Kies.Interface.Multimedia;
using Kies.Locale.Resources;
using Kies.Plugin.DeviceCommonLib;
using Kies.UI.Controls;

namespace Kies.Plugin.ExampleDevice
{
    public class ExampleMusicVM : DeviceCommBaseVM
    {
        public ExampleMusicVM(DevicePluginBase plugin, MultiDragListView listView)
            : base(plugin, EContentsType.Music)
        {
            _mdListView = listView;
            _PlayListItemsTable = ItemsTable.Clone();

            // The library tells of a change of the shown rows (a search, a playlist's items) as
            // ItemsTable, whichever table they are in.
            PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "ItemsTable")
                {
                    OnPropertyChanged("PageItems");
                }
            };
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
        /// The plug-in is disposed when its phone goes (or the program closes): the library's
        /// disconnect ends the delete and playlist tasks still running, then the base leaves the
        /// device's events.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
            DeviceDisconnected();
            base.Dispose(isDisposing);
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
