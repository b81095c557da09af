/*
 * Receives callbacks on the IDevFileServiceEvents interface and forwards each one to a matching
 * delegate held in a public field of IDevFileServiceEvents_SinkHelper. Every interface method
 * follows the same path: read its own delegate field, call it with the arguments unchanged when it
 * is set, and otherwise return without doing anything. No field is shared between two methods, so
 * assigning one delegate affects only that one event. The object starts with every delegate null
 * and the integer field at zero. Code in the same assembly must create it and fill in the fields
 * it wants before events arrive.
 */
namespace DevFileServiceLib
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The IDevFileServiceEvents_SinkHelper class is used to implement the IDevFileServiceEvents
    /// source interface.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden), ClassInterface(ClassInterfaceType.None)]
    public sealed class IDevFileServiceEvents_SinkHelper : IDevFileServiceEvents
    {
        /// <summary>
        /// ListedEventHandler
        /// </summary>
        public IDevFileServiceEvents_ListedEventHandler m_ListedDelegate;

        /// <summary>
        /// CreatedEventHandler
        /// </summary>
        public IDevFileServiceEvents_CreatedEventHandler m_CreatedDelegate;

        /// <summary>
        /// DeletedEventHandler
        /// </summary>
        public IDevFileServiceEvents_DeletedEventHandler m_DeletedDelegate;

        /// <summary>
        /// NameChangedEventHandler
        /// </summary>
        public IDevFileServiceEvents_NameChangedEventHandler m_NameChangedDelegate;

        /// <summary>
        /// AttributeChangedEventHandler
        /// </summary>
        public IDevFileServiceEvents_AttributeChangedEventHandler m_AttributeChangedDelegate;

        /// <summary>
        /// ProgressChangedEventHandler
        /// </summary>
        public IDevFileServiceEvents_ProgressChangedEventHandler m_ProgressChangedDelegate;

        /// <summary>
        /// JobStartEventHandler
        /// </summary>
        public IDevFileServiceEvents_JobStartEventHandler m_JobStartDelegate;

        /// <summary>
        /// JobEndEventHandler
        /// </summary>
        public IDevFileServiceEvents_JobEndEventHandler m_JobEndDelegate;

        /// <summary>
        /// JobReadyEventHandler
        /// </summary>
        public IDevFileServiceEvents_JobReadyEventHandler m_JobReadyDelegate;

        /// <summary>
        /// JobIdleEventHandler
        /// </summary>
        public IDevFileServiceEvents_JobIdleEventHandler m_JobIdleDelegate;

        /// <summary>
        /// SyncListedEventHandler
        /// </summary>
        public IDevFileServiceEvents_SyncListedEventHandler m_SyncListedDelegate;

        /// <summary>
        /// SyncAcquiredEventHandler
        /// </summary>
        public IDevFileServiceEvents_SyncAcquiredEventHandler m_SyncAcquiredDelegate;

        /// <summary>
        /// JobMetaDataEventHandler
        /// </summary>
        public IDevFileServiceEvents_JobMetaDataEventHandler m_JobMetaDataDelegate;

        /// <summary>
        /// DeviceEvent_RemovedStorageObjectEventHandler
        /// </summary>
        public IDevFileServiceEvents_DeviceEvent_RemovedStorageObjectEventHandler m_DeviceEvent_RemovedStorageObjectDelegate;

        /// <summary>
        /// Direct_CreatedEventHandler
        /// </summary>
        public IDevFileServiceEvents_Direct_CreatedEventHandler m_Direct_CreatedDelegate;

        /// <summary>
        /// Direct_DeletedEventHandler
        /// </summary>
        public IDevFileServiceEvents_Direct_DeletedEventHandler m_Direct_DeletedDelegate;

        /// <summary>
        /// AddedStorageObjectEventHandler
        /// </summary>
        public IDevFileServiceEvents_AddedStorageObjectEventHandler m_AddedStorageObjectDelegate;

        /// <summary>
        /// Direct_UpdatedEventHandler
        /// </summary>
        public IDevFileServiceEvents_Direct_UpdatedEventHandler m_Direct_UpdatedDelegate;

        /// <summary>
        /// m_dwCookie
        /// </summary>
        public int m_dwCookie;
        /// <summary>
        /// Forwards a Listed callback with its job and file arguments unchanged; when
        /// m_ListedDelegate is null the callback is dropped and nothing is reported back to the
        /// caller.
        /// </summary>
        public void Listed(IJob a, IFileInfo b)
        {
            // This null test is what lets any subset of events stay unhandled; without it, an
            // unassigned field would make Invoke throw a NullReferenceException back into whatever
            // raised the event.
            if ((m_ListedDelegate != null))
            {
                // Invoke runs every handler in the delegate's invocation list in order, so several
                // handlers combined into the field all see the same arguments; an exception from a
                // handler is not caught here and propagates out of this method.
                m_ListedDelegate.Invoke(a, b);
                return;
            }
        }
        public void Created(IJob a, IFileInfo b)
        {
            if ((m_CreatedDelegate != null))
            {
                m_CreatedDelegate.Invoke(a, b);
                return;
            }
        }
        public void Deleted(IJob a, IFileInfo b)
        {
            if ((m_DeletedDelegate != null))
            {
                m_DeletedDelegate.Invoke(a, b);
                return;
            }
        }
        /// <summary>
        /// Unlike the file-based events, NameChanged passes two strings instead of a file info
        /// object; they are handed on in the same order, b before c.
        /// </summary>
        public void NameChanged(IJob a, string b, string c)
        {
            if ((m_NameChangedDelegate != null))
            {
                m_NameChangedDelegate.Invoke(a, b, c);
                return;
            }
        }
        public void AttributeChanged(IJob a, IFileInfo b)
        {
            if ((m_AttributeChangedDelegate != null))
            {
                m_AttributeChangedDelegate.Invoke(a, b);
                return;
            }
        }
        /// <summary>
        /// The job-only events ProgressChanged, JobStart, JobEnd and JobReady each take a single
        /// IJob and follow the same null-test-then-invoke pattern.
        /// </summary>
        public void ProgressChanged(IJob a)
        {
            if ((m_ProgressChangedDelegate != null))
            {
                m_ProgressChangedDelegate.Invoke(a);
                return;
            }
        }
        public void JobStart(IJob a)
        {
            if ((m_JobStartDelegate != null))
            {
                m_JobStartDelegate.Invoke(a);
                return;
            }
        }
        public void JobEnd(IJob a)
        {
            if ((m_JobEndDelegate != null))
            {
                m_JobEndDelegate.Invoke(a);
                return;
            }
        }
        public void JobReady(IJob a)
        {
            if ((m_JobReadyDelegate != null))
            {
                m_JobReadyDelegate.Invoke(a);
                return;
            }
        }
        /// <summary>
        /// Here the unsigned integer comes first and the job second, the reverse of the job-first
        /// order used by the other job events, and the delegate receives them in that order.
        /// </summary>
        public void JobIdle(uint a, IJob b)
        {
            if ((m_JobIdleDelegate != null))
            {
                m_JobIdleDelegate.Invoke(a, b);
                return;
            }
        }
        public void SyncListed(IJob a, IFileInfo b)
        {
            if ((m_SyncListedDelegate != null))
            {
                m_SyncListedDelegate.Invoke(a, b);
                return;
            }
        }
        public void SyncAcquired(IJob a, IFileInfo b)
        {
            if ((m_SyncAcquiredDelegate != null))
            {
                m_SyncAcquiredDelegate.Invoke(a, b);
                return;
            }
        }
        public void JobMetaData(IJob a, IMetaDataInfo b)
        {
            if ((m_JobMetaDataDelegate != null))
            {
                m_JobMetaDataDelegate.Invoke(a, b);
                return;
            }
        }
        /// <summary>
        /// Carries only an unsigned integer, with no job or file, and passes it through as
        /// received.
        /// </summary>
        public void DeviceEvent_RemovedStorageObject(uint a)
        {
            if ((m_DeviceEvent_RemovedStorageObjectDelegate != null))
            {
                m_DeviceEvent_RemovedStorageObjectDelegate.Invoke(a);
                return;
            }
        }
        /// <summary>
        /// The Direct_ events Direct_Created, Direct_Deleted and Direct_Updated take an unsigned
        /// integer in place of a job, alongside the file info.
        /// </summary>
        public void Direct_Created(uint a, IFileInfo b)
        {
            if ((m_Direct_CreatedDelegate != null))
            {
                m_Direct_CreatedDelegate.Invoke(a, b);
                return;
            }
        }
        public void Direct_Deleted(uint a, IFileInfo b)
        {
            if ((m_Direct_DeletedDelegate != null))
            {
                m_Direct_DeletedDelegate.Invoke(a, b);
                return;
            }
        }
        /// <summary>
        /// This is the only event whose sole argument is a string; a null or empty string is
        /// forwarded as is, since nothing here inspects it.
        /// </summary>
        public void AddedStorageObject(string a)
        {
            if ((m_AddedStorageObjectDelegate != null))
            {
                m_AddedStorageObjectDelegate.Invoke(a);
                return;
            }
        }
        public void Direct_Updated(uint a, IFileInfo b)
        {
            if ((m_Direct_UpdatedDelegate != null))
            {
                m_Direct_UpdatedDelegate.Invoke(a, b);
                return;
            }
        }
        /// <summary>
        /// Because the constructor is internal, it cannot be called from outside this assembly, so
        /// every instance is created by code inside it.
        /// </summary>
        internal IDevFileServiceEvents_SinkHelper()
        {
            // Setting every field explicitly leaves the helper in a state where each event method
            // is a no-op and the integer field reads zero until other code assigns them; no method
            // in this class reads or changes m_dwCookie.
            m_dwCookie = 0;
            m_ListedDelegate = null;
            m_CreatedDelegate = null;
            m_DeletedDelegate = null;
            m_NameChangedDelegate = null;
            m_AttributeChangedDelegate = null;
            m_ProgressChangedDelegate = null;
            m_JobStartDelegate = null;
            m_JobEndDelegate = null;
            m_JobReadyDelegate = null;
            m_JobIdleDelegate = null;
            m_SyncListedDelegate = null;
            m_SyncAcquiredDelegate = null;
            m_JobMetaDataDelegate = null;
            m_DeviceEvent_RemovedStorageObjectDelegate = null;
            m_Direct_CreatedDelegate = null;
            m_Direct_DeletedDelegate = null;
            m_AddedStorageObjectDelegate = null;
            m_Direct_UpdatedDelegate = null;
        }
    }
}
