/*
 * Declares the managed view of a COM connection object, through which .NET code opens and closes
 * it, exchanges buffers, reads its state, type and IDs, manages notifications, agents and string
 * properties. No method has a managed body: the runtime forwards each call to the COM object,
 * marshaling strings as BSTRs, buffers as VARIANTs and Guids by value. PreserveSig is not set, so
 * a failing HRESULT from any call surfaces as a managed exception rather than a return code.
 */
namespace ConnectionManagerLib
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// The interface is dual, so a caller may bind through the vtable, whose slot order follows the
    /// order these methods are declared in, or late through IDispatch by DispId. Reordering methods
    /// or changing a DispId breaks whichever binding depends on it.
    /// </summary>
    [ComImport, Guid("79BCF1F1-FDB3-41A0-9563-D24F41772CE3"), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual)]
    public interface IConnection
    {
        [DispId(10), MethodImpl(MethodImplOptions.InternalCall)]
        void Open();
        [DispId(11), MethodImpl(MethodImplOptions.InternalCall)]
        void Close();
        /// <summary>
        /// The buffer crosses as a VARIANT, so a managed array passed here arrives wrapped as a
        /// SAFEARRAY inside it.
        /// </summary>
        [DispId(12), MethodImpl(MethodImplOptions.InternalCall)]
        void Send([MarshalAs(UnmanagedType.Struct), In] object varBuffer, [In] uint dwTimeOut);
        /// <summary>
        /// Received data returns as an out VARIANT converted to object, so the caller must cast it
        /// to the array type it expects.
        /// </summary>
        [DispId(13), MethodImpl(MethodImplOptions.InternalCall)]
        void Recv([MarshalAs(UnmanagedType.Struct)] out object varBuffer, [In] uint dwRecvSize, [In] uint dwTimeOut);
        [DispId(14), MethodImpl(MethodImplOptions.InternalCall)]
        void CancelOperation();
        [DispId(15), MethodImpl(MethodImplOptions.InternalCall)]
        void LockConnection(uint dwTimeOut);
        [DispId(0x10), MethodImpl(MethodImplOptions.InternalCall)]
        void UnlockConnection();
        [DispId(0x15), MethodImpl(MethodImplOptions.InternalCall)]
        void GetConnectionID(out uint pdwDeviceID);
        [DispId(0x16), MethodImpl(MethodImplOptions.InternalCall)]
        void GetHardwareID([MarshalAs(UnmanagedType.BStr)] out string pbstrHardwareID);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1b)]
        void GetConnectionState([ComAliasName("ConnectionManagerLib.CONNECTIONSTATE")] out CONNECTIONSTATE pdwState);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1c)]
        void GetConnectionType([ComAliasName("ConnectionManagerLib.CONNECTIONTYPE")] out CONNECTIONTYPE pdwType);
        [DispId(30), MethodImpl(MethodImplOptions.InternalCall)]
        void Connected();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1f)]
        void Disconnected();
        [DispId(0x22), MethodImpl(MethodImplOptions.InternalCall)]
        void Corrupted();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(40)]
        void RegisterNotification([In] uint hWnd, [In] uint msgID, [In] uint NotificationFilter);
        [DispId(0x29), MethodImpl(MethodImplOptions.InternalCall)]
        void UnregisterNotification([In] uint hWnd);
        [DispId(0x63), MethodImpl(MethodImplOptions.InternalCall)]
        void UseSmartRelease([In] uint dwProcessId);
        /// <summary>
        /// The returned interface pointer is exposed only as object, so callers cast it to whatever
        /// COM interface they need.
        /// </summary>
        [DispId(100), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object CreateAgent([In] Guid clsid);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x65)]
        void RegisterAgent([In] Guid clsid, [MarshalAs(UnmanagedType.IUnknown), In] object obj);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(110)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetProperty([MarshalAs(UnmanagedType.BStr), In] string propName);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(111)]
        void SetProperty([In, MarshalAs(UnmanagedType.BStr)] string propName, [In, MarshalAs(UnmanagedType.BStr)] string propValue);
        [DispId(0x70), MethodImpl(MethodImplOptions.InternalCall)]
        uint GetConnectionError();
        [DispId(0x71), MethodImpl(MethodImplOptions.InternalCall)]
        void SetConnectionError([In] uint val);
        [DispId(0x72), MethodImpl(MethodImplOptions.InternalCall)]
        void SetConnectionType([ComAliasName("ConnectionManagerLib.CONNECTIONTYPE"), In] CONNECTIONTYPE dwType);
        /// <summary>
        /// Besides the out port, the int result is the method's retval, because the runtime
        /// consumes the HRESULT itself; one call therefore yields two values.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x73)]
        int GetModemPort(out int port);
        /// <summary>
        /// bAuto crosses as a 32-bit int rather than a bool, so no bool conversion is applied and
        /// the caller's integer is passed as is.
        /// </summary>
        [DispId(0x74), MethodImpl(MethodImplOptions.InternalCall)]
        void SetAutoClearBuffer(int bAuto);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x75)]
        void SendAndDelay([MarshalAs(UnmanagedType.Struct), In] object varBuffer, [In] uint dwTimeOut, [In] uint dwTimeDelay);
        [DispId(0x76), MethodImpl(MethodImplOptions.InternalCall)]
        void FireDeviceDisconnect([MarshalAs(UnmanagedType.BStr), In] string bstrParam);
    }
}
