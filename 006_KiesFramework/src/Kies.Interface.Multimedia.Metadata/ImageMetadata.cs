namespace Kies.Interface.Multimedia.Metadata
{
    /// <summary>
    /// Width and Height are 0 when the size is not known.
    /// </summary>
    public class ImageMetadata : MetadataBase
    {
        public byte[] Image { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public string ImageDPIInfo { get; set; }

        public string DatePictured { get; set; }
    }
}
