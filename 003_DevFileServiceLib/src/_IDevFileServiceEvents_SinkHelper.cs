/*
 * Receives calls made through the _IDevFileServiceEvents interface and passes each one on to a
 * delegate held in a matching public field. Only code in the same assembly can create the sink,
 * because the constructor is internal, and every delegate starts unset. Outside code then assigns
 * handlers to the fields it needs. Each event method checks its own field and, if a delegate is
 * present, invokes it with the same arguments in the same order; otherwise the call returns doing
 * nothing. The fields are the only state, and the methods require no order of calls.
 */
namespace DevFileServiceLib
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// ClassInterfaceType.None means COM clients see only the implemented interface, with no
    /// generated class interface. FHidden marks the type as hidden in a type library, so type
    /// browsers do not list it.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _IDevFileServiceEvents_SinkHelper : _IDevFileServiceEvents
    {
        /// <summary>
        /// Starts at zero, and no method in this class reads or changes it.
        /// </summary>
        public int m_dwCookie;
        /// <summary>
        /// Each delegate field matches one event method. A null field means that event is ignored.
        /// A combined (multicast) delegate runs every handler in turn, and an exception thrown by
        /// one of them goes back to whoever called the event method.
        /// </summary>
        public _IDevFileServiceEvents_ListedEventHandler m_ListedDelegate;

        public _IDevFileServiceEvents_CreatedEventHandler m_CreatedDelegate;

        public _IDevFileServiceEvents_DeletedEventHandler m_DeletedDelegate;

        public _IDevFileServiceEvents_NameChangedEventHandler m_NameChangedDelegate;

        public _IDevFileServiceEvents_AttributeChangedEventHandler m_AttributeChangedDelegate;

        public _IDevFileServiceEvents_ProgressChangedEventHandler m_ProgressChangedDelegate;

        public _IDevFileServiceEvents_JobStartEventHandler m_JobStartDelegate;

        public _IDevFileServiceEvents_JobEndEventHandler m_JobEndDelegate;

        public _IDevFileServiceEvents_JobReadyEventHandler m_JobReadyDelegate;

        public _IDevFileServiceEvents_JobIdleEventHandler m_JobIdleDelegate;

        public _IDevFileServiceEvents_SyncListedEventHandler m_SyncListedDelegate;

        public _IDevFileServiceEvents_SyncAcquiredEventHandler m_SyncAcquiredDelegate;

        public _IDevFileServiceEvents_JobMetaDataEventHandler m_JobMetaDataDelegate;

        public _IDevFileServiceEvents_DeviceEvent_RemovedStorageObjectEventHandler m_DeviceEvent_RemovedStorageObjectDelegate;

        public _IDevFileServiceEvents_Direct_CreatedEventHandler m_Direct_CreatedDelegate;

        public _IDevFileServiceEvents_Direct_DeletedEventHandler m_Direct_DeletedDelegate;

        public _IDevFileServiceEvents_AddedStorageObjectEventHandler m_AddedStorageObjectDelegate;

        public _IDevFileServiceEvents_Direct_UpdatedEventHandler m_Direct_UpdatedDelegate;

        /// <summary>
        /// Every handler begins null, so any event that arrives before a delegate is assigned is
        /// dropped without error.
        /// </summary>
        internal _IDevFileServiceEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_ListedDelegate = null;
            this.m_CreatedDelegate = null;
            this.m_DeletedDelegate = null;
            this.m_NameChangedDelegate = null;
            this.m_AttributeChangedDelegate = null;
            this.m_ProgressChangedDelegate = null;
            this.m_JobStartDelegate = null;
            this.m_JobEndDelegate = null;
            this.m_JobReadyDelegate = null;
            this.m_JobIdleDelegate = null;
            this.m_SyncListedDelegate = null;
            this.m_SyncAcquiredDelegate = null;
            this.m_JobMetaDataDelegate = null;
            this.m_DeviceEvent_RemovedStorageObjectDelegate = null;
            this.m_Direct_CreatedDelegate = null;
            this.m_Direct_DeletedDelegate = null;
            this.m_AddedStorageObjectDelegate = null;
            this.m_Direct_UpdatedDelegate = null;
        }

        /// <summary>
        /// The return inside the if has no effect on the outcome. With no handler, the method falls
        /// through and returns anyway.
        /// </summary>
        public void Listed(IJob sender, IFileInfo info)
        {
            if (m_ListedDelegate != null)
            {
                m_ListedDelegate(sender, info);
                return;
            }
        }

        public void Created(IJob sender, IFileInfo info)
        {
            if (m_CreatedDelegate != null)
            {
                m_CreatedDelegate(sender, info);
                return;
            }
        }

        public void Deleted(IJob sender, IFileInfo info)
        {
            if (m_DeletedDelegate != null)
            {
                m_DeletedDelegate(sender, info);
                return;
            }
        }

        /// <summary>
        /// The old and new names are passed to the handler unchanged, in that order, with no
        /// comparison between them.
        /// </summary>
        public void NameChanged(IJob sender, string oldName, string newName)
        {
            if (m_NameChangedDelegate != null)
            {
                m_NameChangedDelegate(sender, oldName, newName);
                return;
            }
        }

        public void AttributeChanged(IJob sender, IFileInfo info)
        {
            if (m_AttributeChangedDelegate != null)
            {
                m_AttributeChangedDelegate(sender, info);
                return;
            }
        }

        /// <summary>
        /// Carries only the sender, so a handler must read progress from the job object itself.
        /// </summary>
        public void ProgressChanged(IJob sender)
        {
            if (m_ProgressChangedDelegate != null)
            {
                m_ProgressChangedDelegate(sender);
                return;
            }
        }

        public void JobStart(IJob sender)
        {
            if (m_JobStartDelegate != null)
            {
                m_JobStartDelegate(sender);
                return;
            }
        }

        public void JobEnd(IJob sender)
        {
            if (m_JobEndDelegate != null)
            {
                m_JobEndDelegate(sender);
                return;
            }
        }

        public void JobReady(IJob sender)
        {
            if (m_JobReadyDelegate != null)
            {
                m_JobReadyDelegate(sender);
                return;
            }
        }

        /// <summary>
        /// The idle time comes before the sender here, unlike the job methods above where the
        /// sender comes first. The delegate receives the arguments in that same order.
        /// </summary>
        public void JobIdle(uint dwIdleTime, IJob sender)
        {
            if (m_JobIdleDelegate != null)
            {
                m_JobIdleDelegate(dwIdleTime, sender);
                return;
            }
        }
        public void SyncListed(IJob sender, IFileInfo info)
        {
            if (m_SyncListedDelegate != null)
            {
                m_SyncListedDelegate(sender, info);
                return;
            }
        }

        public void SyncAcquired(IJob sender, IFileInfo info)
        {
            if (m_SyncAcquiredDelegate != null)
            {
                m_SyncAcquiredDelegate(sender, info);
                return;
            }
        }

        public void JobMetaData(IJob sender, IMetaDataInfo info)
        {
            if (m_JobMetaDataDelegate != null)
            {
                m_JobMetaDataDelegate(sender, info);
                return;
            }
        }

        /// <summary>
        /// Identifies the removed storage only by its uint id, with no IJob sender.
        /// </summary>
        public void DeviceEvent_RemovedStorageObject(uint StorageId)
        {
            if (m_DeviceEvent_RemovedStorageObjectDelegate != null)
            {
                m_DeviceEvent_RemovedStorageObjectDelegate(StorageId);
                return;
            }
        }

        /// <summary>
        /// The Direct_ methods pass a storage id in place of an IJob sender, together with the file
        /// info.
        /// </summary>
        public void Direct_Created(uint StorageId, IFileInfo info)
        {
            if (m_Direct_CreatedDelegate != null)
            {
                m_Direct_CreatedDelegate(StorageId, info);
                return;
            }
        }

        public void Direct_Deleted(uint StorageId, IFileInfo info)
        {
            if (m_Direct_DeletedDelegate != null)
            {
                m_Direct_DeletedDelegate(StorageId, info);
                return;
            }
        }

        /// <summary>
        /// Passes the path string through as given; an empty or null path reaches the handler
        /// unchecked.
        /// </summary>
        public void AddedStorageObject(string fullPath)
        {
            if (m_AddedStorageObjectDelegate != null)
            {
                m_AddedStorageObjectDelegate(fullPath);
                return;
            }
        }

        /// <summary>
        /// Follows the same pattern as Direct_Created and Direct_Deleted, with its own separate
        /// delegate field.
        /// </summary>
        public void Direct_Updated(uint StorageId, IFileInfo info)
        {
            if (m_Direct_UpdatedDelegate != null)
            {
                m_Direct_UpdatedDelegate(StorageId, info);
                return;
            }
        }

    }

}
