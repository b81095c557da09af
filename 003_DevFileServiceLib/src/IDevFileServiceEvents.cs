/*
 * Declares the device file service's dual event source, one delegate per notification and the
 * event interface that exposes the notifications to managed code. A += on an object cast to
 * IDevFileServiceEvents_Event is forwarded to IDevFileServiceEvents_EventProvider, which advises
 * on the connection point for this interface's GUID. The source methods, delegates and events are
 * three parallel lists of eighteen, matched by name, parameter order and types. Changing one list
 * without the others breaks that match.
 */
namespace DevFileServiceLib
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Dual source interface of the device file service, the one the IDevFileServiceEvents
    /// provider asks the connection point for. The code gives only the order of the
    /// notifications (that of the sink helpers), so the DispIds number them in that order.
    /// </summary>
    [ComImport]
    [TypeLibType((short) 0x10c0)]
    [Guid("EE03DF7B-C160-4CB2-9FD3-D5699878C3B4")]
    public interface IDevFileServiceEvents
    {
        /// <summary>
        /// DispIds run from 1 to 18 with no gaps, in declaration order. A dispatch call names its
        /// target by this number and a vtable call by its slot, so renumbering or reordering these
        /// methods sends a notification to a different method.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        void Listed([In, MarshalAs(UnmanagedType.Interface)] IJob sender, [In, MarshalAs(UnmanagedType.Interface)] IFileInfo info);
        /// <summary>
        /// InternalCall with no body is the ComImport form. The runtime carries the call through
        /// COM, and no managed code implements these methods.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        void Created([In, MarshalAs(UnmanagedType.Interface)] IJob sender, [In, MarshalAs(UnmanagedType.Interface)] IFileInfo info);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        void Deleted([In, MarshalAs(UnmanagedType.Interface)] IJob sender, [In, MarshalAs(UnmanagedType.Interface)] IFileInfo info);
        /// <summary>
        /// This is the only notification with two strings. Both are marshaled as BSTRs into managed
        /// strings, old name before new name, and a handler relies on that order.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
        void NameChanged([In, MarshalAs(UnmanagedType.Interface)] IJob sender, [In, MarshalAs(UnmanagedType.BStr)] string oldName, [In, MarshalAs(UnmanagedType.BStr)] string newName);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
        void AttributeChanged([In, MarshalAs(UnmanagedType.Interface)] IJob sender, [In, MarshalAs(UnmanagedType.Interface)] IFileInfo info);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
        void ProgressChanged([In, MarshalAs(UnmanagedType.Interface)] IJob sender);
        /// <summary>
        /// JobStart, JobEnd, JobReady and ProgressChanged carry only the job. A handler that needs
        /// details reads them from the sender.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
        void JobStart([In, MarshalAs(UnmanagedType.Interface)] IJob sender);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(8)]
        void JobEnd([In, MarshalAs(UnmanagedType.Interface)] IJob sender);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(9)]
        void JobReady([In, MarshalAs(UnmanagedType.Interface)] IJob sender);
        /// <summary>
        /// The idle time comes before the sender here, the reverse of the sender-first order in the
        /// other job notifications. The matching delegate keeps this order.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(10)]
        void JobIdle([In] uint dwIdleTime, [In, MarshalAs(UnmanagedType.Interface)] IJob sender);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(11)]
        void SyncListed([In, MarshalAs(UnmanagedType.Interface)] IJob sender, [In, MarshalAs(UnmanagedType.Interface)] IFileInfo info);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(12)]
        void SyncAcquired([In, MarshalAs(UnmanagedType.Interface)] IJob sender, [In, MarshalAs(UnmanagedType.Interface)] IFileInfo info);
        /// <summary>
        /// This notification takes an IMetaDataInfo instead of an IFileInfo. IMetaDataInfo declares
        /// no members, so a handler receives the object but can call nothing on it through that
        /// interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(13)]
        void JobMetaData([In, MarshalAs(UnmanagedType.Interface)] IJob sender, [In, MarshalAs(UnmanagedType.Interface)] IMetaDataInfo info);
        /// <summary>
        /// This notification and the four after it carry a storage id or a path instead of an IJob
        /// sender, so a handler cannot link them to a job.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(14)]
        void DeviceEvent_RemovedStorageObject([In] uint StorageId);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(15)]
        void Direct_Created([In] uint StorageId, [In, MarshalAs(UnmanagedType.Interface)] IFileInfo info);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(16)]
        void Direct_Deleted([In] uint StorageId, [In, MarshalAs(UnmanagedType.Interface)] IFileInfo info);
        /// <summary>
        /// This one reports a full path as a BSTR, not a storage id and IFileInfo like the Direct_
        /// notifications around it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(17)]
        void AddedStorageObject([In, MarshalAs(UnmanagedType.BStr)] string fullPath);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(18)]
        void Direct_Updated([In] uint StorageId, [In, MarshalAs(UnmanagedType.Interface)] IFileInfo info);
    }

    /// <summary>
    /// Each delegate repeats the parameter list and marshaling attributes of the source method with
    /// the same suffix. ComVisible(false) keeps these managed-only types out of what COM sees.
    /// </summary>
    [ComVisible(false)]
    public delegate void IDevFileServiceEvents_ListedEventHandler([In, MarshalAs(UnmanagedType.Interface)] IJob sender, [In, MarshalAs(UnmanagedType.Interface)] IFileInfo info);

    [ComVisible(false)]
    public delegate void IDevFileServiceEvents_CreatedEventHandler([In, MarshalAs(UnmanagedType.Interface)] IJob sender, [In, MarshalAs(UnmanagedType.Interface)] IFileInfo info);

    [ComVisible(false)]
    public delegate void IDevFileServiceEvents_DeletedEventHandler([In, MarshalAs(UnmanagedType.Interface)] IJob sender, [In, MarshalAs(UnmanagedType.Interface)] IFileInfo info);

    /// <summary>
    /// The old name and new name are strings in the same order as the source method, so a swap in
    /// either place passes the names to the handler reversed.
    /// </summary>
    [ComVisible(false)]
    public delegate void IDevFileServiceEvents_NameChangedEventHandler([In, MarshalAs(UnmanagedType.Interface)] IJob sender, [In, MarshalAs(UnmanagedType.BStr)] string oldName, [In, MarshalAs(UnmanagedType.BStr)] string newName);

    [ComVisible(false)]
    public delegate void IDevFileServiceEvents_AttributeChangedEventHandler([In, MarshalAs(UnmanagedType.Interface)] IJob sender, [In, MarshalAs(UnmanagedType.Interface)] IFileInfo info);

    [ComVisible(false)]
    public delegate void IDevFileServiceEvents_ProgressChangedEventHandler([In, MarshalAs(UnmanagedType.Interface)] IJob sender);

    [ComVisible(false)]
    public delegate void IDevFileServiceEvents_JobStartEventHandler([In, MarshalAs(UnmanagedType.Interface)] IJob sender);

    [ComVisible(false)]
    public delegate void IDevFileServiceEvents_JobEndEventHandler([In, MarshalAs(UnmanagedType.Interface)] IJob sender);

    [ComVisible(false)]
    public delegate void IDevFileServiceEvents_JobReadyEventHandler([In, MarshalAs(UnmanagedType.Interface)] IJob sender);

    /// <summary>
    /// The idle time comes first, matching JobIdle in the source interface. Both parameters are
    /// needed because their types differ.
    /// </summary>
    [ComVisible(false)]
    public delegate void IDevFileServiceEvents_JobIdleEventHandler([In] uint dwIdleTime, [In, MarshalAs(UnmanagedType.Interface)] IJob sender);

    [ComVisible(false)]
    public delegate void IDevFileServiceEvents_SyncListedEventHandler([In, MarshalAs(UnmanagedType.Interface)] IJob sender, [In, MarshalAs(UnmanagedType.Interface)] IFileInfo info);

    [ComVisible(false)]
    public delegate void IDevFileServiceEvents_SyncAcquiredEventHandler([In, MarshalAs(UnmanagedType.Interface)] IJob sender, [In, MarshalAs(UnmanagedType.Interface)] IFileInfo info);

    [ComVisible(false)]
    public delegate void IDevFileServiceEvents_JobMetaDataEventHandler([In, MarshalAs(UnmanagedType.Interface)] IJob sender, [In, MarshalAs(UnmanagedType.Interface)] IMetaDataInfo info);

    /// <summary>
    /// StorageId is unsigned, so an id such as 0x80000000 arrives as 2147483648 rather than as a
    /// negative int.
    /// </summary>
    [ComVisible(false)]
    public delegate void IDevFileServiceEvents_DeviceEvent_RemovedStorageObjectEventHandler([In] uint StorageId);

    [ComVisible(false)]
    public delegate void IDevFileServiceEvents_Direct_CreatedEventHandler([In] uint StorageId, [In, MarshalAs(UnmanagedType.Interface)] IFileInfo info);

    [ComVisible(false)]
    public delegate void IDevFileServiceEvents_Direct_DeletedEventHandler([In] uint StorageId, [In, MarshalAs(UnmanagedType.Interface)] IFileInfo info);

    [ComVisible(false)]
    public delegate void IDevFileServiceEvents_AddedStorageObjectEventHandler([In, MarshalAs(UnmanagedType.BStr)] string fullPath);

    /// <summary>
    /// Last of the eighteen delegates. It pairs with Direct_Updated, DispId 18.
    /// </summary>
    [ComVisible(false)]
    public delegate void IDevFileServiceEvents_Direct_UpdatedEventHandler([In] uint StorageId, [In, MarshalAs(UnmanagedType.Interface)] IFileInfo info);

    /// <summary>
    /// Managed view of the IDevFileServiceEvents source: each += goes to
    /// IDevFileServiceEvents_EventProvider, which advises a sink helper on the service's connection
    /// point for this interface.
    /// </summary>
    [ComEventInterface(typeof(IDevFileServiceEvents), typeof(IDevFileServiceEvents_EventProvider)), ComVisible(false), TypeLibType((short) 0x10)]
    public interface IDevFileServiceEvents_Event
    {
        /// <summary>
        /// Subscribing and unsubscribing on each event is routed to the provider's add and remove
        /// methods of the same name. An event's name and delegate type here must match the
        /// provider's.
        /// </summary>
        event IDevFileServiceEvents_ListedEventHandler Listed;
        event IDevFileServiceEvents_CreatedEventHandler Created;
        event IDevFileServiceEvents_DeletedEventHandler Deleted;
        event IDevFileServiceEvents_NameChangedEventHandler NameChanged;
        event IDevFileServiceEvents_AttributeChangedEventHandler AttributeChanged;
        event IDevFileServiceEvents_ProgressChangedEventHandler ProgressChanged;
        event IDevFileServiceEvents_JobStartEventHandler JobStart;
        event IDevFileServiceEvents_JobEndEventHandler JobEnd;
        event IDevFileServiceEvents_JobReadyEventHandler JobReady;
        /// <summary>
        /// This event's delegate takes the idle time first, so a handler written for the
        /// sender-first events does not fit it.
        /// </summary>
        event IDevFileServiceEvents_JobIdleEventHandler JobIdle;
        event IDevFileServiceEvents_SyncListedEventHandler SyncListed;
        event IDevFileServiceEvents_SyncAcquiredEventHandler SyncAcquired;
        event IDevFileServiceEvents_JobMetaDataEventHandler JobMetaData;
        /// <summary>
        /// This is the first of the five events that are not tied to a job.
        /// </summary>
        event IDevFileServiceEvents_DeviceEvent_RemovedStorageObjectEventHandler DeviceEvent_RemovedStorageObject;
        event IDevFileServiceEvents_Direct_CreatedEventHandler Direct_Created;
        event IDevFileServiceEvents_Direct_DeletedEventHandler Direct_Deleted;
        event IDevFileServiceEvents_AddedStorageObjectEventHandler AddedStorageObject;
        /// <summary>
        /// This is the last of the eighteen. A new notification needs a source method with the next
        /// DispId, a delegate and an event here, all added together.
        /// </summary>
        event IDevFileServiceEvents_Direct_UpdatedEventHandler Direct_Updated;
    }
}
