/*
 * The sidebar tree of plugins. PropertyChanged reports "CurrentPlugin" and "IsPlayListSelected".
 */
using System.ComponentModel;
using Kies.Interface.Device;

namespace Kies.Interface.Framework
{
    public interface IPluginTree : INotifyPropertyChanged
    {
        IPlugin CurrentPlugin { get; set; }

        /// <summary>
        /// Write-only here; other code learns of a change only through PropertyChanged.
        /// </summary>
        bool IsPlayListSelected { set; }

        object LastSelectedPlayListTreeItem { get; }

        void GotoPlugin(IPlugin plugin);

        void LiteForGotoPlugin(IPlugin plugin);

        /// <summary>
        /// Goes by the device rather than by a plugin instance.
        /// </summary>
        void GotoDevicePlugin(IDevice device);

        /// <summary>
        /// Both this and GetPluginPlaylistVM find a playlist by the plugin that owns it together
        /// with the playlist's name.
        /// </summary>
        void SelectPlaylist(IPlugin plugin, string playlistName);

        IPluginTreeItem GetPluginPlaylistVM(IPlugin plugin, string playlistName);
    }
}
