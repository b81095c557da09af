/*
 * Declares a dispatch-only interface: InterfaceType(2) routes calls through IDispatch::Invoke, so
 * DispId 1, not method order, binds OnDeviceDisconnect.
 */
namespace ConnectionManagerLib
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    [ComImport, TypeLibType(TypeLibTypeFlags.FDispatchable), Guid("E67C7EF1-9B9D-44B2-9EE6-F3E9C9195E72"), InterfaceType(2)]
    public interface _IConnectionEvent
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        void OnDeviceDisconnect([MarshalAs(UnmanagedType.BStr), In] string bstrHardwareID);
    }
}
