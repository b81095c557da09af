namespace Kies.Interface.Multimedia.Metadata
{
    /// <summary>
    /// Metadata of one media file. Pages list the public properties of a metadata object by
    /// reflection, so each kind keeps its values in properties.
    /// </summary>
    public abstract class MetadataBase
    {
        public long FileSize { get; set; }
    }
}
