namespace Kies.Interface.Multimedia.Imaging
{
    /// <summary>
    /// The host's image helper, handed to the media databases.
    /// </summary>
    public interface IImageHelper
    {
    }
}
