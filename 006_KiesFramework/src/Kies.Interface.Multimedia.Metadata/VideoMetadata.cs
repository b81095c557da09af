using System;

namespace Kies.Interface.Multimedia.Metadata
{
    /// <summary>
    /// Width and Height are 0 and DateTaken is DateTime.MinValue when not known.
    /// </summary>
    public class VideoMetadata : MetadataBase
    {
        public long Duration { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public byte[] Thumbnail { get; set; }

        public DateTime DateTaken { get; set; }
    }
}
