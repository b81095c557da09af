/*
 * A playlist that a plugin shows under its entry in the sidebar tree.
 */
using System.Windows.Controls;

namespace Kies.Interface.Framework
{
    public interface IPluginPlaylist
    {
        string Name { get; set; }

        string FullPath { get; set; }

        EPlaylistType PlaylistType { get; }

        ContextMenu ContextMenu { get; }

        /// <summary>
        /// Empty or null makes the tree show its default playlist icon.
        /// </summary>
        string TreeIconPath { get; }

        string TreeIconSelectedPath { get; }
    }
}
