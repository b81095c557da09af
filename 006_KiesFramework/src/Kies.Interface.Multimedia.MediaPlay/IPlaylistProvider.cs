using System.Windows.Media.Imaging;

namespace Kies.Interface.Multimedia.MediaPlay
{
    /// <summary>
    /// The list the player plays from and its position in it.
    /// </summary>
    public interface IPlaylistProvider
    {
        /// <summary>
        /// The source at CurrentIndex.
        /// </summary>
        string Current { get; }

        int CurrentIndex { get; }

        int LastIndex { get; }

        int Total { get; }

        /// <summary>
        /// The picture shown for the current item, such as the album art.
        /// </summary>
        BitmapImage Image { get; }
    }
}
