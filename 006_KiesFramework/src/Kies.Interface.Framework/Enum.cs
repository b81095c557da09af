/*
 * Enums shared by the host and its plugins: plugin categories, the device services a plugin
 * needs, playlist kinds, and the actions and error codes of the automated test (BAT) channel.
 * KiesPluginInfo reads PluginCategoryEnum, DeviceServiceEnum and PluginTypeEnum from the plugin
 * configuration XML by name.
 */

namespace Kies.Interface.Framework
{
    /// <summary>
    /// The numeric value indexes PluginCategory's name table (connected device, library, store,
    /// device, device, AllShare, test, etc.), so values 0 to 7 follow that table. DeviceHostOnline
    /// configurations are never registered and get no category name.
    /// </summary>
    public enum PluginCategoryEnum
    {
        DeviceHost = 0,
        LOCAL_CONTENT = 1,
        STORE = 2,
        Device = 3,
        DiscHost = 4,
        EXTENSION = 5,
        BATMode = 6,
        NoCategory = 7,
        DeviceHostOnline = 8
    }

    /// <summary>
    /// The kind of a plugin assembly as written in its configuration. No configuration names a
    /// kind, so every one reads as None; XmlSerializer refuses an enum without values.
    /// </summary>
    public enum PluginTypeEnum
    {
        None = 0
    }

    /// <summary>
    /// A service or application that a device may support; IDeviceHelper.CheckSupportApp answers
    /// for one value, and a device plugin loads only when its service is supported.
    /// </summary>
    public enum DeviceServiceEnum
    {
        PodMusicPlayer,
        PodVideoPlayer,
        PodPhoto,
        POD_EBOOK,
        PODPlayList,
        Playlist,
        SUPPORT_APP_CP,
        CONTENTS_PODCAST,
        CONTENTS_PHONEBOOK,
        CONTENTS_MEDIA_SERVER,
        QUAVILORAPPS
    }

    /// <summary>
    /// Playlist lists are sorted by this value, highest first.
    /// </summary>
    public enum EPlaylistType
    {
        MTP_ITEM,
        USER_PL,
        ON_THE_GO,
        Theme
    }

    public enum BATAction
    {
        AddPlaylist,
        AddAllToPlaylist,
        DeletePlaylist,
        DeleteAllPlaylist
    }

    /// <summary>
    /// The result code of an ActionResponse; None is success.
    /// </summary>
    public enum BATErrorCode
    {
        None = 0,
        BATERROR_CANCELED,
        BATERROR_ALREADY_OPERATING,
        BATPluginIsNotAvailable,
        Error,
        Unknown_Error,
        NotAvailableLocation,
        NotExist,
        NotExistPlaylist,
        RestrictedFile
    }
}
