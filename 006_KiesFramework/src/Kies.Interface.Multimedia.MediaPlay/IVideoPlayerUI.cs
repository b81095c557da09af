namespace Kies.Interface.Multimedia.MediaPlay
{
    /// <summary>
    /// The full-screen video view.
    /// </summary>
    public interface IVideoPlayerUI
    {
    }
}
