/*
 * Declares the managed COM view of an object describing a file or directory entry: attribute
 * flags, a size held in two unsigned 32-bit values, three timestamps, three path strings, a
 * hidden-flagged name string and two read-only identifiers. An instance comes from COM, and each
 * property access goes through the runtime-callable wrapper to the native object, because every
 * accessor is marked InternalCall and has no managed body.
 */
namespace DevFileServiceLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    
    /// <summary>
    /// With no InterfaceType attribute the interface is treated as dual, so early-bound calls use
    /// vtable slots in declaration order; reordering, inserting or removing a member misaligns
    /// every later call, and each DispId must still match the type library for late-bound callers.
    /// </summary>
    [ComImport]
    [TypeLibType((short) 0x10c0)]
    [Guid("C435889D-5185-4418-B6CE-079AE72B9B5A")]
    public interface IFileInfo
    {
        [DispId(1)]
        bool isDirectory { [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] [param: In] set; }
        [DispId(2)]
        bool isReadOnly { [MethodImpl(MethodImplOptions.InternalCall), DispId(2)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(2)] [param: In] set; }
        [DispId(3)]
        bool isHidden { [MethodImpl(MethodImplOptions.InternalCall), DispId(3)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(3)] [param: In] set; }
        [DispId(4)]
        bool isSystem { [MethodImpl(MethodImplOptions.InternalCall), DispId(4)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(4)] [param: In] set; }
        /// <summary>
        /// If these two values are the high and low halves of one size, a caller combines them as
        /// ((ulong)sizeHigh &lt;&lt; 32) | sizeLow; for example high 1 and low 16 give 4294967312.
        /// </summary>
        [DispId(5)]
        uint sizeHigh { [MethodImpl(MethodImplOptions.InternalCall), DispId(5)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(5)] [param: In] set; }
        [DispId(6)]
        uint sizeLow { [MethodImpl(MethodImplOptions.InternalCall), DispId(6)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(6)] [param: In] set; }
        /// <summary>
        /// DateTime values cross the COM boundary through the marshaler's default date conversion
        /// in both directions.
        /// </summary>
        [DispId(7)]
        DateTime timeCreation { [MethodImpl(MethodImplOptions.InternalCall), DispId(7)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(7)] [param: In] set; }
        [DispId(8)]
        DateTime timeLastAccess { [MethodImpl(MethodImplOptions.InternalCall), DispId(8)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(8)] [param: In] set; }
        [DispId(9)]
        DateTime timeLastWrite { [MethodImpl(MethodImplOptions.InternalCall), DispId(9)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(9)] [param: In] set; }
        /// <summary>
        /// The path strings are marshaled as BSTRs both ways: the setter passes a copy in, and the
        /// getter's returned BSTR becomes a managed string.
        /// </summary>
        [DispId(10)]
        string parent { [MethodImpl(MethodImplOptions.InternalCall), DispId(10)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(10)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(11)]
        string name { [MethodImpl(MethodImplOptions.InternalCall), DispId(11)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(11)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(12)]
        string fullPath { [MethodImpl(MethodImplOptions.InternalCall), DispId(12)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(12)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(13)]
        string _newName { [MethodImpl(MethodImplOptions.InternalCall), DispId(13), TypeLibFunc((short) 0x40)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(13), TypeLibFunc((short) 0x40)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        /// <summary>
        /// PUOID and ObjectID have getters only, so managed code cannot assign them through this
        /// interface.
        /// </summary>
        [DispId(14)]
        string PUOID { [MethodImpl(MethodImplOptions.InternalCall), DispId(14)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(15)]
        string ObjectID { [MethodImpl(MethodImplOptions.InternalCall), DispId(15)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    }
}
