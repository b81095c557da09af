/*
 * Where a drag started, and the categories and actions of the usage statistics (CRM) that
 * ICRMManager.AddAction records.
 */

namespace Kies.Interface.Util
{
    /// <summary>
    /// UNKNOWN is the default, given to drags that did not start in the program.
    /// </summary>
    public enum DragFromType
    {
        UNKNOWN = 0,
        PC,
        DEVICE,
        MEDIA,
        FromPCSending,
        FromCrossDevice,
        FromSidebar_Category
    }

    public enum CRM_Category
    {
        Installer,
        MUSIC,
        Ebook,
        CM_MediaServer
    }

    public enum CRM_Actions
    {
        MS_MusicDragNdrop
    }

    public enum DMusicAction
    {
        CreatePlaylist
    }

    /// <summary>
    /// Transfer sends e-books to the device, Transfer_PC saves them to the PC.
    /// </summary>
    public enum DEbookAction
    {
        Transfer,
        Transfer_PC
    }

    /// <summary>
    /// The facts about the PC that the installer reports.
    /// </summary>
    public enum InstallerAction
    {
        Install_OS,
        Install_CPU,
        Install_PhysicalMemory,
        Install_DOTNETFRAMEWORK,
        Install_IEVERSION,
        Install_OUTLOOK,
        Install_ISADMIN,
        Install_Region,
        Install_KIES_REGION,
        Install_KIES_LANGUAGE,
        Install_DURATION
    }
}
