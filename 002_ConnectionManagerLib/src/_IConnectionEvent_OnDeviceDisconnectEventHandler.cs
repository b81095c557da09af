/*
 * Delegate matching _IConnectionEvent.OnDeviceDisconnect, kept out of COM by ComVisible(false).
 */
namespace ConnectionManagerLib
{
    using System.Runtime.InteropServices;

    [ComVisible(false)]
    public delegate void _IConnectionEvent_OnDeviceDisconnectEventHandler([MarshalAs(UnmanagedType.BStr), In] string bstrHardwareID);
}
