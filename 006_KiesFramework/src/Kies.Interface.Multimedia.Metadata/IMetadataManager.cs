namespace Kies.Interface.Multimedia.Metadata
{
    /// <summary>
    /// Reads and writes the metadata of media files on the PC. The Get methods return false when
    /// nothing could be read.
    /// </summary>
    public interface IMetadataManager
    {
        bool GetAudioMetadata(string path, out AudioMetadata metadata);

        bool GetImageMetadata(string path, out ImageMetadata metadata);

        /// <summary>
        /// metadata is filled in, or created when null; withThumbnail asks for a thumbnail too.
        /// </summary>
        bool GetVideoMetadata(string path, ref VideoMetadata metadata, bool withThumbnail);

        void SetMetadata(string path, MetadataBase metadata);
    }
}
