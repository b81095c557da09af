using System;

namespace Kies.Interface.Multimedia
{
    /// <summary>
    /// Media type of a file. The low bits name the kind (Music, Image, Video, Document,
    /// ExternalVideo, SEC_VIDEO) and every detailed type carries the bit of its kind, so callers
    /// test a kind with (type &amp; Kind) == Kind. Detailed types build on their group
    /// (MusicContainer_Lossy, PhotoContainer, VideoContainer), so a group is tested the same way.
    /// The masks (PlayListMask, Voice_DetailType_Mask, Group) are tested with
    /// (Mask &amp; type) == type. Names are also matched as text against device format names,
    /// such as "JPEG", "MP3" or "MP4".
    /// </summary>
    [Flags]
    public enum EMediaType
    {
        Unknown = 0,

        Music = 0x00000001,
        Image = 0x00000002,
        Video = 0x00000004,
        Document = 0x00000008,
        ExternalVideo = 0x00000010,
        SEC_VIDEO = 0x00000020,

        // A file known only by an extension that the device lists.
        MusicMain = Music | 0x00000040,
        PhotoMain = Image | 0x00000040,
        VideoMain = Video | 0x00000040,

        // Music that is not a track: playlists and voice recordings.
        PLAYLIST = Music | 0x00000100,
        PlayListMask = PLAYLIST | 0x00000200,
        Voice_DetailType_Mask = Music | 0x00000400 | 0x00000800,
        Group = PlayListMask | Voice_DetailType_Mask,

        MusicContainer_Lossy = Music | 0x00001000,
        MusicContainer_Lossy_AAC_3GP = MusicContainer_Lossy | 0x00010000,
        MusicContainer_Lossy_AAC_M4A = MusicContainer_Lossy | 0x00020000,
        MusicContainer_Lossy_AAC_MP4 = MusicContainer_Lossy | 0x00040000,
        MusicContainer_Lossy_MP4_Lossless = MusicContainer_Lossy | 0x00080000,
        // Every music format the host accepts carries MusicContainer_Lossy, the group its music
        // check tests; MPEG audio takes in MP3.
        AUDIO_MP3 = MusicContainer_Lossy | 0x00100000,
        AUDIO_MPEG = AUDIO_MP3 | 0x01000000,
        AUDIO_WMA = MusicContainer_Lossy | 0x00200000,
        MusicContainer_Lossless_FLAC_Lossless = MusicContainer_Lossy | 0x00400000,
        AUDIO_WAV = MusicContainer_Lossy | 0x00800000,

        PhotoContainer = Image | 0x00001000,
        Photo_BMP = PhotoContainer | 0x00010000,
        Photo_JPEG = PhotoContainer | 0x00020000,
        Photo_TIFF = PhotoContainer | 0x00040000,
        Photo_PNG = PhotoContainer | 0x00080000,
        Photo_GIF = PhotoContainer | 0x00100000,

        VideoContainer = Video | 0x00001000,
        VideoContainer_Mp4 = VideoContainer | 0x00010000,
        Video_H_264 = Video | 0x00020000,
        Video_MP4 = Video | 0x00040000,
        Video_MPEG_4 = Video | 0x00080000,

        EBOOK_EPUB = Document | 0x00010000,
        EBOOK_PDF = Document | 0x00020000,
        PDF = Document | 0x00040000,
    }
}
