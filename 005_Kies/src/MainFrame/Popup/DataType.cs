/*
 * Declares plain state enums for a search button, the stages of a connection and of a search, and
 * two smartphone platform types.
 */


namespace Kies.MainFrame.Popup
{
    public enum ButtonState
    {
        SEARCH,
        RETRY_SEARCH,
        STOP
    }

    public enum CONNECTSTATE
    {
        DISCONNECTED,
        PAIRING,
        CONNECTING,
        CONNECTED
    }

    public enum SearchState
    {
        IDLE,
        SEARCHING,
        CONNECTING,
        IMPOSSIBLE
    }

    public enum SmartphoneType
    {            
        SYMBIAN,
        WINDOWSMOBILE 
    }
}
