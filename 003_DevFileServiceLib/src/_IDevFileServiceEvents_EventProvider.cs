/*
 * Exposes the service's outgoing COM notifications as .NET events by managing one connection point
 * on the container passed to the constructor. The connection point and the sink list are created
 * lazily by Init on the first subscription to any event, so constructing the provider makes no COM
 * calls. Each add creates its own sink helper, registers it with Advise and records the cookie.
 * Each remove finds the matching helper, unregisters it with Unadvise and drops it. All events
 * share the one list and connection point under a lock on the instance, and removing the last
 * helper of any kind releases the connection point, so a later add starts over through Init.
 */
namespace DevFileServiceLib
{
    using System;
    using System.Runtime.InteropServices;

    internal sealed partial class _IDevFileServiceEvents_EventProvider : _IDevFileServiceEvents_Event, IDisposable
    {
        /// <summary>
        /// Set by Init. It is null before the first subscription and again after the last helper is
        /// removed, and that null is what makes the next add call Init.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        /// <summary>
        /// Supplied at construction and kept for the provider's lifetime, so Init can look up the
        /// connection point again after a full release.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Holds the sink helpers for every event together, one per add. Its Count decides when the
        /// connection point is released. It is null exactly when m_ConnectionPoint is null, because
        /// Init and the release branches always set both fields together.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;

        #region IDisposable Members

        /// <summary>
        /// Runs the same cleanup as finalization, then tells the runtime not to finalize this
        /// object, so the garbage collector does not run that cleanup a second time.
        /// </summary>
        public void Dispose()
        {
            Finalize();
            // Suppression comes after the cleanup, so if Finalize throws, the object stays
            // registered for finalization.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The cleanup Dispose runs: unadvises every helper still registered and releases the
        /// connection point, putting the provider back in its just-constructed state.
        /// </summary>
        private void Finalize()
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                    return;

                foreach (_IDevFileServiceEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
                    m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);

                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                m_ConnectionPoint = null;
                m_aEventSinkHelpers = null;
            }
        }

        #endregion

        /// <summary>
        /// Only casts and stores the container. No connection point is looked up until the first
        /// handler is added.
        /// </summary>
        public _IDevFileServiceEvents_EventProvider(object ConnectionPointContainer)
        {
            // The cast throws InvalidCastException at construction if the object does not
            // implement IConnectionPointContainer. A null argument is stored as null and only
            // fails later, when Init calls through it.
            m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)ConnectionPointContainer;
        }

        /// <summary>
        /// Called under the instance lock from every add accessor whenever m_ConnectionPoint is
        /// null, so it runs on the first subscription and again after each full release.
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint tmp;
            // These 16 bytes form the identifier of the outgoing interface that the connection
            // point is looked up by. Changing any byte selects a different interface.
            Guid guid = new Guid(new byte[] { 0x71, 0xe2, 0x29, 0xbf, 0x72, 0x22, 0xe3, 0x4b, 0xa0, 0x78, 0x72, 0x5c, 0x48, 0x5d, 0x40, 0x9c });

            // If the container has no connection point for this identifier, the failure code
            // surfaces as an exception through interop. The add then fails before any helper is
            // created or stored.
            m_ConnectionPointContainer.FindConnectionPoint(ref guid, out tmp);
            this.m_ConnectionPoint = (System.Runtime.InteropServices.ComTypes.IConnectionPoint)tmp;
            // A fresh, empty list. Init only runs when m_ConnectionPoint is null, and the release
            // branches null both fields, so no live helper is discarded here.
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Each handler added gets its own sink and its own Advise cookie. Adding the same handler
        /// twice therefore registers two sinks and needs two removes.
        /// </summary>
        public event _IDevFileServiceEvents_ListedEventHandler Listed
        {
            add
            {
                // Every accessor of every event locks this same object. Init, Advise and the list
                // update therefore never interleave with another add or remove on this provider.
                lock (this)
                {
                    // Lazy setup. The first add to any event, or the first add after the last
                    // removal released the connection, creates the connection point and an empty
                    // list.
                    if (m_ConnectionPoint == null)
                        Init();

                    _IDevFileServiceEvents_SinkHelper sinkHelper = new _IDevFileServiceEvents_SinkHelper();
                    Int32 cookie;

                    // Advise registers the sink with the COM object and returns the cookie that
                    // Unadvise needs later. If it throws, nothing has been added to the list.
                    m_ConnectionPoint.Advise(sinkHelper, out cookie);
                    // The cookie is kept on the helper because the remove accessor reads it back
                    // from there to unregister this exact sink.
                    sinkHelper.m_dwCookie = cookie;
                    // Only this event's delegate field is assigned on the helper. That is how the
                    // remove accessors tell which event a helper was added for.
                    sinkHelper.m_ListedDelegate = value;
                    // The helper joins the shared list, so m_aEventSinkHelpers.Count counts
                    // subscriptions to all events, not just this one.
                    m_aEventSinkHelpers.Add(sinkHelper);
                }
            }
            remove
            {
                lock (this)
                {
                    // Null means nothing is subscribed or the connection was already released, so
                    // removing any handler does nothing.
                    if (m_aEventSinkHelpers == null)
                        return;

                    // Count is taken before removal. A value of 1 therefore means the helper about
                    // to be removed is the last one of any event.
                    Int32 count = m_aEventSinkHelpers.Count;
                    Int32 index;

                    // Linear search in order of subscription. A handler with no matching helper
                    // leaves the list and the COM registrations unchanged.
                    for (index = 0; index < count; ++index)
                    {
                        _IDevFileServiceEvents_SinkHelper sinkHelper =
                            (_IDevFileServiceEvents_SinkHelper)m_aEventSinkHelpers[index];

                        // Delegate.Equals matches on the same target and method, so a new delegate
                        // built from the same method and object still finds the helper. The add
                        // accessors of other events never assign this field, so their helpers are
                        // skipped by the null check.
                        if ((sinkHelper.m_ListedDelegate != null) && sinkHelper.m_ListedDelegate.Equals(value))
                        {
                            // Removing inside the loop works only because the loop breaks right
                            // after. If it continued, it would skip the element that shifted into
                            // this index.
                            m_aEventSinkHelpers.RemoveAt(index);
                            // Unadvise with the stored cookie ends only this sink's registration.
                            // Sinks added for the same or other events keep their own cookies.
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);

                            // Worked case: with helpers [Listed A, Created B], removing A sees
                            // count 2 and keeps the connection. Removing B then sees count 1 and
                            // releases it.
                            if (count == 1)
                            {
                                // Drops this provider's runtime callable wrapper reference to the
                                // connection point once no sink is registered on it.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);

                                // Clearing both fields puts the provider back in its
                                // just-constructed state, so the next add to any event runs Init
                                // again.
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }

                            // Stopping at the first match makes one remove undo exactly one add
                            // when the same handler was subscribed more than once.
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Created uses the same add and remove scheme as Listed and shares the helper list and
        /// connection point with it.
        /// </summary>
        public event _IDevFileServiceEvents_CreatedEventHandler Created
        {
            add
            {
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();

                    _IDevFileServiceEvents_SinkHelper sinkHelper = new _IDevFileServiceEvents_SinkHelper();
                    Int32 cookie;

                    m_ConnectionPoint.Advise(sinkHelper, out cookie);
                    sinkHelper.m_dwCookie = cookie;
                    // Because the handler goes into m_CreatedDelegate and no other field, only
                    // Created's remove accessor can find and unregister this helper.
                    sinkHelper.m_CreatedDelegate = value;
                    m_aEventSinkHelpers.Add(sinkHelper);
                }
            }
            remove
            {
                lock (this)
                {
                    // A remove before any add, or after everything was released, returns here
                    // without any COM call.
                    if (m_aEventSinkHelpers == null)
                        return;

                    Int32 count = m_aEventSinkHelpers.Count;
                    Int32 index;

                    for (index = 0; index < count; ++index)
                    {
                        _IDevFileServiceEvents_SinkHelper sinkHelper =
                            (_IDevFileServiceEvents_SinkHelper)m_aEventSinkHelpers[index];

                        if ((sinkHelper.m_CreatedDelegate != null) && sinkHelper.m_CreatedDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);

                            // Example: subscribe only Created, once. The list holds one helper and
                            // count is 1, so its removal both unadvises and releases the
                            // connection point.
                            if (count == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);

                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }

                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deleted shares the lock with every other event, so a Deleted add waits while another
        /// event's remove is releasing the connection point.
        /// </summary>
        public event _IDevFileServiceEvents_DeletedEventHandler Deleted
        {
            add
            {
                lock (this)
                {
                    // If another event's remove has just released the connection, this check sees
                    // null and Init finds the connection point anew.
                    if (m_ConnectionPoint == null)
                        Init();

                    _IDevFileServiceEvents_SinkHelper sinkHelper = new _IDevFileServiceEvents_SinkHelper();
                    Int32 cookie;

                    m_ConnectionPoint.Advise(sinkHelper, out cookie);
                    sinkHelper.m_dwCookie = cookie;
                    sinkHelper.m_DeletedDelegate = value;
                    m_aEventSinkHelpers.Add(sinkHelper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers == null)
                        return;

                    Int32 count = m_aEventSinkHelpers.Count;
                    Int32 index;

                    for (index = 0; index < count; ++index)
                    {
                        _IDevFileServiceEvents_SinkHelper sinkHelper =
                            (_IDevFileServiceEvents_SinkHelper)m_aEventSinkHelpers[index];

                        // The null check comes first because Equals is called on the stored
                        // delegate, and the add accessors of other events never assign this field.
                        if ((sinkHelper.m_DeletedDelegate != null) && sinkHelper.m_DeletedDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);

                            if (count == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);

                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }

                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adding a NameChanged handler registers one more sink on the shared connection point.
        /// Removing it unregisters the first sink whose NameChanged handler equals the one given.
        /// </summary>
        public event _IDevFileServiceEvents_NameChangedEventHandler NameChanged
        {
            add
            {
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();

                    _IDevFileServiceEvents_SinkHelper sinkHelper = new _IDevFileServiceEvents_SinkHelper();
                    Int32 cookie;

                    m_ConnectionPoint.Advise(sinkHelper, out cookie);
                    sinkHelper.m_dwCookie = cookie;
                    sinkHelper.m_NameChangedDelegate = value;
                    m_aEventSinkHelpers.Add(sinkHelper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers == null)
                        return;

                    // Example: with three helpers and the match at index 2, RemoveAt(2) leaves
                    // two, count stays 3, and the connection is kept.
                    Int32 count = m_aEventSinkHelpers.Count;
                    Int32 index;

                    for (index = 0; index < count; ++index)
                    {
                        _IDevFileServiceEvents_SinkHelper sinkHelper =
                            (_IDevFileServiceEvents_SinkHelper)m_aEventSinkHelpers[index];

                        if ((sinkHelper.m_NameChangedDelegate != null) && sinkHelper.m_NameChangedDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);

                            if (count == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);

                                // After this, m_aEventSinkHelpers is also set to null, so a second
                                // remove of the same handler stops at the null check.
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }

                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For AttributeChanged, removing a handler that was never added runs the loop to its end
        /// with no COM call and no change to the list.
        /// </summary>
        public event _IDevFileServiceEvents_AttributeChangedEventHandler AttributeChanged
        {
            add
            {
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();

                    _IDevFileServiceEvents_SinkHelper sinkHelper = new _IDevFileServiceEvents_SinkHelper();
                    Int32 cookie;

                    // Each Advise on the connection point yields its own cookie, which is why the
                    // cookie is stored per helper rather than once per event.
                    m_ConnectionPoint.Advise(sinkHelper, out cookie);
                    sinkHelper.m_dwCookie = cookie;
                    sinkHelper.m_AttributeChangedDelegate = value;
                    m_aEventSinkHelpers.Add(sinkHelper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers == null)
                        return;

                    Int32 count = m_aEventSinkHelpers.Count;
                    Int32 index;

                    for (index = 0; index < count; ++index)
                    {
                        _IDevFileServiceEvents_SinkHelper sinkHelper =
                            (_IDevFileServiceEvents_SinkHelper)m_aEventSinkHelpers[index];

                        if ((sinkHelper.m_AttributeChangedDelegate != null) && sinkHelper.m_AttributeChangedDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);

                            // Releasing happens only on the match that empties the list. Removing
                            // a handler that was never added cannot trigger it even when count is
                            // 1.
                            if (count == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);

                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }

                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ProgressChanged uses one sink per added handler, so n handlers mean n registered sinks
        /// on the connection point.
        /// </summary>
        public event _IDevFileServiceEvents_ProgressChangedEventHandler ProgressChanged
        {
            add
            {
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();

                    _IDevFileServiceEvents_SinkHelper sinkHelper = new _IDevFileServiceEvents_SinkHelper();
                    Int32 cookie;

                    // On this path m_ConnectionPoint is non-null here, either from an earlier add
                    // or from the Init call just above.
                    m_ConnectionPoint.Advise(sinkHelper, out cookie);
                    sinkHelper.m_dwCookie = cookie;
                    sinkHelper.m_ProgressChangedDelegate = value;
                    m_aEventSinkHelpers.Add(sinkHelper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers == null)
                        return;

                    Int32 count = m_aEventSinkHelpers.Count;
                    Int32 index;

                    for (index = 0; index < count; ++index)
                    {
                        _IDevFileServiceEvents_SinkHelper sinkHelper =
                            (_IDevFileServiceEvents_SinkHelper)m_aEventSinkHelpers[index];

                        if ((sinkHelper.m_ProgressChangedDelegate != null) && sinkHelper.m_ProgressChangedDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);

                            if (count == 1)
                            {
                                // After this release, every remove returns at the null check until
                                // another add runs Init.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);

                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }

                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A JobStart helper counts toward the same total that keeps the connection alive for every
        /// other event.
        /// </summary>
        public event _IDevFileServiceEvents_JobStartEventHandler JobStart
        {
            add
            {
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();

                    _IDevFileServiceEvents_SinkHelper sinkHelper = new _IDevFileServiceEvents_SinkHelper();
                    Int32 cookie;

                    m_ConnectionPoint.Advise(sinkHelper, out cookie);
                    sinkHelper.m_dwCookie = cookie;
                    sinkHelper.m_JobStartDelegate = value;
                    m_aEventSinkHelpers.Add(sinkHelper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers == null)
                        return;

                    // Count includes helpers of every event, so removing the only JobStart handler
                    // does not release the connection while other events still have handlers.
                    Int32 count = m_aEventSinkHelpers.Count;
                    Int32 index;

                    for (index = 0; index < count; ++index)
                    {
                        _IDevFileServiceEvents_SinkHelper sinkHelper =
                            (_IDevFileServiceEvents_SinkHelper)m_aEventSinkHelpers[index];

                        if ((sinkHelper.m_JobStartDelegate != null) && sinkHelper.m_JobStartDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            // Unadvise follows RemoveAt. The local variable still references the
                            // helper, so its cookie remains readable.
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);

                            if (count == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);

                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }

                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// JobEnd registers and unregisters sinks exactly as the accessors above do, on the same
        /// connection point.
        /// </summary>
        public event _IDevFileServiceEvents_JobEndEventHandler JobEnd
        {
            add
            {
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();

                    _IDevFileServiceEvents_SinkHelper sinkHelper = new _IDevFileServiceEvents_SinkHelper();
                    Int32 cookie;

                    m_ConnectionPoint.Advise(sinkHelper, out cookie);
                    sinkHelper.m_dwCookie = cookie;
                    // Assigned after Advise has returned, still inside the lock, so the helper and
                    // its cookie are complete before it is added to the list.
                    sinkHelper.m_JobEndDelegate = value;
                    m_aEventSinkHelpers.Add(sinkHelper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers == null)
                        return;

                    Int32 count = m_aEventSinkHelpers.Count;
                    Int32 index;

                    for (index = 0; index < count; ++index)
                    {
                        _IDevFileServiceEvents_SinkHelper sinkHelper =
                            (_IDevFileServiceEvents_SinkHelper)m_aEventSinkHelpers[index];

                        // Matching uses equality, not reference identity, so a second delegate
                        // instance for the same method and target removes the earlier
                        // subscription.
                        if ((sinkHelper.m_JobEndDelegate != null) && sinkHelper.m_JobEndDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);

                            if (count == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);

                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }

                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// JobReady subscriptions live in the shared list alongside every other event's helpers.
        /// </summary>
        public event _IDevFileServiceEvents_JobReadyEventHandler JobReady
        {
            add
            {
                lock (this)
                {
                    // Recreates the connection point and list when a previous full release left
                    // them null.
                    if (m_ConnectionPoint == null)
                        Init();

                    _IDevFileServiceEvents_SinkHelper sinkHelper = new _IDevFileServiceEvents_SinkHelper();
                    Int32 cookie;

                    m_ConnectionPoint.Advise(sinkHelper, out cookie);
                    sinkHelper.m_dwCookie = cookie;
                    sinkHelper.m_JobReadyDelegate = value;
                    m_aEventSinkHelpers.Add(sinkHelper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers == null)
                        return;

                    Int32 count = m_aEventSinkHelpers.Count;
                    Int32 index;

                    for (index = 0; index < count; ++index)
                    {
                        _IDevFileServiceEvents_SinkHelper sinkHelper =
                            (_IDevFileServiceEvents_SinkHelper)m_aEventSinkHelpers[index];

                        if ((sinkHelper.m_JobReadyDelegate != null) && sinkHelper.m_JobReadyDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);

                            // Example: helpers [JobReady X, JobIdle Y]. Removing X sees count 2,
                            // so the connection stays for Y.
                            if (count == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);

                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }

                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// JobIdle handlers each get their own sink, unregistered individually by cookie on
        /// removal.
        /// </summary>
        public event _IDevFileServiceEvents_JobIdleEventHandler JobIdle
        {
            add
            {
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();

                    _IDevFileServiceEvents_SinkHelper sinkHelper = new _IDevFileServiceEvents_SinkHelper();
                    Int32 cookie;

                    m_ConnectionPoint.Advise(sinkHelper, out cookie);
                    sinkHelper.m_dwCookie = cookie;
                    sinkHelper.m_JobIdleDelegate = value;
                    m_aEventSinkHelpers.Add(sinkHelper);
                }
            }
            remove
            {
                lock (this)
                {
                    // A null list here also covers the case where the provider was never
                    // subscribed to at all.
                    if (m_aEventSinkHelpers == null)
                        return;

                    Int32 count = m_aEventSinkHelpers.Count;
                    Int32 index;

                    for (index = 0; index < count; ++index)
                    {
                        _IDevFileServiceEvents_SinkHelper sinkHelper =
                            (_IDevFileServiceEvents_SinkHelper)m_aEventSinkHelpers[index];

                        if ((sinkHelper.m_JobIdleDelegate != null) && sinkHelper.m_JobIdleDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);

                            // This is the only place besides the other events' remove accessors
                            // where the connection point is released and cleared.
                            if (count == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);

                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }

                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// SyncListed follows the shared add and remove pattern, keyed on m_SyncListedDelegate.
        /// </summary>
        public event _IDevFileServiceEvents_SyncListedEventHandler SyncListed
        {
            add
            {
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();

                    _IDevFileServiceEvents_SinkHelper sinkHelper = new _IDevFileServiceEvents_SinkHelper();
                    Int32 cookie;

                    m_ConnectionPoint.Advise(sinkHelper, out cookie);
                    sinkHelper.m_dwCookie = cookie;
                    sinkHelper.m_SyncListedDelegate = value;
                    // Each added handler appends one entry, so the list's length equals the number
                    // of outstanding adds across all events.
                    m_aEventSinkHelpers.Add(sinkHelper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers == null)
                        return;

                    Int32 count = m_aEventSinkHelpers.Count;
                    Int32 index;

                    for (index = 0; index < count; ++index)
                    {
                        _IDevFileServiceEvents_SinkHelper sinkHelper =
                            (_IDevFileServiceEvents_SinkHelper)m_aEventSinkHelpers[index];

                        if ((sinkHelper.m_SyncListedDelegate != null) && sinkHelper.m_SyncListedDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);

                            // With other events still subscribed, count exceeds 1 and only this
                            // sink is unadvised.
                            if (count == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);

                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }

                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// SyncAcquired registers one sink per handler on the connection point that Init found.
        /// </summary>
        public event _IDevFileServiceEvents_SyncAcquiredEventHandler SyncAcquired
        {
            add
            {
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();

                    _IDevFileServiceEvents_SinkHelper sinkHelper = new _IDevFileServiceEvents_SinkHelper();
                    Int32 cookie;

                    m_ConnectionPoint.Advise(sinkHelper, out cookie);
                    sinkHelper.m_dwCookie = cookie;
                    sinkHelper.m_SyncAcquiredDelegate = value;
                    m_aEventSinkHelpers.Add(sinkHelper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers == null)
                        return;

                    Int32 count = m_aEventSinkHelpers.Count;
                    Int32 index;

                    for (index = 0; index < count; ++index)
                    {
                        _IDevFileServiceEvents_SinkHelper sinkHelper =
                            (_IDevFileServiceEvents_SinkHelper)m_aEventSinkHelpers[index];

                        // Only helpers whose SyncAcquired field was set by this event's add
                        // accessor can match here.
                        if ((sinkHelper.m_SyncAcquiredDelegate != null) && sinkHelper.m_SyncAcquiredDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);

                            if (count == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);

                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }

                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// JobMetaData shares the same lifetime rules: Init on first need, release when the last
        /// helper of any event goes.
        /// </summary>
        public event _IDevFileServiceEvents_JobMetaDataEventHandler JobMetaData
        {
            add
            {
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();

                    _IDevFileServiceEvents_SinkHelper sinkHelper = new _IDevFileServiceEvents_SinkHelper();
                    Int32 cookie;

                    m_ConnectionPoint.Advise(sinkHelper, out cookie);
                    sinkHelper.m_dwCookie = cookie;
                    sinkHelper.m_JobMetaDataDelegate = value;
                    m_aEventSinkHelpers.Add(sinkHelper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers == null)
                        return;

                    Int32 count = m_aEventSinkHelpers.Count;
                    Int32 index;

                    for (index = 0; index < count; ++index)
                    {
                        _IDevFileServiceEvents_SinkHelper sinkHelper =
                            (_IDevFileServiceEvents_SinkHelper)m_aEventSinkHelpers[index];

                        if ((sinkHelper.m_JobMetaDataDelegate != null) && sinkHelper.m_JobMetaDataDelegate.Equals(value))
                        {
                            // The entry is dropped from the list before Unadvise, and both happen
                            // while the lock is held.
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);

                            if (count == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);

                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }

                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// DeviceEvent_RemovedStorageObject is subscribed and unsubscribed through the same
        /// per-handler sink scheme.
        /// </summary>
        public event _IDevFileServiceEvents_DeviceEvent_RemovedStorageObjectEventHandler DeviceEvent_RemovedStorageObject
        {
            add
            {
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();

                    _IDevFileServiceEvents_SinkHelper sinkHelper = new _IDevFileServiceEvents_SinkHelper();
                    Int32 cookie;

                    m_ConnectionPoint.Advise(sinkHelper, out cookie);
                    sinkHelper.m_dwCookie = cookie;
                    // Stored in this event's own delegate field, so removals for other events
                    // never unregister this helper.
                    sinkHelper.m_DeviceEvent_RemovedStorageObjectDelegate = value;
                    m_aEventSinkHelpers.Add(sinkHelper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers == null)
                        return;

                    Int32 count = m_aEventSinkHelpers.Count;
                    Int32 index;

                    for (index = 0; index < count; ++index)
                    {
                        _IDevFileServiceEvents_SinkHelper sinkHelper =
                            (_IDevFileServiceEvents_SinkHelper)m_aEventSinkHelpers[index];

                        if ((sinkHelper.m_DeviceEvent_RemovedStorageObjectDelegate != null) && sinkHelper.m_DeviceEvent_RemovedStorageObjectDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);

                            if (count == 1)
                            {
                                // Reached only when this removal empties the shared list. Both
                                // fields are cleared right after.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);

                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }

                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Direct_Created handlers are registered one sink each on the shared connection point.
        /// </summary>
        public event _IDevFileServiceEvents_Direct_CreatedEventHandler Direct_Created
        {
            add
            {
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();

                    _IDevFileServiceEvents_SinkHelper sinkHelper = new _IDevFileServiceEvents_SinkHelper();
                    Int32 cookie;

                    m_ConnectionPoint.Advise(sinkHelper, out cookie);
                    sinkHelper.m_dwCookie = cookie;
                    sinkHelper.m_Direct_CreatedDelegate = value;
                    m_aEventSinkHelpers.Add(sinkHelper);
                }
            }
            remove
            {
                lock (this)
                {
                    // Guard for removal with no active subscriptions. Returns without touching the
                    // connection point.
                    if (m_aEventSinkHelpers == null)
                        return;

                    Int32 count = m_aEventSinkHelpers.Count;
                    Int32 index;

                    for (index = 0; index < count; ++index)
                    {
                        _IDevFileServiceEvents_SinkHelper sinkHelper =
                            (_IDevFileServiceEvents_SinkHelper)m_aEventSinkHelpers[index];

                        if ((sinkHelper.m_Direct_CreatedDelegate != null) && sinkHelper.m_Direct_CreatedDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);

                            if (count == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);

                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }

                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Direct_Deleted uses the same lock, list and connection point as every other event here.
        /// </summary>
        public event _IDevFileServiceEvents_Direct_DeletedEventHandler Direct_Deleted
        {
            add
            {
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();

                    _IDevFileServiceEvents_SinkHelper sinkHelper = new _IDevFileServiceEvents_SinkHelper();
                    Int32 cookie;

                    m_ConnectionPoint.Advise(sinkHelper, out cookie);
                    sinkHelper.m_dwCookie = cookie;
                    sinkHelper.m_Direct_DeletedDelegate = value;
                    m_aEventSinkHelpers.Add(sinkHelper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers == null)
                        return;

                    Int32 count = m_aEventSinkHelpers.Count;
                    Int32 index;

                    for (index = 0; index < count; ++index)
                    {
                        _IDevFileServiceEvents_SinkHelper sinkHelper =
                            (_IDevFileServiceEvents_SinkHelper)m_aEventSinkHelpers[index];

                        // Skips helpers added for other events, whose Direct_Deleted field was
                        // never assigned by an add accessor.
                        if ((sinkHelper.m_Direct_DeletedDelegate != null) && sinkHelper.m_Direct_DeletedDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);

                            if (count == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);

                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }

                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// AddedStorageObject registers a fresh sink per handler, so duplicate subscriptions are
        /// tracked separately.
        /// </summary>
        public event _IDevFileServiceEvents_AddedStorageObjectEventHandler AddedStorageObject
        {
            add
            {
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();

                    _IDevFileServiceEvents_SinkHelper sinkHelper = new _IDevFileServiceEvents_SinkHelper();
                    Int32 cookie;

                    m_ConnectionPoint.Advise(sinkHelper, out cookie);
                    sinkHelper.m_dwCookie = cookie;
                    sinkHelper.m_AddedStorageObjectDelegate = value;
                    m_aEventSinkHelpers.Add(sinkHelper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers == null)
                        return;

                    Int32 count = m_aEventSinkHelpers.Count;
                    Int32 index;

                    for (index = 0; index < count; ++index)
                    {
                        _IDevFileServiceEvents_SinkHelper sinkHelper =
                            (_IDevFileServiceEvents_SinkHelper)m_aEventSinkHelpers[index];

                        if ((sinkHelper.m_AddedStorageObjectDelegate != null) && sinkHelper.m_AddedStorageObjectDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);

                            // Example: if AddedStorageObject holds the last remaining helper,
                            // count is 1, and its removal releases the connection point for the
                            // whole provider.
                            if (count == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);

                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }

                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Direct_Updated is the last event sharing the connection point. Its handlers follow the
        /// same add and remove rules.
        /// </summary>
        public event _IDevFileServiceEvents_Direct_UpdatedEventHandler Direct_Updated
        {
            add
            {
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();

                    _IDevFileServiceEvents_SinkHelper sinkHelper = new _IDevFileServiceEvents_SinkHelper();
                    Int32 cookie;

                    m_ConnectionPoint.Advise(sinkHelper, out cookie);
                    sinkHelper.m_dwCookie = cookie;
                    sinkHelper.m_Direct_UpdatedDelegate = value;
                    // Adding to the shared list keeps the connection alive until this helper is
                    // removed again.
                    m_aEventSinkHelpers.Add(sinkHelper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers == null)
                        return;

                    Int32 count = m_aEventSinkHelpers.Count;
                    Int32 index;

                    for (index = 0; index < count; ++index)
                    {
                        _IDevFileServiceEvents_SinkHelper sinkHelper =
                            (_IDevFileServiceEvents_SinkHelper)m_aEventSinkHelpers[index];

                        if ((sinkHelper.m_Direct_UpdatedDelegate != null) && sinkHelper.m_Direct_UpdatedDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);

                            // When this removal empties the list, the connection point is released
                            // and both fields are cleared, so any later add to any event starts
                            // again from Init.
                            if (count == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);

                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }

                            break;
                        }
                    }
                }
            }
        }
    }
}
