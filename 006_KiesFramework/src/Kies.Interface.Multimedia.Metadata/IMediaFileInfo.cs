namespace Kies.Interface.Multimedia.Metadata
{
    /// <summary>
    /// The host's media file information service.
    /// </summary>
    public interface IMediaFileInfo
    {
    }
}
