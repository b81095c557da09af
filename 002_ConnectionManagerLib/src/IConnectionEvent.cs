/*
 * Declares a dual COM interface with one call, OnDeviceDisconnect, which passes a hardware ID as a
 * BSTR and binds by vtable or DispId 1.
 */
namespace ConnectionManagerLib
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    [ComImport, TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual), Guid("442B82B2-28CF-41D5-8880-98F1D59E2961")]
    public interface IConnectionEvent
    {
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        void OnDeviceDisconnect([MarshalAs(UnmanagedType.BStr), In] string bstrHardwareID);
    }
}
