/*
 * Delegate matching OnDeviceDisconnect's signature, hidden from COM by ComVisible(false).
 */
namespace ConnectionManagerLib
{
    using System.Runtime.InteropServices;

    [ComVisible(false)]
    public delegate void IConnectionEvent_OnDeviceDisconnectEventHandler([MarshalAs(UnmanagedType.BStr), In] string bstrHardwareID);
}
