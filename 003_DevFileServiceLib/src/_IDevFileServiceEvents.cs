/*
 * Declares the dispatch-only counterpart of IDevFileServiceEvents under its own GUID, a delegate
 * per notification and the event interface that subscribes to it. A += on an object cast to
 * _IDevFileServiceEvents_Event is forwarded to _IDevFileServiceEvents_EventProvider, which advises
 * on the connection point for this GUID, separate from the dual source's point. The eighteen
 * methods mirror the dual interface in names, parameters and DispIds. The delegates and events
 * mirror the methods, so the lists in both files are kept in step.
 */
namespace DevFileServiceLib
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Dispatch source interface with the same eighteen notifications as IDevFileServiceEvents;
    /// only the DispId reaches the sink, numbered here in the sink helpers' order.
    /// </summary>
    [ComImport]
    [TypeLibType((short) 0x1000)]
    [InterfaceType((short) 2)]
    [Guid("BF29E271-2272-4BE3-A078-725C485D409C")]
    public interface _IDevFileServiceEvents
    {
        /// <summary>
        /// The numbers match the dual interface one for one. A dispatch caller finds a method only
        /// by DispId, so a number changed here and not in the firing code reaches a different
        /// method or none.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        void Listed([In, MarshalAs(UnmanagedType.Interface)] IJob sender, [In, MarshalAs(UnmanagedType.Interface)] IFileInfo info);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        void Created([In, MarshalAs(UnmanagedType.Interface)] IJob sender, [In, MarshalAs(UnmanagedType.Interface)] IFileInfo info);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        void Deleted([In, MarshalAs(UnmanagedType.Interface)] IJob sender, [In, MarshalAs(UnmanagedType.Interface)] IFileInfo info);
        /// <summary>
        /// Dispatch arguments are matched by position. The old name is the second argument and the
        /// new name the third, both marshaled as BSTRs.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
        void NameChanged([In, MarshalAs(UnmanagedType.Interface)] IJob sender, [In, MarshalAs(UnmanagedType.BStr)] string oldName, [In, MarshalAs(UnmanagedType.BStr)] string newName);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
        void AttributeChanged([In, MarshalAs(UnmanagedType.Interface)] IJob sender, [In, MarshalAs(UnmanagedType.Interface)] IFileInfo info);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
        void ProgressChanged([In, MarshalAs(UnmanagedType.Interface)] IJob sender);
        /// <summary>
        /// These four job notifications pass the sender alone, the same as in the dual source.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
        void JobStart([In, MarshalAs(UnmanagedType.Interface)] IJob sender);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(8)]
        void JobEnd([In, MarshalAs(UnmanagedType.Interface)] IJob sender);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(9)]
        void JobReady([In, MarshalAs(UnmanagedType.Interface)] IJob sender);
        /// <summary>
        /// The idle time precedes the sender here, as in the dual interface. Reversing the order
        /// would misplace the arguments of an incoming call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(10)]
        void JobIdle([In] uint dwIdleTime, [In, MarshalAs(UnmanagedType.Interface)] IJob sender);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(11)]
        void SyncListed([In, MarshalAs(UnmanagedType.Interface)] IJob sender, [In, MarshalAs(UnmanagedType.Interface)] IFileInfo info);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(12)]
        void SyncAcquired([In, MarshalAs(UnmanagedType.Interface)] IJob sender, [In, MarshalAs(UnmanagedType.Interface)] IFileInfo info);
        /// <summary>
        /// This notification passes an IMetaDataInfo, which declares no members, so a handler can
        /// hold the object but calls nothing on it through that interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(13)]
        void JobMetaData([In, MarshalAs(UnmanagedType.Interface)] IJob sender, [In, MarshalAs(UnmanagedType.Interface)] IMetaDataInfo info);
        /// <summary>
        /// From here on, notifications carry a storage id or a path rather than a job. A uint id
        /// above int.MaxValue, such as 0x80000000, arrives as 2147483648.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(14)]
        void DeviceEvent_RemovedStorageObject([In] uint StorageId);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(15)]
        void Direct_Created([In] uint StorageId, [In, MarshalAs(UnmanagedType.Interface)] IFileInfo info);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(16)]
        void Direct_Deleted([In] uint StorageId, [In, MarshalAs(UnmanagedType.Interface)] IFileInfo info);
        /// <summary>
        /// This is the only notification whose single argument is a full path string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(17)]
        void AddedStorageObject([In, MarshalAs(UnmanagedType.BStr)] string fullPath);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(18)]
        void Direct_Updated([In] uint StorageId, [In, MarshalAs(UnmanagedType.Interface)] IFileInfo info);
    }

    /// <summary>
    /// Each delegate mirrors its source method's parameters and marshaling attributes.
    /// ComVisible(false) keeps it a managed-only type.
    /// </summary>
    [ComVisible(false)]
    public delegate void _IDevFileServiceEvents_ListedEventHandler([In, MarshalAs(UnmanagedType.Interface)] IJob sender, [In, MarshalAs(UnmanagedType.Interface)] IFileInfo info);

    [ComVisible(false)]
    public delegate void _IDevFileServiceEvents_CreatedEventHandler([In, MarshalAs(UnmanagedType.Interface)] IJob sender, [In, MarshalAs(UnmanagedType.Interface)] IFileInfo info);

    [ComVisible(false)]
    public delegate void _IDevFileServiceEvents_DeletedEventHandler([In, MarshalAs(UnmanagedType.Interface)] IJob sender, [In, MarshalAs(UnmanagedType.Interface)] IFileInfo info);

    /// <summary>
    /// The string order matches the source method, old name first. A swap here reverses the names a
    /// handler sees.
    /// </summary>
    [ComVisible(false)]
    public delegate void _IDevFileServiceEvents_NameChangedEventHandler([In, MarshalAs(UnmanagedType.Interface)] IJob sender, [In, MarshalAs(UnmanagedType.BStr)] string oldName, [In, MarshalAs(UnmanagedType.BStr)] string newName);

    [ComVisible(false)]
    public delegate void _IDevFileServiceEvents_AttributeChangedEventHandler([In, MarshalAs(UnmanagedType.Interface)] IJob sender, [In, MarshalAs(UnmanagedType.Interface)] IFileInfo info);

    [ComVisible(false)]
    public delegate void _IDevFileServiceEvents_ProgressChangedEventHandler([In, MarshalAs(UnmanagedType.Interface)] IJob sender);

    [ComVisible(false)]
    public delegate void _IDevFileServiceEvents_JobStartEventHandler([In, MarshalAs(UnmanagedType.Interface)] IJob sender);

    [ComVisible(false)]
    public delegate void _IDevFileServiceEvents_JobEndEventHandler([In, MarshalAs(UnmanagedType.Interface)] IJob sender);

    [ComVisible(false)]
    public delegate void _IDevFileServiceEvents_JobReadyEventHandler([In, MarshalAs(UnmanagedType.Interface)] IJob sender);

    /// <summary>
    /// The idle time comes first, as in the source JobIdle.
    /// </summary>
    [ComVisible(false)]
    public delegate void _IDevFileServiceEvents_JobIdleEventHandler([In] uint dwIdleTime, [In, MarshalAs(UnmanagedType.Interface)] IJob sender);

    [ComVisible(false)]
    public delegate void _IDevFileServiceEvents_SyncListedEventHandler([In, MarshalAs(UnmanagedType.Interface)] IJob sender, [In, MarshalAs(UnmanagedType.Interface)] IFileInfo info);

    [ComVisible(false)]
    public delegate void _IDevFileServiceEvents_SyncAcquiredEventHandler([In, MarshalAs(UnmanagedType.Interface)] IJob sender, [In, MarshalAs(UnmanagedType.Interface)] IFileInfo info);

    [ComVisible(false)]
    public delegate void _IDevFileServiceEvents_JobMetaDataEventHandler([In, MarshalAs(UnmanagedType.Interface)] IJob sender, [In, MarshalAs(UnmanagedType.Interface)] IMetaDataInfo info);

    /// <summary>
    /// This delegate takes only the unsigned storage id.
    /// </summary>
    [ComVisible(false)]
    public delegate void _IDevFileServiceEvents_DeviceEvent_RemovedStorageObjectEventHandler([In] uint StorageId);

    [ComVisible(false)]
    public delegate void _IDevFileServiceEvents_Direct_CreatedEventHandler([In] uint StorageId, [In, MarshalAs(UnmanagedType.Interface)] IFileInfo info);

    [ComVisible(false)]
    public delegate void _IDevFileServiceEvents_Direct_DeletedEventHandler([In] uint StorageId, [In, MarshalAs(UnmanagedType.Interface)] IFileInfo info);

    [ComVisible(false)]
    public delegate void _IDevFileServiceEvents_AddedStorageObjectEventHandler([In, MarshalAs(UnmanagedType.BStr)] string fullPath);

    /// <summary>
    /// Last delegate. It pairs with Direct_Updated, DispId 18.
    /// </summary>
    [ComVisible(false)]
    public delegate void _IDevFileServiceEvents_Direct_UpdatedEventHandler([In] uint StorageId, [In, MarshalAs(UnmanagedType.Interface)] IFileInfo info);

    /// <summary>
    /// Managed view of the _IDevFileServiceEvents source: each += goes to
    /// _IDevFileServiceEvents_EventProvider, which advises a sink helper on the service's connection
    /// point for this interface.
    /// </summary>
    [ComEventInterface(typeof(_IDevFileServiceEvents), typeof(_IDevFileServiceEvents_EventProvider)), ComVisible(false), TypeLibType((short) 0x10)]
    public interface _IDevFileServiceEvents_Event
    {
        /// <summary>
        /// Each event's add and remove are routed to the provider methods of the same name.
        /// Renaming an event or changing its delegate type here requires the same change in the
        /// provider.
        /// </summary>
        event _IDevFileServiceEvents_ListedEventHandler Listed;
        event _IDevFileServiceEvents_CreatedEventHandler Created;
        event _IDevFileServiceEvents_DeletedEventHandler Deleted;
        event _IDevFileServiceEvents_NameChangedEventHandler NameChanged;
        event _IDevFileServiceEvents_AttributeChangedEventHandler AttributeChanged;
        event _IDevFileServiceEvents_ProgressChangedEventHandler ProgressChanged;
        event _IDevFileServiceEvents_JobStartEventHandler JobStart;
        event _IDevFileServiceEvents_JobEndEventHandler JobEnd;
        event _IDevFileServiceEvents_JobReadyEventHandler JobReady;
        /// <summary>
        /// A handler for this event takes the idle time before the sender.
        /// </summary>
        event _IDevFileServiceEvents_JobIdleEventHandler JobIdle;
        event _IDevFileServiceEvents_SyncListedEventHandler SyncListed;
        event _IDevFileServiceEvents_SyncAcquiredEventHandler SyncAcquired;
        event _IDevFileServiceEvents_JobMetaDataEventHandler JobMetaData;
        event _IDevFileServiceEvents_DeviceEvent_RemovedStorageObjectEventHandler DeviceEvent_RemovedStorageObject;
        event _IDevFileServiceEvents_Direct_CreatedEventHandler Direct_Created;
        event _IDevFileServiceEvents_Direct_DeletedEventHandler Direct_Deleted;
        event _IDevFileServiceEvents_AddedStorageObjectEventHandler AddedStorageObject;
        /// <summary>
        /// This is the last of the eighteen events, matching the eighteen source methods and
        /// delegates.
        /// </summary>
        event _IDevFileServiceEvents_Direct_UpdatedEventHandler Direct_Updated;
    }
}
