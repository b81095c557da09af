/*
 * Declares the COM collection of connections, where each connection is addressed by a uint CID
 * that CreateConnection hands out and GetConnection and RemoveConnection take. It also finds a
 * device by hardware ID, manages window notifications and reports a process ID. As with the other
 * dual interfaces here, failing HRESULTs become exceptions, and both vtable order and DispIds must
 * stay as declared.
 */
namespace ConnectionManagerLib
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    [ComImport, Guid("5F6FB66F-E468-4C8D-8788-FBD6ADA04238"), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual)]
    public interface IConnectionList
    {
        /// <summary>
        /// The list comes back as an untyped System.Array converted from a SAFEARRAY, so callers
        /// must check the element type before casting.
        /// </summary>
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        Array GetConnectionList();
        /// <summary>
        /// The connection arrives as an interface pointer wrapped for managed use, typed here as
        /// Connection.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        void GetConnection([In] uint dwCID, [In] uint dwProcessId, [MarshalAs(UnmanagedType.Interface)] out Connection pDevice);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
        void UseSmartRelease([In] uint dwProcessId);
        [DispId(8), MethodImpl(MethodImplOptions.InternalCall)]
        void CreateConnection([ComAliasName("ConnectionManagerLib.CONNECTIONTYPE"), In] CONNECTIONTYPE type, [MarshalAs(UnmanagedType.BStr), In] string bstrHardwareID, out uint pdwCID);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(9)]
        void RemoveConnection([In] uint dwCID);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(10)]
        void FindDevice([MarshalAs(UnmanagedType.BStr), In] string bstrHardwareID, out uint pPosition);
        [DispId(40), MethodImpl(MethodImplOptions.InternalCall)]
        void RegisterNotification([In] uint hWnd, [In] uint msgID, [In] uint NotificationFilter);
        [DispId(0x29), MethodImpl(MethodImplOptions.InternalCall)]
        void UnregisterNotification([In] uint hWnd);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x2b)]
        uint GetProcessID();
    }
}
