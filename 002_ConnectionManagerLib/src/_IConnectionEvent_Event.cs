namespace ConnectionManagerLib
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Managed view of the _IConnectionEvent dispatch source, the coclass's default one; its
    /// subscriptions go through _IConnectionEvent_EventProvider.
    /// </summary>
    [ComEventInterface(typeof(_IConnectionEvent), typeof(_IConnectionEvent_EventProvider)), ComVisible(false), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface _IConnectionEvent_Event
    {
        event _IConnectionEvent_OnDeviceDisconnectEventHandler OnDeviceDisconnect;
    }
}
