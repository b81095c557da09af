namespace Kies.Interface.Multimedia.Metadata
{
    /// <summary>
    /// The host's lyrics helper.
    /// </summary>
    public interface ILyricsHelper
    {
    }
}
