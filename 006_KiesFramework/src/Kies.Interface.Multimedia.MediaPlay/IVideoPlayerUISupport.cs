namespace Kies.Interface.Multimedia.MediaPlay
{
    /// <summary>
    /// A player that owns a full-screen video view.
    /// </summary>
    public interface IVideoPlayerUISupport
    {
        IVideoPlayerUI VideoFullScreenView { get; }
    }
}
