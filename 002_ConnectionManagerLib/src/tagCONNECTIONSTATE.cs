/*
 * Lists connection state values, each a distinct single bit from 0x1 to 0x200, so a combined word
 * such as 0x12 reads unambiguously as CONNECTED plus SENDING.
 */
namespace ConnectionManagerLib
{
    public enum tagCONNECTIONSTATE
    {
        CONNECTION_STATE_CLOSEING = 0x40,
        CONNECTION_STATE_CONNECTED = 2,
        CONNECTION_STATE_CORRUPTED = 0x100,
        CONNECTION_STATE_DISCONNECTED = 1,
        CONNECTION_STATE_ERROR = 0x80,
        CONNECTION_STATE_OPENED = 8,
        CONNECTION_STATE_OPENING = 4,
        CONNECTION_STATE_RECEVING = 0x20,
        CONNECTION_STATE_SENDING = 0x10,
        CONNECTION_EVENT_CALL = 0x200
    }
}
