/*
 * Gives the program's localized strings as static properties, each reading one key through a
 * single shared ResourceManager. Every getter calls GetString with its own key and the shared
 * culture field. The text comes from the culture that field names, or from the reading thread's
 * current UI culture when the field is null. The properties keep no copies of the text. The
 * ResourceManager loads each culture's resource set on first use and keeps it, so a change of
 * Culture takes effect on the very next read. Set Culture before any text is shown if the whole
 * interface should use one fixed language.
 */
using System.Globalization;
using System.Resources;

namespace Kies.Locale.Resources
{
    /// <summary>
    /// The program's localized strings, read from Res.resx (and its satellite cultures), in the
    /// form of a generated resource wrapper.
    /// </summary>
    public static class Res
    {
        /// <summary>
        /// Created once, when Res is first touched. The base name must equal the name of the
        /// embedded .resources in this assembly, which is the namespace plus the file name. If no
        /// neutral resources of that name are found, the first GetString throws
        /// MissingManifestResourceException instead of returning null. Other cultures are looked
        /// for as satellite assemblies beside typeof(Res).Assembly, in subfolders named after each
        /// culture. Being readonly, the manager cannot be swapped later; other text sources need
        /// other resource files.
        /// </summary>
        private static readonly ResourceManager resourceManager = new ResourceManager("Kies.Locale.Resources.Res", typeof(Res).Assembly);

        /// <summary>
        /// Shared by every property and every caller in the process, with no locking and no change
        /// notification. It stays null, and so follows the thread's UI culture, until the setter is
        /// first called.
        /// </summary>
        private static CultureInfo resourceCulture;

        /// <summary>
        /// The culture the strings are looked up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture
        {
            // Returns exactly what was last set, so it reads null while the current UI culture is
            // in use; it does not report which culture that actually is.
            get
            {
                return resourceCulture;
            }
            // Any CultureInfo is accepted without checks. For example, setting new
            // CultureInfo("de-DE") makes MNU_OK try de-DE, then de, then the neutral strings. A
            // culture with no satellite at all, say ja-JP when no ja folder exists, raises no
            // error; every string then comes silently from the neutral resources. Setting null
            // goes back to following each thread's CurrentUICulture.
            set
            {
                // Only reads made after this assignment see the new culture, because nothing here
                // raises an event. Text already copied into controls keeps its old language until
                // it is read again. CultureInfo.CurrentUICulture and number and date formatting
                // are not touched.
                resourceCulture = value;
            }
        }

        /// <summary>
        /// Every property below has this shape: a read-only getter whose name is the same text as
        /// the key passed to GetString. Renaming the property, the string or the .resx entry
        /// without the other two compiles fine but breaks the lookup. Adding a string takes both a
        /// .resx entry and a property written like this one.
        /// </summary>
        public static string MNU_AddFile
        {
            get
            {
                // GetString returns null when the key is found in none of the chosen culture, its
                // parent cultures or the neutral resources. A missing or misspelled key therefore
                // reaches callers as null, not as an exception.
                return resourceManager.GetString("MNU_AddFile", resourceCulture);
            }
        }

        public static string MNU_AddFolder
        {
            get
            {
                return resourceManager.GetString("MNU_AddFolder", resourceCulture);
            }
        }

        public static string MNU_AddMusic
        {
            get
            {
                return resourceManager.GetString("MNU_AddMusic", resourceCulture);
            }
        }

        public static string MNU_AddPhoto
        {
            get
            {
                return resourceManager.GetString("MNU_AddPhoto", resourceCulture);
            }
        }

        public static string MNU_AddRingtone
        {
            get
            {
                return resourceManager.GetString("MNU_AddRingtone", resourceCulture);
            }
        }

        public static string MNU_AddToPlaylist
        {
            get
            {
                return resourceManager.GetString("MNU_AddToPlaylist", resourceCulture);
            }
        }

        public static string MNU_AddVideo
        {
            get
            {
                return resourceManager.GetString("MNU_AddVideo", resourceCulture);
            }
        }

        public static string MNU_AirMessage
        {
            get
            {
                return resourceManager.GetString("MNU_AirMessage", resourceCulture);
            }
        }

        /// <summary>
        /// Keys are matched whole. MNU_Album and MNU_AlbumName are unrelated entries, and a key
        /// that is a prefix of another never finds the longer one.
        /// </summary>
        public static string MNU_Album
        {
            get
            {
                return resourceManager.GetString("MNU_Album", resourceCulture);
            }
        }

        public static string MNU_AlbumName
        {
            get
            {
                return resourceManager.GetString("MNU_AlbumName", resourceCulture);
            }
        }

        public static string MNU_AllShare
        {
            get
            {
                return resourceManager.GetString("MNU_AllShare", resourceCulture);
            }
        }

        public static string MNU_AllShareWeb
        {
            get
            {
                return resourceManager.GetString("MNU_AllShareWeb", resourceCulture);
            }
        }

        public static string MNU_Artist
        {
            get
            {
                return resourceManager.GetString("MNU_Artist", resourceCulture);
            }
        }

        public static string MNU_Audio
        {
            get
            {
                return resourceManager.GetString("MNU_Audio", resourceCulture);
            }
        }

        public static string MNU_Browse
        {
            get
            {
                return resourceManager.GetString("MNU_Browse", resourceCulture);
            }
        }

        /// <summary>
        /// Fallback works key by key. If a satellite culture has most keys but lacks this one, only
        /// this string comes from the neutral resources, so a single dialog can mix two languages.
        /// </summary>
        public static string MNU_Cancel
        {
            get
            {
                return resourceManager.GetString("MNU_Cancel", resourceCulture);
            }
        }

        public static string MNU_CannotTransport
        {
            get
            {
                return resourceManager.GetString("MNU_CannotTransport", resourceCulture);
            }
        }

        public static string MNU_CheckboxText
        {
            get
            {
                return resourceManager.GetString("MNU_CheckboxText", resourceCulture);
            }
        }

        public static string MNU_Close
        {
            get
            {
                return resourceManager.GetString("MNU_Close", resourceCulture);
            }
        }

        public static string MNU_Connect
        {
            get
            {
                return resourceManager.GetString("MNU_Connect", resourceCulture);
            }
        }

        public static string MNU_ConnectedDevice
        {
            get
            {
                return resourceManager.GetString("MNU_ConnectedDevice", resourceCulture);
            }
        }

        public static string MNU_Copy
        {
            get
            {
                return resourceManager.GetString("MNU_Copy", resourceCulture);
            }
        }

        public static string MNU_DefaultTheme
        {
            get
            {
                return resourceManager.GetString("MNU_DefaultTheme", resourceCulture);
            }
        }

        public static string MNU_Delete
        {
            get
            {
                return resourceManager.GetString("MNU_Delete", resourceCulture);
            }
        }

        public static string MNU_DeselectAll
        {
            get
            {
                return resourceManager.GetString("MNU_DeselectAll", resourceCulture);
            }
        }

        public static string MNU_Details
        {
            get
            {
                return resourceManager.GetString("MNU_Details", resourceCulture);
            }
        }

        public static string MNU_DeviceCreateMusicPlayList
        {
            get
            {
                return resourceManager.GetString("MNU_DeviceCreateMusicPlayList", resourceCulture);
            }
        }

        public static string MNU_DisconnectDevice
        {
            get
            {
                return resourceManager.GetString("MNU_DisconnectDevice", resourceCulture);
            }
        }

        /// <summary>
        /// The lookup is case-sensitive because ResourceManager.IgnoreCase is left false. This key
        /// must therefore appear in capitals in the .resx exactly as written here, unlike the mixed
        /// case of most neighbouring keys.
        /// </summary>
        public static string MNU_EBOOK
        {
            get
            {
                return resourceManager.GetString("MNU_EBOOK", resourceCulture);
            }
        }

        public static string MNU_Edit
        {
            get
            {
                return resourceManager.GetString("MNU_Edit", resourceCulture);
            }
        }

        public static string MNU_EjectCD
        {
            get
            {
                return resourceManager.GetString("MNU_EjectCD", resourceCulture);
            }
        }

        public static string MNU_Email
        {
            get
            {
                return resourceManager.GetString("MNU_Email", resourceCulture);
            }
        }

        public static string MNU_File
        {
            get
            {
                return resourceManager.GetString("MNU_File", resourceCulture);
            }
        }

        public static string MNU_Find
        {
            get
            {
                return resourceManager.GetString("MNU_Find", resourceCulture);
            }
        }

        public static string MNU_ForceCrash
        {
            get
            {
                return resourceManager.GetString("MNU_ForceCrash", resourceCulture);
            }
        }

        public static string MNU_Help
        {
            get
            {
                return resourceManager.GetString("MNU_Help", resourceCulture);
            }
        }

        public static string MNU_HideSubtitles
        {
            get
            {
                return resourceManager.GetString("MNU_HideSubtitles", resourceCulture);
            }
        }

        public static string MNU_InformationUpdate
        {
            get
            {
                return resourceManager.GetString("MNU_InformationUpdate", resourceCulture);
            }
        }

        public static string MNU_Install
        {
            get
            {
                return resourceManager.GetString("MNU_Install", resourceCulture);
            }
        }

        public static string MNU_Library
        {
            get
            {
                return resourceManager.GetString("MNU_Library", resourceCulture);
            }
        }

        public static string MNU_ListView
        {
            get
            {
                return resourceManager.GetString("MNU_ListView", resourceCulture);
            }
        }

        /// <summary>
        /// While Culture is null, the UI culture of the thread doing the read decides the language.
        /// A read on a worker thread whose CurrentUICulture differs from the UI thread's can return
        /// text in another language.
        /// </summary>
        public static string MNU_Music
        {
            get
            {
                return resourceManager.GetString("MNU_Music", resourceCulture);
            }
        }

        public static string MNU_MusicStore
        {
            get
            {
                return resourceManager.GetString("MNU_MusicStore", resourceCulture);
            }
        }

        public static string MNU_Name
        {
            get
            {
                return resourceManager.GetString("MNU_Name", resourceCulture);
            }
        }

        public static string MNU_NewMusicPlaylist
        {
            get
            {
                return resourceManager.GetString("MNU_NewMusicPlaylist", resourceCulture);
            }
        }

        public static string MNU_NewPhotoAlbum
        {
            get
            {
                return resourceManager.GetString("MNU_NewPhotoAlbum", resourceCulture);
            }
        }

        public static string MNU_NewSmartMusicPlaylist
        {
            get
            {
                return resourceManager.GetString("MNU_NewSmartMusicPlaylist", resourceCulture);
            }
        }

        public static string MNU_NewVideoPlaylist
        {
            get
            {
                return resourceManager.GetString("MNU_NewVideoPlaylist", resourceCulture);
            }
        }

        public static string MNU_No
        {
            get
            {
                return resourceManager.GetString("MNU_No", resourceCulture);
            }
        }

        public static string MNU_Notice
        {
            get
            {
                return resourceManager.GetString("MNU_Notice", resourceCulture);
            }
        }

        public static string MNU_Notify
        {
            get
            {
                return resourceManager.GetString("MNU_Notify", resourceCulture);
            }
        }

        /// <summary>
        /// Example with Culture null on a thread whose UI culture is fr-CA: the read tries fr-CA,
        /// then fr, then the neutral Res resources. It returns the first of these that holds
        /// MNU_OK.
        /// </summary>
        public static string MNU_OK
        {
            get
            {
                return resourceManager.GetString("MNU_OK", resourceCulture);
            }
        }

        public static string MNU_Paste
        {
            get
            {
                return resourceManager.GetString("MNU_Paste", resourceCulture);
            }
        }

        public static string MNU_Phonebook
        {
            get
            {
                return resourceManager.GetString("MNU_Phonebook", resourceCulture);
            }
        }

        public static string MNU_Photo
        {
            get
            {
                return resourceManager.GetString("MNU_Photo", resourceCulture);
            }
        }

        public static string MNU_Photoview
        {
            get
            {
                return resourceManager.GetString("MNU_Photoview", resourceCulture);
            }
        }

        public static string MNU_PlayBack
        {
            get
            {
                return resourceManager.GetString("MNU_PlayBack", resourceCulture);
            }
        }

        public static string MNU_PlayTime
        {
            get
            {
                return resourceManager.GetString("MNU_PlayTime", resourceCulture);
            }
        }

        public static string MNU_PlaylistName
        {
            get
            {
                return resourceManager.GetString("MNU_PlaylistName", resourceCulture);
            }
        }

        public static string MNU_PodcastMainTitle
        {
            get
            {
                return resourceManager.GetString("MNU_PodcastMainTitle", resourceCulture);
            }
        }

        public static string MNU_Refresh
        {
            get
            {
                return resourceManager.GetString("MNU_Refresh", resourceCulture);
            }
        }

        public static string MNU_ReloadDetails
        {
            get
            {
                return resourceManager.GetString("MNU_ReloadDetails", resourceCulture);
            }
        }

        public static string MNU_Rename
        {
            get
            {
                return resourceManager.GetString("MNU_Rename", resourceCulture);
            }
        }

        public static string MNU_ResearchDevice
        {
            get
            {
                return resourceManager.GetString("MNU_ResearchDevice", resourceCulture);
            }
        }

        public static string MNU_Ringtones
        {
            get
            {
                return resourceManager.GetString("MNU_Ringtones", resourceCulture);
            }
        }

        public static string MNU_SaveToPC
        {
            get
            {
                return resourceManager.GetString("MNU_SaveToPC", resourceCulture);
            }
        }

        public static string MNU_SelectAll
        {
            get
            {
                return resourceManager.GetString("MNU_SelectAll", resourceCulture);
            }
        }

        public static string MNU_Send
        {
            get
            {
                return resourceManager.GetString("MNU_Send", resourceCulture);
            }
        }

        public static string MNU_SetWindow
        {
            get
            {
                return resourceManager.GetString("MNU_SetWindow", resourceCulture);
            }
        }

        public static string MNU_ShowAllTasks
        {
            get
            {
                return resourceManager.GetString("MNU_ShowAllTasks", resourceCulture);
            }
        }

        /// <summary>
        /// MNU_ShowSubtitles and MNU_HideSubtitles are two independent entries. Nothing here
        /// derives one from the other, so each needs its own translation in every culture.
        /// </summary>
        public static string MNU_ShowSubtitles
        {
            get
            {
                return resourceManager.GetString("MNU_ShowSubtitles", resourceCulture);
            }
        }

        public static string MNU_SimpleTheme
        {
            get
            {
                return resourceManager.GetString("MNU_SimpleTheme", resourceCulture);
            }
        }

        public static string MNU_SortDecrease
        {
            get
            {
                return resourceManager.GetString("MNU_SortDecrease", resourceCulture);
            }
        }

        public static string MNU_SortIncrease
        {
            get
            {
                return resourceManager.GetString("MNU_SortIncrease", resourceCulture);
            }
        }

        public static string MNU_StopDetails
        {
            get
            {
                return resourceManager.GetString("MNU_StopDetails", resourceCulture);
            }
        }

        public static string MNU_Store
        {
            get
            {
                return resourceManager.GetString("MNU_Store", resourceCulture);
            }
        }

        public static string MNU_SuccessTransport
        {
            get
            {
                return resourceManager.GetString("MNU_SuccessTransport", resourceCulture);
            }
        }

        public static string MNU_TasksAreInProgress
        {
            get
            {
                return resourceManager.GetString("MNU_TasksAreInProgress", resourceCulture);
            }
        }

        public static string MNU_ThumbnailSort
        {
            get
            {
                return resourceManager.GetString("MNU_ThumbnailSort", resourceCulture);
            }
        }

        public static string MNU_ThumbnailView
        {
            get
            {
                return resourceManager.GetString("MNU_ThumbnailView", resourceCulture);
            }
        }

        public static string MNU_Title
        {
            get
            {
                return resourceManager.GetString("MNU_Title", resourceCulture);
            }
        }

        public static string MNU_Update
        {
            get
            {
                return resourceManager.GetString("MNU_Update", resourceCulture);
            }
        }

        public static string MNU_Video
        {
            get
            {
                return resourceManager.GetString("MNU_Video", resourceCulture);
            }
        }

        public static string MNU_VideoGuide
        {
            get
            {
                return resourceManager.GetString("MNU_VideoGuide", resourceCulture);
            }
        }

        public static string MNU_VideoScreenDoubleSize
        {
            get
            {
                return resourceManager.GetString("MNU_VideoScreenDoubleSize", resourceCulture);
            }
        }

        public static string MNU_VideoScreenFullSize
        {
            get
            {
                return resourceManager.GetString("MNU_VideoScreenFullSize", resourceCulture);
            }
        }

        public static string MNU_VideoScreenHalfSize
        {
            get
            {
                return resourceManager.GetString("MNU_VideoScreenHalfSize", resourceCulture);
            }
        }

        public static string MNU_VideoScreenRealSize
        {
            get
            {
                return resourceManager.GetString("MNU_VideoScreenRealSize", resourceCulture);
            }
        }

        public static string MNU_View
        {
            get
            {
                return resourceManager.GetString("MNU_View", resourceCulture);
            }
        }

        public static string MNU_Yes
        {
            get
            {
                return resourceManager.GetString("MNU_Yes", resourceCulture);
            }
        }

        /// <summary>
        /// The MSG_ keys are read the same way as the MNU_ keys above. The prefix is only part of
        /// the key text and changes nothing in how GetString looks it up.
        /// </summary>
        public static string MSG_AirMessageNotInstalled
        {
            get
            {
                return resourceManager.GetString("MSG_AirMessageNotInstalled", resourceCulture);
            }
        }

        public static string MSG_AllPhotoSavedAtPC
        {
            get
            {
                return resourceManager.GetString("MSG_AllPhotoSavedAtPC", resourceCulture);
            }
        }

        public static string MSG_AlreadyInUse
        {
            get
            {
                return resourceManager.GetString("MSG_AlreadyInUse", resourceCulture);
            }
        }

        public static string MSG_AskClosing
        {
            get
            {
                return resourceManager.GetString("MSG_AskClosing", resourceCulture);
            }
        }

        public static string MSG_CancelPodcast
        {
            get
            {
                return resourceManager.GetString("MSG_CancelPodcast", resourceCulture);
            }
        }

        public static string MSG_CannotPluginLoad
        {
            get
            {
                return resourceManager.GetString("MSG_CannotPluginLoad", resourceCulture);
            }
        }

        public static string MSG_CannotRunKies
        {
            get
            {
                return resourceManager.GetString("MSG_CannotRunKies", resourceCulture);
            }
        }

        public static string MSG_CheckPlaybackPlayto
        {
            get
            {
                return resourceManager.GetString("MSG_CheckPlaybackPlayto", resourceCulture);
            }
        }

        public static string MSG_CloseForRunKies
        {
            get
            {
                return resourceManager.GetString("MSG_CloseForRunKies", resourceCulture);
            }
        }

        /// <summary>
        /// The _1 is part of the key. Numbered keys such as this one, MSG_FWU_AgentUpdateGuide1 and
        /// MSG_FWU_AgentUpdateGuide3 are separate entries, each looked up on its own.
        /// </summary>
        public static string MSG_CollageCancelGuide_1
        {
            get
            {
                return resourceManager.GetString("MSG_CollageCancelGuide_1", resourceCulture);
            }
        }

        public static string MSG_CurrentlyPlaytoOther
        {
            get
            {
                return resourceManager.GetString("MSG_CurrentlyPlaytoOther", resourceCulture);
            }
        }

        public static string MSG_DefaultBrowserNotExist
        {
            get
            {
                return resourceManager.GetString("MSG_DefaultBrowserNotExist", resourceCulture);
            }
        }

        public static string MSG_DeleteFail
        {
            get
            {
                return resourceManager.GetString("MSG_DeleteFail", resourceCulture);
            }
        }

        public static string MSG_DeleteSelectedFile
        {
            get
            {
                return resourceManager.GetString("MSG_DeleteSelectedFile", resourceCulture);
            }
        }

        public static string MSG_DeleteSelectedFileOnDevice
        {
            get
            {
                return resourceManager.GetString("MSG_DeleteSelectedFileOnDevice", resourceCulture);
            }
        }

        public static string MSG_DevFileDeleteCancel
        {
            get
            {
                return resourceManager.GetString("MSG_DevFileDeleteCancel", resourceCulture);
            }
        }

        public static string MSG_DevFileDeleteComplete
        {
            get
            {
                return resourceManager.GetString("MSG_DevFileDeleteComplete", resourceCulture);
            }
        }

        public static string MSG_DevFileDeleting
        {
            get
            {
                return resourceManager.GetString("MSG_DevFileDeleting", resourceCulture);
            }
        }

        public static string MSG_DeviceConnecting
        {
            get
            {
                return resourceManager.GetString("MSG_DeviceConnecting", resourceCulture);
            }
        }

        public static string MSG_DeviceDRMFileTransfer
        {
            get
            {
                return resourceManager.GetString("MSG_DeviceDRMFileTransfer", resourceCulture);
            }
        }

        public static string MSG_DeviceListDelete
        {
            get
            {
                return resourceManager.GetString("MSG_DeviceListDelete", resourceCulture);
            }
        }

        /// <summary>
        /// This is its own key beside MSG_DeviceListDelete, so each can be translated or reworded
        /// without touching the other.
        /// </summary>
        public static string MSG_DeviceListDelete2
        {
            get
            {
                return resourceManager.GetString("MSG_DeviceListDelete2", resourceCulture);
            }
        }

        public static string MSG_DevPLItemAddCancel
        {
            get
            {
                return resourceManager.GetString("MSG_DevPLItemAddCancel", resourceCulture);
            }
        }

        public static string MSG_DevPLItemAddComplete
        {
            get
            {
                return resourceManager.GetString("MSG_DevPLItemAddComplete", resourceCulture);
            }
        }

        public static string MSG_DevPLItemAdding
        {
            get
            {
                return resourceManager.GetString("MSG_DevPLItemAdding", resourceCulture);
            }
        }

        public static string MSG_DevPLItemDeleteComplete
        {
            get
            {
                return resourceManager.GetString("MSG_DevPLItemDeleteComplete", resourceCulture);
            }
        }

        public static string MSG_DevPLItemDeleting
        {
            get
            {
                return resourceManager.GetString("MSG_DevPLItemDeleting", resourceCulture);
            }
        }

        public static string MSG_DownLoadLanguageGuide
        {
            get
            {
                return resourceManager.GetString("MSG_DownLoadLanguageGuide", resourceCulture);
            }
        }

        public static string MSG_DownLoadLanguageWebNotify
        {
            get
            {
                return resourceManager.GetString("MSG_DownLoadLanguageWebNotify", resourceCulture);
            }
        }

        public static string MSG_DRMErrorDialogHeader
        {
            get
            {
                return resourceManager.GetString("MSG_DRMErrorDialogHeader", resourceCulture);
            }
        }

        public static string MSG_Ebook_Add
        {
            get
            {
                return resourceManager.GetString("MSG_Ebook_Add", resourceCulture);
            }
        }

        public static string MSG_Ebook_ConvertDevicePopu
        {
            get
            {
                return resourceManager.GetString("MSG_Ebook_ConvertDevicePopu", resourceCulture);
            }
        }

        public static string MSG_Ebook_ConvertPCPopupButton
        {
            get
            {
                return resourceManager.GetString("MSG_Ebook_ConvertPCPopupButton", resourceCulture);
            }
        }

        public static string MSG_Ebook_NoRead
        {
            get
            {
                return resourceManager.GetString("MSG_Ebook_NoRead", resourceCulture);
            }
        }

        public static string MSG_ErrorDeviceManager
        {
            get
            {
                return resourceManager.GetString("MSG_ErrorDeviceManager", resourceCulture);
            }
        }

        /// <summary>
        /// GetString throws InvalidOperationException if the entry under a key holds a resource
        /// that is not a string. Every key read through these properties must be a plain string
        /// entry in the .resx and in each satellite.
        /// </summary>
        public static string MSG_ExceptionOccurred
        {
            get
            {
                return resourceManager.GetString("MSG_ExceptionOccurred", resourceCulture);
            }
        }

        public static string MSG_FWU_AgentUpdateGuide1
        {
            get
            {
                return resourceManager.GetString("MSG_FWU_AgentUpdateGuide1", resourceCulture);
            }
        }

        public static string MSG_FWU_AgentUpdateGuide3
        {
            get
            {
                return resourceManager.GetString("MSG_FWU_AgentUpdateGuide3", resourceCulture);
            }
        }

        public static string MSG_FWU_ExistAgentFile
        {
            get
            {
                return resourceManager.GetString("MSG_FWU_ExistAgentFile", resourceCulture);
            }
        }

        public static string MSG_FWU_SelectBinaryFile
        {
            get
            {
                return resourceManager.GetString("MSG_FWU_SelectBinaryFile", resourceCulture);
            }
        }

        public static string MSG_INSTALL_COMPLETE
        {
            get
            {
                return resourceManager.GetString("MSG_INSTALL_COMPLETE", resourceCulture);
            }
        }

        public static string MSG_INSTALL_COMPLETE_KIESAIRMESSAGE
        {
            get
            {
                return resourceManager.GetString("MSG_INSTALL_COMPLETE_KIESAIRMESSAGE", resourceCulture);
            }
        }

        public static string MSG_KiesUpdating
        {
            get
            {
                return resourceManager.GetString("MSG_KiesUpdating", resourceCulture);
            }
        }

        /// <summary>
        /// The argument has to keep the key's spelling, MSG_MaxiumSize, as it stands in the
        /// resources. Changing only the string here would make every culture return null for this
        /// property.
        /// </summary>
        public static string MSG_MaxiumSize
        {
            get
            {
                return resourceManager.GetString("MSG_MaxiumSize", resourceCulture);
            }
        }

        public static string MSG_NoSDKVersionInfo
        {
            get
            {
                return resourceManager.GetString("MSG_NoSDKVersionInfo", resourceCulture);
            }
        }

        public static string MSG_PlayListDelete
        {
            get
            {
                return resourceManager.GetString("MSG_PlayListDelete", resourceCulture);
            }
        }

        public static string MSG_ProcessDownload
        {
            get
            {
                return resourceManager.GetString("MSG_ProcessDownload", resourceCulture);
            }
        }

        public static string MSG_ReturnSize
        {
            get
            {
                return resourceManager.GetString("MSG_ReturnSize", resourceCulture);
            }
        }

        public static string MSG_SaveShortage
        {
            get
            {
                return resourceManager.GetString("MSG_SaveShortage", resourceCulture);
            }
        }

        /// <summary>
        /// MSG_SaveShortage, MSG_SaveShortage2 and MSG_SaveShortage3 are three distinct keys. A
        /// culture may hold any subset of them, and each missing one falls back to the neutral text
        /// on its own.
        /// </summary>
        public static string MSG_SaveShortage2
        {
            get
            {
                return resourceManager.GetString("MSG_SaveShortage2", resourceCulture);
            }
        }

        public static string MSG_SaveShortage3
        {
            get
            {
                return resourceManager.GetString("MSG_SaveShortage3", resourceCulture);
            }
        }

        public static string MSG_SearchDeviceGuide
        {
            get
            {
                return resourceManager.GetString("MSG_SearchDeviceGuide", resourceCulture);
            }
        }

        public static string MSG_SearchingDevice
        {
            get
            {
                return resourceManager.GetString("MSG_SearchingDevice", resourceCulture);
            }
        }

        public static string MSG_SelectedItemsNotFound
        {
            get
            {
                return resourceManager.GetString("MSG_SelectedItemsNotFound", resourceCulture);
            }
        }

        public static string MSG_TransferDRMFile
        {
            get
            {
                return resourceManager.GetString("MSG_TransferDRMFile", resourceCulture);
            }
        }

        public static string MSG_UpperSDKVersionInfo
        {
            get
            {
                return resourceManager.GetString("MSG_UpperSDKVersionInfo", resourceCulture);
            }
        }

        public static string MSG_WarnCloseWhileWorking
        {
            get
            {
                return resourceManager.GetString("MSG_WarnCloseWhileWorking", resourceCulture);
            }
        }

        /// <summary>
        /// After the first read in a culture, the ResourceManager answers from its cached resource
        /// set. Reading these properties again and again, for instance on every refresh, does not
        /// reload the satellite assembly.
        /// </summary>
        public static string MSG_WebSyncLoginConnectFailRetry
        {
            get
            {
                return resourceManager.GetString("MSG_WebSyncLoginConnectFailRetry", resourceCulture);
            }
        }

        public static string MSG_WifiApprovalGuide
        {
            get
            {
                return resourceManager.GetString("MSG_WifiApprovalGuide", resourceCulture);
            }
        }

        /// <summary>
        /// The text is returned as stored. Nothing in this class formats, trims or checks it, so
        /// any placeholders in it are left for the caller to fill.
        /// </summary>
        public static string MSG_WifiUSBConversion
        {
            get
            {
                return resourceManager.GetString("MSG_WifiUSBConversion", resourceCulture);
            }
        }
    }
}
