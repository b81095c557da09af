namespace Kies.Interface.Multimedia.Metadata
{
    public class AudioMetadata : MetadataBase
    {
        public string Title { get; set; }

        public string Artist { get; set; }

        public string Album { get; set; }

        public string Genre { get; set; }

        /// <summary>
        /// Play length as IMetadataManager reads it.
        /// </summary>
        public long Duration { get; set; }

        public byte[] AlbumArt { get; set; }

        /// <summary>
        /// The file's extension with its dot, such as ".mp3".
        /// </summary>
        public string Extention { get; set; }
    }
}
