/*
 * Declares the managed COM view of a job object that reports an ID, state, progress, description,
 * errors and its owning service, and that can be cancelled with a timeout or disposed. DispIds
 * fall into groups: 1–10 for status and cancellation, 100–102 for disposal and two methods flagged
 * in the type library, 110–112 for transfer details, and 200–201 for a second error code and
 * message. Strings cross as BSTRs and interface-typed members as COM interface pointers, so the
 * job hands back an IDevFileService and accepts IFileInfo and IMetaDataInfo objects.
 */
namespace DevFileServiceLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    
    /// <summary>
    /// Vtable slots follow declaration order, not DispId order, so the members with DispIds 110–112
    /// sit before Dispose (DispId 100); moving any member changes the slot every later early-bound
    /// call uses.
    /// </summary>
    [ComImport]
    [TypeLibType((short) 0x10c0)]
    [Guid("B14011EC-7751-4830-93FF-1B14CCB98D02")]
    public interface IJob
    {
        [DispId(1)]
        int ID { [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] get; }
        /// <summary>
        /// ComAliasName only records the type library's alias name; the value still marshals as the
        /// JobState enum's underlying integer.
        /// </summary>
        [DispId(2)]
        [ComAliasName("DevFileServiceLib.JobState")]
        JobState State { [MethodImpl(MethodImplOptions.InternalCall), DispId(2)] [return: ComAliasName("DevFileServiceLib.JobState")] get; }
        /// <summary>
        /// A caller can derive a fraction as ProgressCurrent / ProgressMax, for example 25 of 200
        /// gives 0.125; with ProgressMax at zero, double division yields infinity or NaN rather
        /// than throwing.
        /// </summary>
        [DispId(3)]
        double ProgressMax { [MethodImpl(MethodImplOptions.InternalCall), DispId(3)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(3), TypeLibFunc((short) 0x40)] [param: In] set; }
        [DispId(4)]
        double ProgressCurrent { [MethodImpl(MethodImplOptions.InternalCall), DispId(4)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(4), TypeLibFunc((short) 0x40)] [param: In] set; }
        [DispId(5)]
        string Description { [MethodImpl(MethodImplOptions.InternalCall), DispId(5)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(5)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(6)]
        [ComAliasName("DevFileServiceLib.JobError")]
        JobError Error { [MethodImpl(MethodImplOptions.InternalCall), DispId(6)] [return: ComAliasName("DevFileServiceLib.JobError")] get; }
        [DispId(7)]
        string ErrorMessage { [MethodImpl(MethodImplOptions.InternalCall), DispId(7)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(8)]
        IDevFileService Owner { [MethodImpl(MethodImplOptions.InternalCall), DispId(8)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(9)]
        bool CancelFlag { [MethodImpl(MethodImplOptions.InternalCall), DispId(9)] get; }
        /// <summary>
        /// Cancel returns a JobState, so the caller gets the state reported when the call ends
        /// without a separate State read.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        [return: ComAliasName("DevFileServiceLib.JobState")]
        JobState Cancel([In] int timeout);
        /// <summary>
        /// TransferFileInfo has only a setter, so it cannot be read back through this interface.
        /// </summary>
        [DispId(110)]
        IFileInfo TransferFileInfo { [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc((short) 0x40), DispId(110)] [param: In, MarshalAs(UnmanagedType.Interface)] set; }
        [DispId(111)]
        double TransferRate { [MethodImpl(MethodImplOptions.InternalCall), DispId(111)] get; [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc((short) 0x40), DispId(111)] [param: In] set; }
        [DispId(112)]
        string fileName { [MethodImpl(MethodImplOptions.InternalCall), DispId(112)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc((short) 0x40), DispId(112)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        /// <summary>
        /// Because IJob has no base interface, this Dispose is a plain COM method and not
        /// IDisposable.Dispose; a using statement on an IJob variable will not compile, so callers
        /// must call it explicitly.
        /// </summary>
        [DispId(100)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Dispose();
        /// <summary>
        /// The event kind passes in as an enum value and both info objects as COM interface
        /// pointers.
        /// </summary>
        [DispId(101)]
        [TypeLibFunc((short) 0x40)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void _InvokeEvent([In, ComAliasName("DevFileServiceLib.EventType")] EventType tEvent, [In, MarshalAs(UnmanagedType.Interface)] IFileInfo pFileInfo, [In, MarshalAs(UnmanagedType.Interface)] IMetaDataInfo pMetaDataInfo);
        [TypeLibFunc((short) 0x40)]
        [DispId(102)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void _TransferMelody([In, MarshalAs(UnmanagedType.BStr)] string sourcePath, [In, MarshalAs(UnmanagedType.BStr)] string targetDrive);
        /// <summary>
        /// CRMError and CRMErrorMessage are a second error pair, separate from Error and
        /// ErrorMessage, and unlike them expose setters.
        /// </summary>
        [DispId(200)]
        uint CRMError { [MethodImpl(MethodImplOptions.InternalCall), DispId(200)] get; [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc((short) 0x40), DispId(200)] [param: In] set; }
        [DispId(201)]
        string CRMErrorMessage { [MethodImpl(MethodImplOptions.InternalCall), DispId(201)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc((short) 0x40), DispId(201)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
    }
}
