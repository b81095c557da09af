namespace Kies.Interface.Multimedia
{
    /// <summary>
    /// Kind of content a page or a device call works on. The names also start the performance
    /// event names built by the device pages (for example "Photo_Transfer_Start_Device2PC").
    /// </summary>
    public enum EContentsType
    {
        None,
        Music,
        AUDIO,
        Sound,
        Ringtone,
        Playlist,
        Photo,
        PHOTO_ALBUM,
        Video,
        VideoBase,
        EBook,
        App,
        Contact_Face,
        CRML,
    }
}
