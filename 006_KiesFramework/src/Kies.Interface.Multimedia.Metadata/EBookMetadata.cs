/*
 * Holds what is known about one e-book file, on top of MetadataBase's FileSize: text fields for
 * title, author, publisher and rights, a DateTime, a DRM state and the cover image as bytes.
 */
using System;

namespace Kies.Interface.Multimedia.Metadata
{
    public class EBookMetadata : MetadataBase
    {
        public string FileName { get; set; }

        public string Title { get; set; }

        public string Author { get; set; }

        public string Category { get; set; }

        public string Publisher { get; set; }

        /// <summary>
        /// Kept as text, unlike Date, which is a DateTime.
        /// </summary>
        public string PublishedDate { get; set; }

        public string Copyright { get; set; }

        public string ISBN { get; set; }

        public DateTime Date { get; set; }

        /// <summary>
        /// The book's DRM state, such as "MP_DRM_PROTECTED".
        /// </summary>
        public string DRMProperty { get; set; }

        public byte[] BookCover { get; set; }
    }
}
