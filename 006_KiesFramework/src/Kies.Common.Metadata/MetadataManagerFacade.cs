/*
 * Gives the metadata of media files on the PC: name, size and extension of every file; for music
 * the tags (title, artist, album, genre, length, album art) and for videos the length and picture
 * size, read through TagLib#, and the thumbnail that Windows Explorer shows (the shell's image
 * factory); for pictures the size, resolution, shooting date and a thumbnail through WPF's own
 * image decoders. Metadata handed to SetMetadata is kept for the file for as long as the program
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using Kies.Interface.Multimedia.Metadata;

namespace Kies.Common.Metadata
{
    public class MetadataManagerFacade : IMetadataManager
    {
        private const int THUMBNAIL_SIZE = 160;

        /// <summary>
        /// The shell's image factory gives a thumbnail only, never the file type's icon.
        /// </summary>
        private const int SIIGBF_THUMBNAILONLY = 0x08;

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
            using (TagLib.File tags = ReadTags(path))
            {
                if (tags != null)
                {
                    metadata.Title = tags.Tag.Title;
                    metadata.Artist = tags.Tag.JoinedPerformers;
                    metadata.Album = tags.Tag.Album;
                    metadata.Genre = tags.Tag.JoinedGenres;
                    metadata.Duration = (long)tags.Properties.Duration.TotalSeconds;
                    if (tags.Tag.Pictures.Length > 0)
                        metadata.AlbumArt = tags.Tag.Pictures[0].Data.Data;
                }
            }
            if (set != null && !string.IsNullOrEmpty(set.Title))
                metadata.Title = set.Title;
            else if (string.IsNullOrEmpty(metadata.Title))
                metadata.Title = Path.GetFileNameWithoutExtension(path);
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
            catch (NotSupportedException)
            {
                metadata = null;
                return false;
            }
            catch (FileFormatException)
            {
                metadata = null;
                return false;
            }
            catch (IOException)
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
        /// The size, and the length and picture size where TagLib# reads the format; the shooting
        /// date stays unknown.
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
            using (TagLib.File tags = ReadTags(path))
            {
                if (tags != null)
                {
                    metadata.Duration = (long)tags.Properties.Duration.TotalSeconds;
                    metadata.Width = tags.Properties.VideoWidth;
                    metadata.Height = tags.Properties.VideoHeight;
                }
            }
            if (withThumbnail)
            {
                metadata.Thumbnail = CreateVideoThumbnail(path);
            }
            return true;
        }

        /// <summary>
        /// Null when the shell has no thumbnail for the file.
        /// </summary>
        private byte[] CreateVideoThumbnail(string path)
        {
            IShellItemImageFactory factory = null;
            IntPtr bitmap = IntPtr.Zero;
            try
            {
                SHCreateItemFromParsingName(path, IntPtr.Zero, typeof(IShellItemImageFactory).GUID, out factory);
                factory.GetImage(new NativeSize { Width = THUMBNAIL_SIZE, Height = THUMBNAIL_SIZE }, SIIGBF_THUMBNAILONLY, out bitmap);
                return EncodeJpeg(Imaging.CreateBitmapSourceFromHBitmap(bitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions()));
            }
            catch (COMException)
            {
                return null;
            }
            finally
            {
                if (bitmap != IntPtr.Zero)
                    DeleteObject(bitmap);
                if (factory != null)
                    Marshal.ReleaseComObject(factory);
            }
        }

        /// <summary>
        /// Null for a format TagLib# does not know or a file it cannot parse; it tells the latter
        /// by exceptions of many kinds, not only CorruptFileException.
        /// </summary>
        private static TagLib.File ReadTags(string path)
        {
            try
            {
                return TagLib.File.Create(path);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private byte[] CreateThumbnail(string path)
        {
            BitmapImage thumbnail = new BitmapImage();
            thumbnail.BeginInit();
            thumbnail.UriSource = new Uri(path, UriKind.Absolute);
            thumbnail.DecodePixelWidth = THUMBNAIL_SIZE;
            thumbnail.CacheOption = BitmapCacheOption.OnLoad;
            thumbnail.EndInit();
            return EncodeJpeg(thumbnail);
        }

        private static byte[] EncodeJpeg(BitmapSource image)
        {
            JpegBitmapEncoder encoder = new JpegBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(image));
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

        #region Shell thumbnails
        [ComImport, Guid("bcc18b79-ba16-442f-80c4-8a59c30c463b"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IShellItemImageFactory
        {
            void GetImage(NativeSize size, int flags, out IntPtr bitmap);
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct NativeSize
        {
            public int Width;
            public int Height;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode, PreserveSig = false)]
        private static extern void SHCreateItemFromParsingName(string path, IntPtr bindContext, [MarshalAs(UnmanagedType.LPStruct)] Guid interfaceId, out IShellItemImageFactory factory);

        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr handle);
        #endregion
    }
}
