/*
 * Declares a dual COM interface whose only call, SetAgentPid, hands a process ID to the underlying
 * object as a 32-bit unsigned value.
 */
namespace ConnectionManagerLib
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    [ComImport, Guid("4AA88460-C4A2-4613-8572-878E4F42261A"), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual)]
    public interface IFsUsbDevice
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        void SetAgentPid([In] uint dwProcessId);
    }
}
