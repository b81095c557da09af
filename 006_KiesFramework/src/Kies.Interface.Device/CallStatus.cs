/*
 * Lists the stages a device operation can report, from start through progress to completion,
 * cancellation or playlist results.
 */
namespace Kies.Interface.Device
{
    /// <summary>
    /// Stage of a device operation reported to an ExecCallback through CallbackInfo.Status.
    /// </summary>
    public enum CallStatus
    {
        /// <summary>
        /// BEGIN is 0, the default of an unset CallStatus; inserting members shifts every later
        /// value.
        /// </summary>
        BEGIN,
        Prepare,
        Start,
        ENQUEUE,
        Progress,
        WORKING,
        GoingOn,
        NOTIFY,
        Detail,
        UPDATED,
        EachDone,
        FileComplete,
        COMPLETED,
        RENAME_COMPLETED,
        LOAD_COMPLETED,
        AllDone,
        AllComplete,
        Finished,
        END,
        Success,
        DUPLICATE,
        NONDATA,
        Cancelled,
        Aborted,
        CREATE_PLAYLIST_OK,
        DELETE_PLAYLIST_OK,
        INSERT_PLAYLIST_ITEM_OK,
        PLAYLIST_FILE_INFO_OK,
    }
}
