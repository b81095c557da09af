/*
 * Kies.Common.Metadata.MetadataManagerFacade: the metadata of media files on the PC, as far as the
 * program reads them itself: name, size and extension of every file, and for pictures the size,
 * resolution, shooting date and a thumbnail through WPF's own image decoders. The program carries
 * no tag reader or writer, so music takes its title from the file name, and metadata handed to
 * SetMetadata is kept for the file for as long as the program runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Media.Imaging;
using Kies.Interface.Multimedia.Metadata;

namespace Kies.Common.Metadata
{
    public class MetadataManagerFacade : IMetadataManager
    {
        private const int THUMBNAIL_WIDTH = 160;

        private readonly Dictionary<string, MetadataBase> _setMetadata = new Dictionary<string, MetadataBase>(StringComparer.OrdinalIgnoreCase);

        #region Read
        public bool GetAudioMetadata(string path, out AudioMetadata metadata)
        {
            metadata = null;
            if (!File.Exists(path))
            {
                return false;
            }

            MetadataBase stored;
            lock (_setMetadata)
            {
                _setMetadata.TryGetValue(path, out stored);
            }
            AudioMetadata set = stored as AudioMetadata;

            metadata = new AudioMetadata();
            metadata.FileSize = new FileInfo(path).Length;
            metadata.Extention = Path.GetExtension(path).ToLowerInvariant();
            metadata.Title = (set != null && !string.IsNullOrEmpty(set.Title)) ? set.Title : Path.GetFileNameWithoutExtension(path);
            if (set != null)
            {
                metadata.Artist = set.Artist;
                metadata.Album = set.Album;
                metadata.Genre = set.Genre;
                metadata.AlbumArt = set.AlbumArt;
            }
            return true;
        }

        /// <summary>
        /// False for a missing file or one no WPF decoder reads.
        /// </summary>
        public bool GetImageMetadata(string path, out ImageMetadata metadata)
        {
            metadata = null;
            if (!File.Exists(path))
            {
                return false;
            }

            try
            {
                using (FileStream stream = File.OpenRead(path))
                {
                    BitmapFrame frame = BitmapDecoder.Create(stream, BitmapCreateOptions.DelayCreation, BitmapCacheOption.None).Frames[0];
                    metadata = new ImageMetadata();
                    metadata.FileSize = stream.Length;
                    metadata.Width = frame.PixelWidth;
                    metadata.Height = frame.PixelHeight;
                    metadata.ImageDPIInfo = Math.Round(frame.DpiX).ToString(CultureInfo.InvariantCulture);
                    metadata.DatePictured = GetDateTaken(frame);
                    metadata.Image = CreateThumbnail(path);
                }
                return true;
            }
            catch (Exception e) when (e is NotSupportedException || e is FileFormatException || e is IOException)
            {
                metadata = null;
                return false;
            }
        }

        /// <summary>
        /// Empty when the format keeps no metadata or no shooting date.
        /// </summary>
        private string GetDateTaken(BitmapFrame frame)
        {
            try
            {
                BitmapMetadata bitmapMetadata = frame.Metadata as BitmapMetadata;
                return (bitmapMetadata != null && bitmapMetadata.DateTaken != null) ? bitmapMetadata.DateTaken : string.Empty;
            }
            catch (NotSupportedException)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Only the size is read; length, picture size and shooting date stay unknown.
        /// </summary>
        public bool GetVideoMetadata(string path, ref VideoMetadata metadata, bool withThumbnail)
        {
            if (!File.Exists(path))
            {
                return false;
            }

            if (metadata == null)
            {
                metadata = new VideoMetadata();
                metadata.DateTaken = DateTime.MinValue;
            }
            metadata.FileSize = new FileInfo(path).Length;
            return true;
        }

        private byte[] CreateThumbnail(string path)
        {
            BitmapImage thumbnail = new BitmapImage();
            thumbnail.BeginInit();
            thumbnail.UriSource = new Uri(path, UriKind.Absolute);
            thumbnail.DecodePixelWidth = THUMBNAIL_WIDTH;
            thumbnail.CacheOption = BitmapCacheOption.OnLoad;
            thumbnail.EndInit();

            JpegBitmapEncoder encoder = new JpegBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(thumbnail));
            using (MemoryStream stream = new MemoryStream())
            {
                encoder.Save(stream);
                return stream.ToArray();
            }
        }
        #endregion

        #region Write
        /// <summary>
        /// Kept for the file; later reads of it return these values.
        /// </summary>
        public void SetMetadata(string path, MetadataBase metadata)
        {
            lock (_setMetadata)
            {
                _setMetadata[path] = metadata;
            }
        }
        #endregion
    }
}
