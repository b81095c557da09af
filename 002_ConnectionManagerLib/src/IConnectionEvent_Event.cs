namespace ConnectionManagerLib
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Managed view of the IConnectionEvent source: a += on an object cast to this interface goes
    /// to IConnectionEvent_EventProvider, which advises a sink on the object's connection point.
    /// </summary>
    [ComEventInterface(typeof(IConnectionEvent), typeof(IConnectionEvent_EventProvider)), ComVisible(false), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface IConnectionEvent_Event
    {
        event IConnectionEvent_OnDeviceDisconnectEventHandler OnDeviceDisconnect;
    }
}
