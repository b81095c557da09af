/*
 * A plugin that shows playlists under its sidebar entry and handles drags onto and from them.
 */
using System.Collections.ObjectModel;
using GongSolutions.Wpf.DragDrop;

namespace Kies.Interface.Framework
{
    public interface IPlaylistFramework
    {
        ObservableCollection<IPluginPlaylist> PlaylistList { get; }

        IPluginPlaylist SelectedPlaylist { get; set; }

        void OnStartDrag(DragInfo dragInfo, IPluginPlaylist playlist);

        void OnDragOver(DropInfo dropInfo, IPluginPlaylist playlist);

        void OnDrop(DropInfo dropInfo, IPluginPlaylist playlist);
    }
}
