/*
 * Connects .NET event subscriptions to a COM connection point. Each add_ method wraps the caller's
 * delegate in a new sink helper, registers that helper with the connection point through Advise
 * and keeps the cookie that comes back. Each remove_ method finds the first helper holding an
 * equal delegate, unregisters it with Unadvise and drops it from the list. The constructor only
 * stores the wrapped object as a connection point container. The connection point is looked up on
 * the first add and released again when the last registered helper is removed, so subscriptions
 * can go from empty to active and back. All events share one helper list, one connection point and
 * one lock on the instance.
 */
namespace DevFileServiceLib
{
	using System;
	using System.Collections;
	using System.Runtime.InteropServices;
	using System.Runtime.InteropServices.ComTypes;
	using System.Security.Permissions;

	internal sealed partial class IDevFileServiceEvents_EventProvider : IDevFileServiceEvents_Event, IDisposable
	{
		// local variables
		private IConnectionPointContainer m_ConnectionPointContainer;
		/// <summary>
		/// Holds one sink helper per live subscription, for every event kind. Each helper has
		/// exactly one delegate field set, plus the cookie needed to unregister it. The list is
		/// null before the first add and again after the last remove, and the remove_ methods read
		/// that as nothing to remove.
		/// </summary>
		private ArrayList m_aEventSinkHelpers;
		/// <summary>
		/// Connection point for the event interface, found by Init. Null means it has not been
		/// looked up yet or has already been released, and every add_ method checks it to decide
		/// whether Init must run first.
		/// </summary>
		private IConnectionPoint m_ConnectionPoint;

		/// <summary>
		/// Looks up the connection point and creates an empty helper list. It relies on the
		/// constructor having stored the container, and it is only called under the instance lock
		/// from an add_ method. If FindConnectionPoint fails, the COM failure is raised as an
		/// exception before either field is assigned, so the provider stays uninitialised and the
		/// next add tries again.
		/// </summary>
		private void Init()
		{
			IConnectionPoint tempConnectionPoint = null;

			// Identifier of the outgoing event interface requested from the container. Every
			// helper passed to Advise is registered against the connection point for this
			// interface.
			Guid tempGuid = new Guid(0xee03df7b, 0xc160, 
				0x4cb2, 0x9f, 0xd3, 0xd5, 0x69, 0x98, 0x78, 0xc3, 0xb4);
			// Throws if the container does not offer this interface.
			m_ConnectionPointContainer.FindConnectionPoint(ref tempGuid, out tempConnectionPoint);

			m_ConnectionPoint = (IConnectionPoint) tempConnectionPoint;
			// A new list is created only here, and this line is reached only while the connection
			// point is null.
			m_aEventSinkHelpers = new ArrayList();
		}

		/// <summary>
		/// Custom event code for Listed.
		/// </summary>
		public void add_Listed(IDevFileServiceEvents_ListedEventHandler handler)
		{
			// Locks the instance so that concurrent adds and removes, for this event and every
			// other, see one consistent connection point and helper list.
			lock(this)
			{
				// True on the very first subscription, and again after the last one was removed,
				// because the remove_ methods null the connection point at that moment.
				if (m_ConnectionPoint == null) 
				{
					Init();
				}
				// Every subscription gets its own helper and its own COM registration, even when
				// the same handler is added twice. Two adds of one handler give two helpers and
				// two cookies, and each needs its own remove.
				IDevFileServiceEvents_SinkHelper tempSinkHelper = new IDevFileServiceEvents_SinkHelper();
				int tempCookie;
				
				// Registers the helper as an event sink, and the component returns a cookie that
				// identifies this registration. If Advise throws, the helper is never added to the
				// list.
				m_ConnectionPoint.Advise(tempSinkHelper, out tempCookie);
				// The cookie is kept on the helper because Unadvise needs exactly this value to
				// end this registration.
				tempSinkHelper.m_dwCookie = tempCookie;
				// Only the Listed field is set. The other delegate fields stay null, which is how
				// the remove_ methods for other events skip this helper.
				tempSinkHelper.m_ListedDelegate = handler;

				m_aEventSinkHelpers.Add(tempSinkHelper);
			}
		}
		/// <summary>
		/// Ends the first subscription whose Listed delegate equals the given one, scanning helpers
		/// in the order they were added.
		/// </summary>
		public void remove_Listed(IDevFileServiceEvents_ListedEventHandler handler)
		{
			lock(this)
			{
				// A null list means nothing was ever added, or the last subscription was already
				// removed, so the call does nothing. A handler with no match likewise changes
				// nothing.
				if (m_aEventSinkHelpers == null)
				{
					return;
				}
				// tempCount is the size before any removal and does not change. The loop breaks
				// right after a removal, so it never reads past the shortened list.
				int tempCount = m_aEventSinkHelpers.Count, tempIndex = 0;
				while (tempIndex < tempCount)
				{
					IDevFileServiceEvents_SinkHelper tempSinkHelper = (IDevFileServiceEvents_SinkHelper) m_aEventSinkHelpers[tempIndex];
					// Delegate equality compares target and method, so a new delegate built from
					// the same object and method matches one added earlier. Helpers for other
					// events fail the null check.
					if (tempSinkHelper.m_ListedDelegate != null && tempSinkHelper.m_ListedDelegate.Equals(handler))
					{
						m_aEventSinkHelpers.RemoveAt(tempIndex);
						// Unadvise uses the stored cookie, so only this helper's registration
						// ends. Other helpers, for this event or others, stay registered.
						m_ConnectionPoint.Unadvise(tempSinkHelper.m_dwCookie);
                        // Tests the count taken before removal. A value of 1 means this was the
                        // last helper: one Listed subscriber removed leaves zero, so the
                        // connection point is released and both fields are nulled. With 2 helpers
                        // the count is 2 and nothing is released.
                        if (tempCount <= 1)
                        {
                            // Releases this wrapper's reference to the connection point. The next
                            // add_ call finds the field null and runs Init to look it up again.
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
						// Stops after the first match, so one call removes one subscription even
						// when the same handler was added several times.
						break;
					}
					tempIndex++;
				}
			}
		}

		/// <summary>
		/// The interface's event: += and -= go to the add_ and remove_ methods above.
		/// </summary>
		event IDevFileServiceEvents_ListedEventHandler IDevFileServiceEvents_Event.Listed
		{
			add
			{
				add_Listed(value);
			}
			remove
			{
				remove_Listed(value);
			}
		}

		/// <summary>
		/// Custom event code for Created.
		/// </summary>
		public void add_Created(IDevFileServiceEvents_CreatedEventHandler handler)
		{
			lock(this)
			{
				if (m_ConnectionPoint == null) 
				{
					Init();
				}
				IDevFileServiceEvents_SinkHelper tempSinkHelper = new IDevFileServiceEvents_SinkHelper();
				int tempCookie;
				
				m_ConnectionPoint.Advise(tempSinkHelper, out tempCookie);
				tempSinkHelper.m_dwCookie = tempCookie;
				// Ties this helper to Created only. A handler subscribed to both Created and
				// Direct_Created gets two separate helpers and two registrations.
				tempSinkHelper.m_CreatedDelegate = handler;

				m_aEventSinkHelpers.Add(tempSinkHelper);
			}
		}
		public void remove_Created(IDevFileServiceEvents_CreatedEventHandler handler)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers == null)
				{
					return;
				}
				int tempCount = m_aEventSinkHelpers.Count, tempIndex = 0;
				while (tempIndex < tempCount)
				{
					IDevFileServiceEvents_SinkHelper tempSinkHelper = (IDevFileServiceEvents_SinkHelper) m_aEventSinkHelpers[tempIndex];
					// Compares only the Created delegate, so removing a handler here leaves its
					// subscriptions to other events in place.
					if (tempSinkHelper.m_CreatedDelegate != null && tempSinkHelper.m_CreatedDelegate.Equals(handler))
					{
						m_aEventSinkHelpers.RemoveAt(tempIndex);
						m_ConnectionPoint.Unadvise(tempSinkHelper.m_dwCookie);
                        if (tempCount <= 1)
                        {
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
						break;
					}
					tempIndex++;
				}
			}
		}

		/// <summary>
		/// The interface's event: += and -= go to the add_ and remove_ methods above.
		/// </summary>
		event IDevFileServiceEvents_CreatedEventHandler IDevFileServiceEvents_Event.Created
		{
			add
			{
				add_Created(value);
			}
			remove
			{
				remove_Created(value);
			}
		}

		/// <summary>
		/// Custom event code for Deleted.
		/// </summary>
		public void add_Deleted(IDevFileServiceEvents_DeletedEventHandler handler)
		{
			lock(this)
			{
				if (m_ConnectionPoint == null) 
				{
					Init();
				}
				IDevFileServiceEvents_SinkHelper tempSinkHelper = new IDevFileServiceEvents_SinkHelper();
				int tempCookie;
				
				// Each Advise is a separate registration with the component. With N subscriptions
				// across all events the component holds N sinks; for example, one Listed and one
				// Deleted subscription make two.
				m_ConnectionPoint.Advise(tempSinkHelper, out tempCookie);
				tempSinkHelper.m_dwCookie = tempCookie;
				tempSinkHelper.m_DeletedDelegate = handler;

				m_aEventSinkHelpers.Add(tempSinkHelper);
			}
		}
		public void remove_Deleted(IDevFileServiceEvents_DeletedEventHandler handler)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers == null)
				{
					return;
				}
				int tempCount = m_aEventSinkHelpers.Count, tempIndex = 0;
				while (tempIndex < tempCount)
				{
					IDevFileServiceEvents_SinkHelper tempSinkHelper = (IDevFileServiceEvents_SinkHelper) m_aEventSinkHelpers[tempIndex];
					if (tempSinkHelper.m_DeletedDelegate != null && tempSinkHelper.m_DeletedDelegate.Equals(handler))
					{
						m_aEventSinkHelpers.RemoveAt(tempIndex);
						m_ConnectionPoint.Unadvise(tempSinkHelper.m_dwCookie);
                        // With one Listed and one Deleted subscriber, removing Deleted sees
                        // tempCount 2 and keeps the connection point for Listed. Removing Listed
                        // afterwards sees 1 and releases it.
                        if (tempCount <= 1)
                        {
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
						break;
					}
					tempIndex++;
				}
			}
		}

		/// <summary>
		/// The interface's event: += and -= go to the add_ and remove_ methods above.
		/// </summary>
		event IDevFileServiceEvents_DeletedEventHandler IDevFileServiceEvents_Event.Deleted
		{
			add
			{
				add_Deleted(value);
			}
			remove
			{
				remove_Deleted(value);
			}
		}

		/// <summary>
		/// Custom event code for NameChanged.
		/// </summary>
		public void add_NameChanged(IDevFileServiceEvents_NameChangedEventHandler handler)
		{
			lock(this)
			{
				// After a final remove has nulled the connection point, this reruns Init. Init
				// asks the stored container again and starts a new, empty list.
				if (m_ConnectionPoint == null) 
				{
					Init();
				}
				IDevFileServiceEvents_SinkHelper tempSinkHelper = new IDevFileServiceEvents_SinkHelper();
				int tempCookie;
				
				m_ConnectionPoint.Advise(tempSinkHelper, out tempCookie);
				tempSinkHelper.m_dwCookie = tempCookie;
				tempSinkHelper.m_NameChangedDelegate = handler;

				m_aEventSinkHelpers.Add(tempSinkHelper);
			}
		}
		public void remove_NameChanged(IDevFileServiceEvents_NameChangedEventHandler handler)
		{
			lock(this)
			{
				// Returns early on a null list. A remove before any add, or a second remove of the
				// only handler, therefore never touches the null connection point.
				if (m_aEventSinkHelpers == null)
				{
					return;
				}
				int tempCount = m_aEventSinkHelpers.Count, tempIndex = 0;
				while (tempIndex < tempCount)
				{
					IDevFileServiceEvents_SinkHelper tempSinkHelper = (IDevFileServiceEvents_SinkHelper) m_aEventSinkHelpers[tempIndex];
					if (tempSinkHelper.m_NameChangedDelegate != null && tempSinkHelper.m_NameChangedDelegate.Equals(handler))
					{
						m_aEventSinkHelpers.RemoveAt(tempIndex);
						m_ConnectionPoint.Unadvise(tempSinkHelper.m_dwCookie);
                        if (tempCount <= 1)
                        {
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
						break;
					}
					tempIndex++;
				}
			}
		}

		/// <summary>
		/// The interface's event: += and -= go to the add_ and remove_ methods above.
		/// </summary>
		event IDevFileServiceEvents_NameChangedEventHandler IDevFileServiceEvents_Event.NameChanged
		{
			add
			{
				add_NameChanged(value);
			}
			remove
			{
				remove_NameChanged(value);
			}
		}

		/// <summary>
		/// Custom event code for AttributeChanged.
		/// </summary>
		public void add_AttributeChanged(IDevFileServiceEvents_AttributeChangedEventHandler handler)
		{
			lock(this)
			{
				if (m_ConnectionPoint == null) 
				{
					Init();
				}
				IDevFileServiceEvents_SinkHelper tempSinkHelper = new IDevFileServiceEvents_SinkHelper();
				int tempCookie;
				
				m_ConnectionPoint.Advise(tempSinkHelper, out tempCookie);
				tempSinkHelper.m_dwCookie = tempCookie;
				tempSinkHelper.m_AttributeChangedDelegate = handler;

				// Appending keeps helpers in subscription order, which is the order the remove_
				// methods search.
				m_aEventSinkHelpers.Add(tempSinkHelper);
			}
		}
		public void remove_AttributeChanged(IDevFileServiceEvents_AttributeChangedEventHandler handler)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers == null)
				{
					return;
				}
				int tempCount = m_aEventSinkHelpers.Count, tempIndex = 0;
				while (tempIndex < tempCount)
				{
					IDevFileServiceEvents_SinkHelper tempSinkHelper = (IDevFileServiceEvents_SinkHelper) m_aEventSinkHelpers[tempIndex];
					// A null handler never matches, because the stored delegate must be non-null
					// and a delegate's Equals returns false for null.
					if (tempSinkHelper.m_AttributeChangedDelegate != null && tempSinkHelper.m_AttributeChangedDelegate.Equals(handler))
					{
						m_aEventSinkHelpers.RemoveAt(tempIndex);
						m_ConnectionPoint.Unadvise(tempSinkHelper.m_dwCookie);
                        if (tempCount <= 1)
                        {
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
						break;
					}
					tempIndex++;
				}
			}
		}

		/// <summary>
		/// The interface's event: += and -= go to the add_ and remove_ methods above.
		/// </summary>
		event IDevFileServiceEvents_AttributeChangedEventHandler IDevFileServiceEvents_Event.AttributeChanged
		{
			add
			{
				add_AttributeChanged(value);
			}
			remove
			{
				remove_AttributeChanged(value);
			}
		}

		/// <summary>
		/// Custom event code for ProgressChanged.
		/// </summary>
		public void add_ProgressChanged(IDevFileServiceEvents_ProgressChangedEventHandler handler)
		{
			lock(this)
			{
				if (m_ConnectionPoint == null) 
				{
					Init();
				}
				IDevFileServiceEvents_SinkHelper tempSinkHelper = new IDevFileServiceEvents_SinkHelper();
				int tempCookie;
				
				m_ConnectionPoint.Advise(tempSinkHelper, out tempCookie);
				// The cookie is stored before the helper joins the list, so every helper in the
				// list carries the cookie for its later Unadvise.
				tempSinkHelper.m_dwCookie = tempCookie;
				tempSinkHelper.m_ProgressChangedDelegate = handler;

				m_aEventSinkHelpers.Add(tempSinkHelper);
			}
		}
		public void remove_ProgressChanged(IDevFileServiceEvents_ProgressChangedEventHandler handler)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers == null)
				{
					return;
				}
				int tempCount = m_aEventSinkHelpers.Count, tempIndex = 0;
				while (tempIndex < tempCount)
				{
					IDevFileServiceEvents_SinkHelper tempSinkHelper = (IDevFileServiceEvents_SinkHelper) m_aEventSinkHelpers[tempIndex];
					if (tempSinkHelper.m_ProgressChangedDelegate != null && tempSinkHelper.m_ProgressChangedDelegate.Equals(handler))
					{
						m_aEventSinkHelpers.RemoveAt(tempIndex);
						// By this point the helper is already out of the list; only its cookie is
						// still needed.
						m_ConnectionPoint.Unadvise(tempSinkHelper.m_dwCookie);
                        if (tempCount <= 1)
                        {
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
						break;
					}
					tempIndex++;
				}
			}
		}

		/// <summary>
		/// The interface's event: += and -= go to the add_ and remove_ methods above.
		/// </summary>
		event IDevFileServiceEvents_ProgressChangedEventHandler IDevFileServiceEvents_Event.ProgressChanged
		{
			add
			{
				add_ProgressChanged(value);
			}
			remove
			{
				remove_ProgressChanged(value);
			}
		}

		/// <summary>
		/// Custom event code for JobStart.
		/// </summary>
		public void add_JobStart(IDevFileServiceEvents_JobStartEventHandler handler)
		{
			lock(this)
			{
				if (m_ConnectionPoint == null) 
				{
					Init();
				}
				IDevFileServiceEvents_SinkHelper tempSinkHelper = new IDevFileServiceEvents_SinkHelper();
				int tempCookie;
				
				m_ConnectionPoint.Advise(tempSinkHelper, out tempCookie);
				tempSinkHelper.m_dwCookie = tempCookie;
				tempSinkHelper.m_JobStartDelegate = handler;

				m_aEventSinkHelpers.Add(tempSinkHelper);
			}
		}
		/// <summary>
		/// A removal here unregisters a COM sink, so each remove_JobStart undoes exactly one
		/// earlier add_JobStart.
		/// </summary>
		public void remove_JobStart(IDevFileServiceEvents_JobStartEventHandler handler)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers == null)
				{
					return;
				}
				int tempCount = m_aEventSinkHelpers.Count, tempIndex = 0;
				while (tempIndex < tempCount)
				{
					IDevFileServiceEvents_SinkHelper tempSinkHelper = (IDevFileServiceEvents_SinkHelper) m_aEventSinkHelpers[tempIndex];
					if (tempSinkHelper.m_JobStartDelegate != null && tempSinkHelper.m_JobStartDelegate.Equals(handler))
					{
						m_aEventSinkHelpers.RemoveAt(tempIndex);
						m_ConnectionPoint.Unadvise(tempSinkHelper.m_dwCookie);
                        if (tempCount <= 1)
                        {
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
						break;
					}
					tempIndex++;
				}
			}
		}

		/// <summary>
		/// The interface's event: += and -= go to the add_ and remove_ methods above.
		/// </summary>
		event IDevFileServiceEvents_JobStartEventHandler IDevFileServiceEvents_Event.JobStart
		{
			add
			{
				add_JobStart(value);
			}
			remove
			{
				remove_JobStart(value);
			}
		}

		/// <summary>
		/// Custom event code for JobEnd.
		/// </summary>
		public void add_JobEnd(IDevFileServiceEvents_JobEndEventHandler handler)
		{
			lock(this)
			{
				if (m_ConnectionPoint == null) 
				{
					Init();
				}
				IDevFileServiceEvents_SinkHelper tempSinkHelper = new IDevFileServiceEvents_SinkHelper();
				int tempCookie;
				
				// Runs under the lock, so Advise calls from different threads happen one at a time
				// against the shared connection point.
				m_ConnectionPoint.Advise(tempSinkHelper, out tempCookie);
				tempSinkHelper.m_dwCookie = tempCookie;
				tempSinkHelper.m_JobEndDelegate = handler;

				m_aEventSinkHelpers.Add(tempSinkHelper);
			}
		}
		public void remove_JobEnd(IDevFileServiceEvents_JobEndEventHandler handler)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers == null)
				{
					return;
				}
				// Example: with three JobEnd helpers where the second holds the handler, the loop
				// visits index 0, matches at 1, removes that helper and breaks, leaving two
				// helpers.
				int tempCount = m_aEventSinkHelpers.Count, tempIndex = 0;
				while (tempIndex < tempCount)
				{
					IDevFileServiceEvents_SinkHelper tempSinkHelper = (IDevFileServiceEvents_SinkHelper) m_aEventSinkHelpers[tempIndex];
					if (tempSinkHelper.m_JobEndDelegate != null && tempSinkHelper.m_JobEndDelegate.Equals(handler))
					{
						m_aEventSinkHelpers.RemoveAt(tempIndex);
						m_ConnectionPoint.Unadvise(tempSinkHelper.m_dwCookie);
                        if (tempCount <= 1)
                        {
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
						break;
					}
					tempIndex++;
				}
			}
		}

		/// <summary>
		/// The interface's event: += and -= go to the add_ and remove_ methods above.
		/// </summary>
		event IDevFileServiceEvents_JobEndEventHandler IDevFileServiceEvents_Event.JobEnd
		{
			add
			{
				add_JobEnd(value);
			}
			remove
			{
				remove_JobEnd(value);
			}
		}

		/// <summary>
		/// Custom event code for JobReady.
		/// </summary>
		public void add_JobReady(IDevFileServiceEvents_JobReadyEventHandler handler)
		{
			lock(this)
			{
				if (m_ConnectionPoint == null) 
				{
					// Init runs inside the lock, so two threads adding the first subscriptions at
					// the same time cannot both look up the connection point.
					Init();
				}
				IDevFileServiceEvents_SinkHelper tempSinkHelper = new IDevFileServiceEvents_SinkHelper();
				int tempCookie;
				
				m_ConnectionPoint.Advise(tempSinkHelper, out tempCookie);
				tempSinkHelper.m_dwCookie = tempCookie;
				tempSinkHelper.m_JobReadyDelegate = handler;

				m_aEventSinkHelpers.Add(tempSinkHelper);
			}
		}
		public void remove_JobReady(IDevFileServiceEvents_JobReadyEventHandler handler)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers == null)
				{
					return;
				}
				int tempCount = m_aEventSinkHelpers.Count, tempIndex = 0;
				while (tempIndex < tempCount)
				{
					IDevFileServiceEvents_SinkHelper tempSinkHelper = (IDevFileServiceEvents_SinkHelper) m_aEventSinkHelpers[tempIndex];
					// Only helpers created by add_JobReady have this field set.
					if (tempSinkHelper.m_JobReadyDelegate != null && tempSinkHelper.m_JobReadyDelegate.Equals(handler))
					{
						m_aEventSinkHelpers.RemoveAt(tempIndex);
						m_ConnectionPoint.Unadvise(tempSinkHelper.m_dwCookie);
                        if (tempCount <= 1)
                        {
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
						break;
					}
					tempIndex++;
				}
			}
		}

		/// <summary>
		/// The interface's event: += and -= go to the add_ and remove_ methods above.
		/// </summary>
		event IDevFileServiceEvents_JobReadyEventHandler IDevFileServiceEvents_Event.JobReady
		{
			add
			{
				add_JobReady(value);
			}
			remove
			{
				remove_JobReady(value);
			}
		}

		/// <summary>
		/// Custom event code for JobIdle.
		/// </summary>
		public void add_JobIdle(IDevFileServiceEvents_JobIdleEventHandler handler)
		{
			lock(this)
			{
				if (m_ConnectionPoint == null) 
				{
					Init();
				}
				IDevFileServiceEvents_SinkHelper tempSinkHelper = new IDevFileServiceEvents_SinkHelper();
				int tempCookie;
				
				m_ConnectionPoint.Advise(tempSinkHelper, out tempCookie);
				tempSinkHelper.m_dwCookie = tempCookie;
				tempSinkHelper.m_JobIdleDelegate = handler;

				// The list holds the helper object itself, keeping it reachable while it is
				// registered. The remove_ methods drop that reference.
				m_aEventSinkHelpers.Add(tempSinkHelper);
			}
		}
		public void remove_JobIdle(IDevFileServiceEvents_JobIdleEventHandler handler)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers == null)
				{
					return;
				}
				int tempCount = m_aEventSinkHelpers.Count, tempIndex = 0;
				while (tempIndex < tempCount)
				{
					IDevFileServiceEvents_SinkHelper tempSinkHelper = (IDevFileServiceEvents_SinkHelper) m_aEventSinkHelpers[tempIndex];
					if (tempSinkHelper.m_JobIdleDelegate != null && tempSinkHelper.m_JobIdleDelegate.Equals(handler))
					{
						m_aEventSinkHelpers.RemoveAt(tempIndex);
						m_ConnectionPoint.Unadvise(tempSinkHelper.m_dwCookie);
                        // Not reached when the list holds only one helper for a different event.
                        // The loop finds no JobIdle match, exits, and nothing is released.
                        if (tempCount <= 1)
                        {
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
						break;
					}
					tempIndex++;
				}
			}
		}

		/// <summary>
		/// The interface's event: += and -= go to the add_ and remove_ methods above.
		/// </summary>
		event IDevFileServiceEvents_JobIdleEventHandler IDevFileServiceEvents_Event.JobIdle
		{
			add
			{
				add_JobIdle(value);
			}
			remove
			{
				remove_JobIdle(value);
			}
		}

		/// <summary>
		/// Custom event code for SyncListed.
		/// </summary>
		public void add_SyncListed(IDevFileServiceEvents_SyncListedEventHandler handler)
		{
			lock(this)
			{
				if (m_ConnectionPoint == null) 
				{
					Init();
				}
				IDevFileServiceEvents_SinkHelper tempSinkHelper = new IDevFileServiceEvents_SinkHelper();
				int tempCookie;
				
				// Advise receives the helper object. The component keeps calling it until Unadvise
				// is called with this cookie.
				m_ConnectionPoint.Advise(tempSinkHelper, out tempCookie);
				tempSinkHelper.m_dwCookie = tempCookie;
				tempSinkHelper.m_SyncListedDelegate = handler;

				m_aEventSinkHelpers.Add(tempSinkHelper);
			}
		}
		public void remove_SyncListed(IDevFileServiceEvents_SyncListedEventHandler handler)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers == null)
				{
					return;
				}
				int tempCount = m_aEventSinkHelpers.Count, tempIndex = 0;
				while (tempIndex < tempCount)
				{
					IDevFileServiceEvents_SinkHelper tempSinkHelper = (IDevFileServiceEvents_SinkHelper) m_aEventSinkHelpers[tempIndex];
					if (tempSinkHelper.m_SyncListedDelegate != null && tempSinkHelper.m_SyncListedDelegate.Equals(handler))
					{
						m_aEventSinkHelpers.RemoveAt(tempIndex);
						m_ConnectionPoint.Unadvise(tempSinkHelper.m_dwCookie);
                        if (tempCount <= 1)
                        {
                            // After this release the only COM reference the provider still holds
                            // is the container. A null m_aEventSinkHelpers makes later removes
                            // return at once.
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
						break;
					}
					tempIndex++;
				}
			}
		}

		/// <summary>
		/// The interface's event: += and -= go to the add_ and remove_ methods above.
		/// </summary>
		event IDevFileServiceEvents_SyncListedEventHandler IDevFileServiceEvents_Event.SyncListed
		{
			add
			{
				add_SyncListed(value);
			}
			remove
			{
				remove_SyncListed(value);
			}
		}

		/// <summary>
		/// Custom event code for SyncAcquired.
		/// </summary>
		public void add_SyncAcquired(IDevFileServiceEvents_SyncAcquiredEventHandler handler)
		{
			lock(this)
			{
				if (m_ConnectionPoint == null) 
				{
					Init();
				}
				IDevFileServiceEvents_SinkHelper tempSinkHelper = new IDevFileServiceEvents_SinkHelper();
				int tempCookie;
				
				m_ConnectionPoint.Advise(tempSinkHelper, out tempCookie);
				tempSinkHelper.m_dwCookie = tempCookie;
				// Matching at removal time is decided by Delegate.Equals. A delegate stored once
				// and reused matches on remove, while two separately written lambdas with the same
				// body may not.
				tempSinkHelper.m_SyncAcquiredDelegate = handler;

				m_aEventSinkHelpers.Add(tempSinkHelper);
			}
		}
		public void remove_SyncAcquired(IDevFileServiceEvents_SyncAcquiredEventHandler handler)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers == null)
				{
					return;
				}
				int tempCount = m_aEventSinkHelpers.Count, tempIndex = 0;
				while (tempIndex < tempCount)
				{
					IDevFileServiceEvents_SinkHelper tempSinkHelper = (IDevFileServiceEvents_SinkHelper) m_aEventSinkHelpers[tempIndex];
					// Compares only the SyncAcquired field, so SyncListed subscriptions of the
					// same handler stay registered.
					if (tempSinkHelper.m_SyncAcquiredDelegate != null && tempSinkHelper.m_SyncAcquiredDelegate.Equals(handler))
					{
						m_aEventSinkHelpers.RemoveAt(tempIndex);
						m_ConnectionPoint.Unadvise(tempSinkHelper.m_dwCookie);
                        if (tempCount <= 1)
                        {
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
						break;
					}
					tempIndex++;
				}
			}
		}

		/// <summary>
		/// The interface's event: += and -= go to the add_ and remove_ methods above.
		/// </summary>
		event IDevFileServiceEvents_SyncAcquiredEventHandler IDevFileServiceEvents_Event.SyncAcquired
		{
			add
			{
				add_SyncAcquired(value);
			}
			remove
			{
				remove_SyncAcquired(value);
			}
		}

		/// <summary>
		/// Custom event code for JobMetaData.
		/// </summary>
		public void add_JobMetaData(IDevFileServiceEvents_JobMetaDataEventHandler handler)
		{
			lock(this)
			{
				if (m_ConnectionPoint == null) 
				{
					Init();
				}
				IDevFileServiceEvents_SinkHelper tempSinkHelper = new IDevFileServiceEvents_SinkHelper();
				int tempCookie;
				
				m_ConnectionPoint.Advise(tempSinkHelper, out tempCookie);
				tempSinkHelper.m_dwCookie = tempCookie;
				// The helper enters the list only after Advise, the cookie and the delegate are
				// all in place.
				tempSinkHelper.m_JobMetaDataDelegate = handler;

				m_aEventSinkHelpers.Add(tempSinkHelper);
			}
		}
		public void remove_JobMetaData(IDevFileServiceEvents_JobMetaDataEventHandler handler)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers == null)
				{
					return;
				}
				int tempCount = m_aEventSinkHelpers.Count, tempIndex = 0;
				while (tempIndex < tempCount)
				{
					IDevFileServiceEvents_SinkHelper tempSinkHelper = (IDevFileServiceEvents_SinkHelper) m_aEventSinkHelpers[tempIndex];
					if (tempSinkHelper.m_JobMetaDataDelegate != null && tempSinkHelper.m_JobMetaDataDelegate.Equals(handler))
					{
						m_aEventSinkHelpers.RemoveAt(tempIndex);
						// Unadvise runs while the lock is held, so no add_ call can use or release
						// the connection point in the middle of this removal.
						m_ConnectionPoint.Unadvise(tempSinkHelper.m_dwCookie);
                        if (tempCount <= 1)
                        {
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
						break;
					}
					tempIndex++;
				}
			}
		}

		/// <summary>
		/// The interface's event: += and -= go to the add_ and remove_ methods above.
		/// </summary>
		event IDevFileServiceEvents_JobMetaDataEventHandler IDevFileServiceEvents_Event.JobMetaData
		{
			add
			{
				add_JobMetaData(value);
			}
			remove
			{
				remove_JobMetaData(value);
			}
		}

		/// <summary>
		/// Custom event code for DeviceEvent_RemovedStorageObject.
		/// </summary>
		public void add_DeviceEvent_RemovedStorageObject(IDevFileServiceEvents_DeviceEvent_RemovedStorageObjectEventHandler handler)
		{
			lock(this)
			{
				if (m_ConnectionPoint == null) 
				{
					Init();
				}
				IDevFileServiceEvents_SinkHelper tempSinkHelper = new IDevFileServiceEvents_SinkHelper();
				int tempCookie;
				
				m_ConnectionPoint.Advise(tempSinkHelper, out tempCookie);
				tempSinkHelper.m_dwCookie = tempCookie;
				// Storage-object events also get one helper per subscription: two subscribers to
				// RemovedStorageObject mean two sinks with two cookies.
				tempSinkHelper.m_DeviceEvent_RemovedStorageObjectDelegate = handler;

				m_aEventSinkHelpers.Add(tempSinkHelper);
			}
		}
		public void remove_DeviceEvent_RemovedStorageObject(IDevFileServiceEvents_DeviceEvent_RemovedStorageObjectEventHandler handler)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers == null)
				{
					return;
				}
				int tempCount = m_aEventSinkHelpers.Count, tempIndex = 0;
				while (tempIndex < tempCount)
				{
					IDevFileServiceEvents_SinkHelper tempSinkHelper = (IDevFileServiceEvents_SinkHelper) m_aEventSinkHelpers[tempIndex];
					// Only helpers created by add_DeviceEvent_RemovedStorageObject have this field
					// set, so the scan skips all the others.
					if (tempSinkHelper.m_DeviceEvent_RemovedStorageObjectDelegate != null && tempSinkHelper.m_DeviceEvent_RemovedStorageObjectDelegate.Equals(handler))
					{
						m_aEventSinkHelpers.RemoveAt(tempIndex);
						m_ConnectionPoint.Unadvise(tempSinkHelper.m_dwCookie);
                        if (tempCount <= 1)
                        {
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
						break;
					}
					tempIndex++;
				}
			}
		}

		/// <summary>
		/// The interface's event: += and -= go to the add_ and remove_ methods above.
		/// </summary>
		event IDevFileServiceEvents_DeviceEvent_RemovedStorageObjectEventHandler IDevFileServiceEvents_Event.DeviceEvent_RemovedStorageObject
		{
			add
			{
				add_DeviceEvent_RemovedStorageObject(value);
			}
			remove
			{
				remove_DeviceEvent_RemovedStorageObject(value);
			}
		}

		/// <summary>
		/// Custom event code for Direct_Created.
		/// </summary>
		public void add_Direct_Created(IDevFileServiceEvents_Direct_CreatedEventHandler handler)
		{
			lock(this)
			{
				if (m_ConnectionPoint == null) 
				{
					Init();
				}
				IDevFileServiceEvents_SinkHelper tempSinkHelper = new IDevFileServiceEvents_SinkHelper();
				int tempCookie;
				
				m_ConnectionPoint.Advise(tempSinkHelper, out tempCookie);
				tempSinkHelper.m_dwCookie = tempCookie;
				// Direct_Created and Created fill different delegate fields, so the same handler
				// can be attached to both and removed from each on its own.
				tempSinkHelper.m_Direct_CreatedDelegate = handler;

				m_aEventSinkHelpers.Add(tempSinkHelper);
			}
		}
		public void remove_Direct_Created(IDevFileServiceEvents_Direct_CreatedEventHandler handler)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers == null)
				{
					return;
				}
				int tempCount = m_aEventSinkHelpers.Count, tempIndex = 0;
				while (tempIndex < tempCount)
				{
					IDevFileServiceEvents_SinkHelper tempSinkHelper = (IDevFileServiceEvents_SinkHelper) m_aEventSinkHelpers[tempIndex];
					// A match here removes only the Direct_Created subscription. A Created
					// subscription of the same handler is untouched.
					if (tempSinkHelper.m_Direct_CreatedDelegate != null && tempSinkHelper.m_Direct_CreatedDelegate.Equals(handler))
					{
						m_aEventSinkHelpers.RemoveAt(tempIndex);
						m_ConnectionPoint.Unadvise(tempSinkHelper.m_dwCookie);
                        if (tempCount <= 1)
                        {
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
						break;
					}
					tempIndex++;
				}
			}
		}

		/// <summary>
		/// The interface's event: += and -= go to the add_ and remove_ methods above.
		/// </summary>
		event IDevFileServiceEvents_Direct_CreatedEventHandler IDevFileServiceEvents_Event.Direct_Created
		{
			add
			{
				add_Direct_Created(value);
			}
			remove
			{
				remove_Direct_Created(value);
			}
		}

		/// <summary>
		/// Custom event code for Direct_Deleted.
		/// </summary>
		public void add_Direct_Deleted(IDevFileServiceEvents_Direct_DeletedEventHandler handler)
		{
			lock(this)
			{
				if (m_ConnectionPoint == null) 
				{
					Init();
				}
				IDevFileServiceEvents_SinkHelper tempSinkHelper = new IDevFileServiceEvents_SinkHelper();
				int tempCookie;
				
				m_ConnectionPoint.Advise(tempSinkHelper, out tempCookie);
				tempSinkHelper.m_dwCookie = tempCookie;
				// The stored delegate is what remove_Direct_Deleted compares against later, so
				// callers must pass an equal delegate to unsubscribe.
				tempSinkHelper.m_Direct_DeletedDelegate = handler;

				m_aEventSinkHelpers.Add(tempSinkHelper);
			}
		}
		public void remove_Direct_Deleted(IDevFileServiceEvents_Direct_DeletedEventHandler handler)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers == null)
				{
					return;
				}
				int tempCount = m_aEventSinkHelpers.Count, tempIndex = 0;
				while (tempIndex < tempCount)
				{
					IDevFileServiceEvents_SinkHelper tempSinkHelper = (IDevFileServiceEvents_SinkHelper) m_aEventSinkHelpers[tempIndex];
					if (tempSinkHelper.m_Direct_DeletedDelegate != null && tempSinkHelper.m_Direct_DeletedDelegate.Equals(handler))
					{
						m_aEventSinkHelpers.RemoveAt(tempIndex);
						m_ConnectionPoint.Unadvise(tempSinkHelper.m_dwCookie);
                        if (tempCount <= 1)
                        {
                            // Nulling both fields together means a null connection point always
                            // comes with no registered helpers, which add_ relies on when it calls
                            // Init.
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
						break;
					}
					tempIndex++;
				}
			}
		}

		/// <summary>
		/// The interface's event: += and -= go to the add_ and remove_ methods above.
		/// </summary>
		event IDevFileServiceEvents_Direct_DeletedEventHandler IDevFileServiceEvents_Event.Direct_Deleted
		{
			add
			{
				add_Direct_Deleted(value);
			}
			remove
			{
				remove_Direct_Deleted(value);
			}
		}

		/// <summary>
		/// Custom event code for AddedStorageObject.
		/// </summary>
		public void add_AddedStorageObject(IDevFileServiceEvents_AddedStorageObjectEventHandler handler)
		{
			lock(this)
			{
				if (m_ConnectionPoint == null) 
				{
					Init();
				}
				IDevFileServiceEvents_SinkHelper tempSinkHelper = new IDevFileServiceEvents_SinkHelper();
				int tempCookie;
				
				m_ConnectionPoint.Advise(tempSinkHelper, out tempCookie);
				tempSinkHelper.m_dwCookie = tempCookie;
				// If the very first add fails in Advise, Init has still run, so the connection
				// point and an empty list remain ready for the next add.
				tempSinkHelper.m_AddedStorageObjectDelegate = handler;

				m_aEventSinkHelpers.Add(tempSinkHelper);
			}
		}
		public void remove_AddedStorageObject(IDevFileServiceEvents_AddedStorageObjectEventHandler handler)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers == null)
				{
					return;
				}
				int tempCount = m_aEventSinkHelpers.Count, tempIndex = 0;
				while (tempIndex < tempCount)
				{
					IDevFileServiceEvents_SinkHelper tempSinkHelper = (IDevFileServiceEvents_SinkHelper) m_aEventSinkHelpers[tempIndex];
					// The scan covers helpers for every event, but only those created by
					// add_AddedStorageObject can match here.
					if (tempSinkHelper.m_AddedStorageObjectDelegate != null && tempSinkHelper.m_AddedStorageObjectDelegate.Equals(handler))
					{
						m_aEventSinkHelpers.RemoveAt(tempIndex);
						m_ConnectionPoint.Unadvise(tempSinkHelper.m_dwCookie);
                        if (tempCount <= 1)
                        {
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
						break;
					}
					tempIndex++;
				}
			}
		}

		/// <summary>
		/// The interface's event: += and -= go to the add_ and remove_ methods above.
		/// </summary>
		event IDevFileServiceEvents_AddedStorageObjectEventHandler IDevFileServiceEvents_Event.AddedStorageObject
		{
			add
			{
				add_AddedStorageObject(value);
			}
			remove
			{
				remove_AddedStorageObject(value);
			}
		}

		/// <summary>
		/// Custom event code for Direct_Updated.
		/// </summary>
		public void add_Direct_Updated(IDevFileServiceEvents_Direct_UpdatedEventHandler handler)
		{
			lock(this)
			{
				if (m_ConnectionPoint == null) 
				{
					Init();
				}
				IDevFileServiceEvents_SinkHelper tempSinkHelper = new IDevFileServiceEvents_SinkHelper();
				int tempCookie;
				
				m_ConnectionPoint.Advise(tempSinkHelper, out tempCookie);
				tempSinkHelper.m_dwCookie = tempCookie;
				// Direct_Updated has its own delegate field, separate from AttributeChanged and
				// NameChanged, so each needs its own subscription.
				tempSinkHelper.m_Direct_UpdatedDelegate = handler;

				m_aEventSinkHelpers.Add(tempSinkHelper);
			}
		}
		public void remove_Direct_Updated(IDevFileServiceEvents_Direct_UpdatedEventHandler handler)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers == null)
				{
					return;
				}
				int tempCount = m_aEventSinkHelpers.Count, tempIndex = 0;
				while (tempIndex < tempCount)
				{
					IDevFileServiceEvents_SinkHelper tempSinkHelper = (IDevFileServiceEvents_SinkHelper) m_aEventSinkHelpers[tempIndex];
					if (tempSinkHelper.m_Direct_UpdatedDelegate != null && tempSinkHelper.m_Direct_UpdatedDelegate.Equals(handler))
					{
						m_aEventSinkHelpers.RemoveAt(tempIndex);
						m_ConnectionPoint.Unadvise(tempSinkHelper.m_dwCookie);
                        if (tempCount <= 1)
                        {
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            // Clearing the list reference after the release means a later add
                            // starts from Init with a new list and never reuses earlier helpers.
                            m_aEventSinkHelpers = null;
                        }
						break;
					}
					tempIndex++;
				}
			}
		}

		/// <summary>
		/// The interface's event: += and -= go to the add_ and remove_ methods above.
		/// </summary>
		event IDevFileServiceEvents_Direct_UpdatedEventHandler IDevFileServiceEvents_Event.Direct_Updated
		{
			add
			{
				add_Direct_Updated(value);
			}
			remove
			{
				remove_Direct_Updated(value);
			}
		}

		#region IDisposable Members

		/// <summary>
		/// Stores the wrapped object as a connection point container. The cast throws
		/// InvalidCastException if the object does not support IConnectionPointContainer. No
		/// connection point is looked up here; that waits for the first add_ call.
		/// </summary>
		public IDevFileServiceEvents_EventProvider(object objToWrap)
		{
			m_ConnectionPointContainer = (IConnectionPointContainer) objToWrap;
		}

		/// <summary>
		/// The cleanup Dispose runs: unadvises every helper still registered and releases the
		/// connection point, putting the provider back in its just-constructed state.
		/// </summary>
		private void Finalize()
		{
			lock(this)
			{
				if (m_ConnectionPoint == null)
				{
					return;
				}
				foreach (IDevFileServiceEvents_SinkHelper tempSinkHelper in m_aEventSinkHelpers)
				{
					m_ConnectionPoint.Unadvise(tempSinkHelper.m_dwCookie);
				}
				Marshal.ReleaseComObject(m_ConnectionPoint);
				m_ConnectionPoint = null;
				m_aEventSinkHelpers = null;
			}
		}

		public void Dispose()
		{
			// Calls Finalize directly so its cleanup runs now. GC.SuppressFinalize then stops the
			// garbage collector from running it a second time.
			Finalize();
			GC.SuppressFinalize(this);
		}
		#endregion
	}
}
