/*
 * Controls the playback of video files. The main window compares CurrentPlayControl.ToString()
 * with this type's full name to show the video view; the view paints the frames of this adaptor's
 * player.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace Kies.Common.MediaPlay.Video
{
    public class VideoPlayerAdaptor : MediaPlayerAdaptor
    {
        public VideoPlayerAdaptor(Dispatcher dispatcher)
            : base(dispatcher)
        {
        }

        /// <summary>
        /// The frames of the open video, sized to the video once it is open.
        /// </summary>
        public Size NaturalSize
        {
            get { return new Size(Player.NaturalVideoWidth, Player.NaturalVideoHeight); }
        }

        /// <summary>
        /// A drawing of the player's frames, for a brush that fills the video view.
        /// </summary>
        public Drawing CreateDrawing()
        {
            return new VideoDrawing { Player = Player, Rect = new Rect(0, 0, 1, 1) };
        }
    }
}
