/*
 * Serves a play list over rows of a DataView; it is the base of the plug-ins' play list providers.
 * Each row is one item; its FilePath column is the file to play, and the picture the media bar
 * shows is a MusicThumbnail column's album art or an AlbumArtLocalPath column's file, where the
 * table has one. The player moves through the list with CurrentIndex.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Media.Imaging;
using Kies.Interface.Multimedia.MediaPlay;

namespace Kies.ServiceManager
{
    public class PlaylistProviderBase : IPlaylistProvider
    {
        #region Variables & Properties
        private readonly DataView _source;

        private int _currentIndex;

        public PlaylistProviderBase(DataView source)
        {
            _source = source;
        }

        public object Source
        {
            get { return _source; }
        }

        public int Total
        {
            get { return _source.Count; }
        }

        public int LastIndex
        {
            get { return Total - 1; }
        }

        /// <summary>
        /// Kept within the list.
        /// </summary>
        public int CurrentIndex
        {
            get { return _currentIndex; }
            set { _currentIndex = Math.Max(0, Math.Min(value, LastIndex)); }
        }

        /// <summary>
        /// The file of the current item, or null for an empty list.
        /// </summary>
        public string Current
        {
            get
            {
                if (_currentIndex >= Total)
                {
                    return null;
                }
                return _source[_currentIndex]["FilePath"].ToString();
            }
        }

        /// <summary>
        /// The current item's album art, or null when it has none.
        /// </summary>
        public BitmapImage Image
        {
            get
            {
                if (_currentIndex >= Total)
                {
                    return null;
                }

                byte[] albumArt = _source.Table.Columns.Contains("MusicThumbnail") ? _source[_currentIndex]["MusicThumbnail"] as byte[] : null;
                if (albumArt != null && albumArt.Length > 0)
                {
                    BitmapImage image = new BitmapImage();
                    image.BeginInit();
                    image.StreamSource = new MemoryStream(albumArt);
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    image.EndInit();
                    return image;
                }

                if (!_source.Table.Columns.Contains("AlbumArtLocalPath"))
                {
                    return null;
                }

                string path = _source[_currentIndex]["AlbumArtLocalPath"].ToString();
                if (!File.Exists(path))
                {
                    return null;
                }
                return new BitmapImage(new Uri(path, UriKind.Absolute));
            }
        }
        #endregion
    }
}
