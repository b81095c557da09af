/*
 * Tells how VideoFullScreenView sizes the video: fitted to the view, or at its own size, half of
 * it or twice it.
 */
namespace Kies.Common.MediaPlay.Video
{
    public enum VideoScreenSizeType
    {
        ScreenSize,
        OriginalSize,
        HalfSize,
        DoubleSize
    }
}
