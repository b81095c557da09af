/*
 * Tells a file's media type from its extension. The same table gives the extensions of a media
 * type for the file pickers' filters; GetMediaKind gives the kind of media that a contents type's
 * page takes. Each type's name holds its extension (or the spelling the host adapts, such as
 * "JPEG"), since the host matches a device's format names against the type names.
 */
using System.Collections.Generic;
using System.IO;
using Kies.Interface.Multimedia;
using Kies.Interface.Multimedia.Metadata;

namespace Kies.Common.Metadata
{
    public class FileFormat : IFileFormatManager
    {
        private static readonly Dictionary<string, EMediaType> _extensionTable = new Dictionary<string, EMediaType>
        {
            { ".mp3", EMediaType.AUDIO_MP3 },
            { ".wma", EMediaType.AUDIO_WMA },
            { ".wav", EMediaType.AUDIO_WAV },
            { ".flac", EMediaType.MusicContainer_Lossless_FLAC_Lossless },
            { ".m4a", EMediaType.MusicContainer_Lossy_AAC_M4A },
            { ".3ga", EMediaType.MusicContainer_Lossy_AAC_3GP },
            { ".m3u", EMediaType.PLAYLIST },
            { ".wpl", EMediaType.PLAYLIST },
            { ".jpg", EMediaType.Photo_JPEG },
            { ".jpeg", EMediaType.Photo_JPEG },
            { ".bmp", EMediaType.Photo_BMP },
            { ".wbmp", EMediaType.Photo_BMP },
            { ".tif", EMediaType.Photo_TIFF },
            { ".tiff", EMediaType.Photo_TIFF },
            { ".png", EMediaType.Photo_PNG },
            { ".gif", EMediaType.Photo_GIF },
            { ".mp4", EMediaType.Video_MP4 },
            { ".m4v", EMediaType.Video_MP4 },
            { ".mpg", EMediaType.Video_MPEG_4 },
            { ".mpeg", EMediaType.Video_MPEG_4 },
            { ".3gp", EMediaType.VideoContainer },
            { ".avi", EMediaType.VideoContainer },
            { ".wmv", EMediaType.VideoContainer },
            { ".asf", EMediaType.VideoContainer },
            { ".mkv", EMediaType.VideoContainer },
            { ".epub", EMediaType.EBOOK_EPUB },
            { ".pdf", EMediaType.EBOOK_PDF }
        };

        /// <summary>
        /// Unknown for a file whose extension is not in the table.
        /// </summary>
        public EMediaType RetrieveFileMediaType(string filePath)
        {
            EMediaType type;
            if (string.IsNullOrEmpty(filePath)
                || !_extensionTable.TryGetValue(Path.GetExtension(filePath).ToLowerInvariant(), out type))
            {
                return EMediaType.Unknown;
            }
            return type;
        }

        /// <summary>
        /// The extensions (with the dot) of every type made only of bits of the given value, so a
        /// combined value such as AUDIO_WAV | AUDIO_MPEG gives the extensions of both.
        /// </summary>
        public static IEnumerable<string> GetExtensions(EMediaType type)
        {
            foreach (KeyValuePair<string, EMediaType> entry in _extensionTable)
            {
                if ((entry.Value & type) == entry.Value)
                {
                    yield return entry.Key;
                }
            }
        }

        /// <summary>
        /// The media kind whose files a page of the contents type (music, photo, video or e-book)
        /// takes; Unknown for a contents type that names no kind.
        /// </summary>
        public static EMediaType GetMediaKind(EContentsType contentsType)
        {
            switch (contentsType)
            {
                case EContentsType.Music:
                case EContentsType.AUDIO:
                case EContentsType.Sound:
                case EContentsType.Ringtone:
                    return EMediaType.Music;
                case EContentsType.Photo:
                case EContentsType.PHOTO_ALBUM:
                    return EMediaType.Image;
                case EContentsType.Video:
                case EContentsType.VideoBase:
                    return EMediaType.Video;
                case EContentsType.EBook:
                    return EMediaType.Document;
                default:
                    return EMediaType.Unknown;
            }
        }
    }
}
