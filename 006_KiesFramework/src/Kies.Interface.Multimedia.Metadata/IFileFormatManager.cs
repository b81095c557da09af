namespace Kies.Interface.Multimedia.Metadata
{
    /// <summary>
    /// Tells the media type of a file; EMediaType.Unknown when the format is not known.
    /// </summary>
    public interface IFileFormatManager
    {
        EMediaType RetrieveFileMediaType(string filePath);
    }
}
