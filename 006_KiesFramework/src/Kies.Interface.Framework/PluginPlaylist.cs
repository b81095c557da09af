/*
 * A plain playlist entry of a plugin. The icons stay unset unless the plugin gives its own, so the
 * tree shows its default playlist icon.
 */
using System.Windows.Controls;

namespace Kies.Interface.Framework
{
    public class PluginPlaylist : IPluginPlaylist
    {
        public PluginPlaylist(string name, EPlaylistType type)
        {
            Name = name;
            PlaylistType = type;
        }

        public string Name { get; set; }

        public string FullPath { get; set; }

        public EPlaylistType PlaylistType { get; private set; }

        public ContextMenu ContextMenu { get; set; }

        public string TreeIconPath { get; set; }

        public string TreeIconSelectedPath { get; set; }
    }
}
