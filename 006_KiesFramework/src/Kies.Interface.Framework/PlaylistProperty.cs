/*
 * Travels with a dragged playlist in the DataObject (under typeof(PlaylistProperty)): the
 * playlist's title, its contents and its kind.
 */
using Kies.Interface.Multimedia;

namespace Kies.Interface.Framework
{
    public class PlaylistProperty
    {
        public PlaylistProperty(string title, EContentsType contentsType, EPlaylistType playlistType)
        {
            Title = title;
            ContentsType = contentsType;
            PlaylistType = playlistType;
        }

        public string Title { get; private set; }

        public EContentsType ContentsType { get; private set; }

        public EPlaylistType PlaylistType { get; private set; }
    }
}
