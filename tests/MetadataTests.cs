/*
 * Tests of what the device content pages read from media and playlist files: a music file's tags
 * through the metadata manager, and the playlist and e-book jobs of DeviceHelper on a stand-in
 * phone, called as the pages call them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using DevicePhone;
using Kies.Common.DeviceService;
using Kies.Common.Metadata;
using Kies.Interface.Device;
using Kies.Interface.DeviceDataService;
using Kies.Interface.Multimedia;
using Kies.Interface.Multimedia.Metadata;
using Xunit;

namespace Kies.Tests
{
    /// <summary>
    /// Each test gets its own temporary root, which holds the phone's files and any PC copies, and
    /// Dispose deletes all of it.
    /// </summary>
    public class MetadataTests : IDisposable
    {
        // An MPEG-1 layer III frame header: 128 kbit/s at 44.1 kHz, 417 bytes a frame.
        private static readonly byte[] _frameHeader = { 0xFF, 0xFB, 0x90, 0x00 };
        /// <summary>
        /// 144 × 128000 / 44100 is about 417.96, which gives 417 bytes for an unpadded frame.
        /// </summary>
        private const int FrameLength = 417;

        private readonly string _root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly StandInPhone _phone;
        private readonly DeviceHelper _helper;

        public MetadataTests()
        {
            _phone = new StandInPhone(Directory.CreateDirectory(Path.Combine(_root, "phone")).FullName);
            // Runs the device jobs against the phone, using FileFormat to decide media types.
            _helper = new DeviceHelper(_phone, new FileFormat(), null);
        }

        public void Dispose()
        {
            _phone.Dispose();
            Directory.Delete(_root, true);
        }

        /// <summary>
        /// Each frame is the header followed by zeros, so the frame count alone sets the track's
        /// length.
        /// </summary>
        private string WriteMp3(string folder, string name, int frames)
        {
            byte[] frame = new byte[FrameLength];
            _frameHeader.CopyTo(frame, 0);
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, name);
            using (FileStream stream = File.Create(file))
            {
                for (int i = 0; i < frames; i++)
                {
                    stream.Write(frame, 0, frame.Length);
                }
            }
            return file;
        }

        // The playlist's path as the page keeps it from the listing (PluginPlaylist.FullPath).
        private string ListedPlaylistPath()
        {
            // Collects callbacks until END. Exactly one Progress entry is expected, because the
            // phone holds one playlist.
            List<CallbackInfo> listed = DeviceHelperTests.Run(cb => _helper.ListPlaylist(EContentsType.Playlist, cb), CallStatus.END);
            return Assert.Single(listed, info => info.Status == CallStatus.Progress).FileInfo.Path;
        }

        [Fact]
        public void MusicTitleArtistAlbumAndLengthComeFromTheTags()
        {
            // About 5.2 seconds of frames.
            string file = WriteMp3(_root, "track01.mp3", 200);
            // TagLib writes the tags into the file before the facade reads them back.
            using (TagLib.File tagged = TagLib.File.Create(file))
            {
                tagged.Tag.Title = "Song";
                tagged.Tag.Performers = new[] { "Singer" };
                tagged.Tag.Album = "Record";
                tagged.Tag.Genres = new[] { "Pop" };
                tagged.Save();
            }

            AudioMetadata metadata;
            Assert.True(new MetadataManagerFacade().GetAudioMetadata(file, out metadata));

            Assert.Equal("Song", metadata.Title);
            Assert.Equal("Singer", metadata.Artist);
            Assert.Equal("Record", metadata.Album);
            Assert.Equal("Pop", metadata.Genre);
            // Duration is in whole seconds: 200 frames × 1152 samples / 44100 Hz is about 5.22,
            // which gives 5.
            Assert.Equal(5, metadata.Duration);
        }

        [Fact]
        public void SaveToPCTakesThePlaylistByItsPath()
        {
            WriteMp3(Path.Combine(_phone.Root, "Music"), "a.mp3", 1);
            Directory.CreateDirectory(Path.Combine(_phone.Root, StandInPhone.PlaylistFolderName));
            // The playlist names its track by a path relative to the phone root, written with the
            // platform's separator.
            File.WriteAllText(Path.Combine(_phone.Root, StandInPhone.PlaylistFolderName, "p.m3u"), "Music" + Path.DirectorySeparatorChar + "a.mp3\n");
            string pc = Path.Combine(_root, "pc");

            string playlist = ListedPlaylistPath();
            // With the PLAYLIST flag, the playlist path brings over the tracks it lists, so a.mp3
            // lands in the PC folder.
            DeviceHelperTests.Run(cb => _helper.TransferToPC(_helper.Device.DeviceConnectionList[0], new[] { playlist }, 0, pc, cb, TransferPCFlag.PLAYLIST), CallStatus.LOAD_COMPLETED);

            Assert.True(File.Exists(Path.Combine(pc, "a.mp3")));
        }

        [Fact]
        public void RenamedPlaylistIsReportedAndCachedUnderItsNewFile()
        {
            _phone.CreatePlaylist("p");
            string playlist = ListedPlaylistPath();

            // The last RENAME_COMPLETED callback carries the renamed file's info.
            CallbackInfo renamed = DeviceHelperTests.Run(cb => _helper.RenameDeviceFile(_helper.Device.DeviceConnectionList[0], playlist, "q.m3u", cb), CallStatus.RENAME_COMPLETED).Last();

            Assert.Equal(_phone.GetPlaylistPath("q"), renamed.FileInfo.Path);
            Assert.False(File.Exists(playlist));
            // The cache now holds the entry for the new file.
            Assert.True(_helper.CheckExistCache(renamed.FileInfo));
        }

        [Fact]
        public void FirstEBookLoadListsThePhonesBooksWithoutAScan()
        {
            File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(_phone.Root, "Ebook", "import")).FullName, "x.epub"), "x");
            byte[] data = null;

            // Load hands back the listing as UTF-8 XML bytes through the callback.
            _helper.GetDataService<IEBook>().Load((response, retData) => { data = retData; });

            XElement item = Assert.Single(XElement.Parse(Encoding.UTF8.GetString(data)).Elements("MediaItem"));
            // Path uses the "internal:" form with forward slashes, and the file name is kept
            // separately in Filename.
            Assert.Equal("internal:/Ebook/import", item.Element("Path").Value);
            Assert.Equal("x.epub", item.Element("Filename").Value);
        }
    }
}
