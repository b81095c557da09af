/*
 * Exposes a native connection-manager COM server through managed classes. ConnectionClass,
 * ConnectionListClass and FsUsbDeviceClass are runtime proxies: the CLR forwards each extern
 * member to the COM object, passing strings as BSTRs and buffers as VARIANTs. Disconnect
 * notifications flow the other way. Each subscription to OnDeviceDisconnect goes through an event
 * provider, which looks up a connection point on the COM object, advises a new sink helper on it
 * and stores that sink with its cookie. Unsubscribing unadvises by that cookie, and removing the
 * last sink releases the connection point, so the next subscription looks it up again. There are
 * two parallel provider and sink pairs, one for each source interface the connection coclass
 * declares.
 */
namespace ConnectionManagerLib
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    
    
    /// <summary>
    /// COM-visible sink that the native object calls when a device disconnects. It forwards the
    /// event string to the single delegate it was created for. Each subscription gets its own
    /// instance, so one cookie identifies exactly one advise.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class IConnectionEvent_SinkHelper : IConnectionEvent
    {
        
        /// <summary>
        /// Assigned by add_OnDeviceDisconnect only after Advise returns; while it is still null,
        /// incoming events are ignored by the null test below.
        /// </summary>
        public IConnectionEvent_OnDeviceDisconnectEventHandler m_OnDeviceDisconnectDelegate;
        
        /// <summary>
        /// Cookie returned by IConnectionPoint.Advise; remove_OnDeviceDisconnect passes it back to
        /// Unadvise to detach this particular sink.
        /// </summary>
        public int m_dwCookie;
        
        public void OnDeviceDisconnect(string bstrParam)
        {
            // Copied to a local before the null test, so a change to the field between the test
            // and the call cannot make the call hit null.
            IConnectionEvent_OnDeviceDisconnectEventHandler handler = this.m_OnDeviceDisconnectDelegate;
            if ((handler != null))
            {
                handler(bstrParam);
            }
        }
        
        /// <summary>
        /// Internal, so sinks are created only inside this assembly; it starts with a zero cookie
        /// and no delegate, and add_OnDeviceDisconnect fills in both.
        /// </summary>
        internal IConnectionEvent_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_OnDeviceDisconnectDelegate = null;
        }
    }

    internal sealed partial class IConnectionEvent_EventProvider : IConnectionEvent_Event, IDisposable
    {
        
        /// <summary>
        /// COM object cast in the constructor; it is not queried for a connection point until the
        /// first subscription runs Init.
        /// </summary>
        private IConnectionPointContainer m_ConnectionPointContainer;
        
        /// <summary>
        /// Sinks currently advised, in subscription order; it is null before the first subscription
        /// and becomes null again once the last sink is removed.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        
        /// <summary>
        /// A null value means nothing is advised; add_OnDeviceDisconnect uses that state as its cue
        /// to call Init.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;
        
        /// <summary>
        /// Looks up the connection point for the source interface identified by the 16 bytes below,
        /// then starts an empty sink list. It replaces any earlier list, so it runs only from
        /// add_OnDeviceDisconnect while m_ConnectionPoint is null.
        /// </summary>
        private void Init()
        {
            IConnectionPoint tmpConnectionPoint = null;
            // With the byte-array Guid constructor, the first three GUID fields are read
            // little-endian from the array, so the byte order here differs from the GUID's usual
            // text form.
            Guid g = new Guid(new byte[] {  178,
        130,
        43,
        68,
        207,
        40,
        213,
        65,
        136,
        128,
        152,
        241,
        213,
        158,
        41,
        97});
            // A failing HRESULT from FindConnectionPoint surfaces as an exception; it propagates
            // out of add_OnDeviceDisconnect after that method's finally block has released the
            // lock.
            this.m_ConnectionPointContainer.FindConnectionPoint(ref g, out tmpConnectionPoint);
            this.m_ConnectionPoint = tmpConnectionPoint;
            this.m_aEventSinkHelpers = new ArrayList();
        }
        
        /// <summary>
        /// Event add accessor. Every call advises a new sink, even for a delegate that is already
        /// subscribed, so subscribing the same handler twice gives two sinks and two calls per
        /// event. Locking on the provider instance serializes this with remove_OnDeviceDisconnect.
        /// </summary>
        public void add_OnDeviceDisconnect(IConnectionEvent_OnDeviceDisconnectEventHandler newDelegate)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                IConnectionEvent_SinkHelper eventSink = new IConnectionEvent_SinkHelper();
                int cookie = 0;
                // Advise runs before the delegate is stored, so an event that arrives in between
                // reaches a sink with a null delegate and is dropped. If Advise throws, the sink
                // is never added to the list.
                this.m_ConnectionPoint.Advise(eventSink, out cookie);
                eventSink.m_dwCookie = cookie;
                eventSink.m_OnDeviceDisconnectDelegate = newDelegate;
                this.m_aEventSinkHelpers.Add(eventSink);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Finds the first sink whose delegate equals oldDelegate, unadvises it and stops; delegate
        /// equality compares both target and method. Any other sinks holding an equal delegate stay
        /// advised. An unknown delegate, or a call made before any subscription, does nothing.
        /// </summary>
        public void remove_OnDeviceDisconnect(IConnectionEvent_OnDeviceDisconnectEventHandler oldDelegate)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    // The count is read only once; the loop stays consistent because it breaks
                    // immediately after its single RemoveAt.
                    int eventCount = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; (i < eventCount); i = (i + 1))
                    {
                        IConnectionEvent_SinkHelper eventSink = ((IConnectionEvent_SinkHelper)(this.m_aEventSinkHelpers[i]));
                        // The null test comes first because Equals is called on the stored
                        // delegate; a sink whose delegate was never set can never match.
                        if ((((eventSink.m_OnDeviceDisconnectDelegate != null) 
                                    && eventSink.m_OnDeviceDisconnectDelegate.Equals(oldDelegate)) 
                                    == true))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(eventSink.m_dwCookie);
                            // eventCount holds the size before removal, so 1 means the list is now
                            // empty. Example: with two subscriptions, the first removal sees 2 and
                            // keeps the point; the second sees 1, releases the RCW and nulls both
                            // fields, so the next add runs Init again.
                            if ((eventCount == 1))
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// The interface's event: += and -= go to the add_ and remove_ methods above.
        /// </summary>
        event IConnectionEvent_OnDeviceDisconnectEventHandler IConnectionEvent_Event.OnDeviceDisconnect
        {
            add
            {
                this.add_OnDeviceDisconnect(value);
            }
            remove
            {
                this.remove_OnDeviceDisconnect(value);
            }
        }
        
        /// <summary>
        /// The container must implement IConnectionPointContainer; otherwise the cast throws
        /// InvalidCastException here, at construction, rather than at the first subscription.
        /// </summary>
        public IConnectionEvent_EventProvider(object container)
        {
            this.m_ConnectionPointContainer = ((IConnectionPointContainer)(container));
        }
        
        /// <summary>
        /// The cleanup Dispose runs: unadvises every sink still advised and releases the
        /// connection point, putting the provider back in its just-constructed state.
        /// </summary>
        private void Finalize()
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((this.m_ConnectionPoint != null))
                {
                    foreach (IConnectionEvent_SinkHelper eventSink in this.m_aEventSinkHelpers)
                    {
                        this.m_ConnectionPoint.Unadvise(eventSink.m_dwCookie);
                    }
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                    this.m_ConnectionPoint = null;
                    this.m_aEventSinkHelpers = null;
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Runs the finalization logic immediately, then suppresses the finalizer so that logic
        /// does not run a second time during garbage collection.
        /// </summary>
        public void Dispose()
        {
            this.Finalize();
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Same pattern as IConnectionEvent_SinkHelper, but it implements the _IConnectionEvent source
    /// interface and holds that interface's own delegate type.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _IConnectionEvent_SinkHelper : _IConnectionEvent
    {
        
        /// <summary>
        /// Set only after Advise succeeds; while it is null, incoming events are ignored.
        /// </summary>
        public _IConnectionEvent_OnDeviceDisconnectEventHandler m_OnDeviceDisconnectDelegate;
        
        /// <summary>
        /// Cookie from Advise; remove_OnDeviceDisconnect hands it back to Unadvise.
        /// </summary>
        public int m_dwCookie;
        
        public void OnDeviceDisconnect(string bstrParam)
        {
            // The local copy guards against the field changing between the null test and the call.
            _IConnectionEvent_OnDeviceDisconnectEventHandler handler = this.m_OnDeviceDisconnectDelegate;
            if ((handler != null))
            {
                handler(bstrParam);
            }
        }
        
        internal _IConnectionEvent_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_OnDeviceDisconnectDelegate = null;
        }
    }

    internal sealed partial class _IConnectionEvent_EventProvider : _IConnectionEvent_Event, IDisposable
    {
        
        private IConnectionPointContainer m_ConnectionPointContainer;
        
        /// <summary>
        /// Advised sinks; null before the first subscription and again after the last one is
        /// removed.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        
        /// <summary>
        /// A null value triggers Init on the next subscription.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;
        
        /// <summary>
        /// Same as the other provider's Init, but it looks up the connection point for the second
        /// source interface, identified by these 16 bytes.
        /// </summary>
        private void Init()
        {
            IConnectionPoint tmpConnectionPoint = null;
            Guid g = new Guid(new byte[] {  241,
        126,
        124,
        230,
        157,
        155,
        178,
        68,
        158,
        230,
        243,
        233,
        201,
        25,
        94,
        114});
            // A failing lookup throws, and the exception leaves add_OnDeviceDisconnect through its
            // finally block.
            this.m_ConnectionPointContainer.FindConnectionPoint(ref g, out tmpConnectionPoint);
            this.m_ConnectionPoint = tmpConnectionPoint;
            this.m_aEventSinkHelpers = new ArrayList();
        }
        
        /// <summary>
        /// Advises a new sink on every call, under a lock on this instance; duplicate subscriptions
        /// give duplicate callbacks.
        /// </summary>
        public void add_OnDeviceDisconnect(_IConnectionEvent_OnDeviceDisconnectEventHandler newDelegate)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                _IConnectionEvent_SinkHelper eventSink = new _IConnectionEvent_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(eventSink, out cookie);
                eventSink.m_dwCookie = cookie;
                eventSink.m_OnDeviceDisconnectDelegate = newDelegate;
                this.m_aEventSinkHelpers.Add(eventSink);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Unadvises only the first sink whose delegate equals oldDelegate; unknown delegates and
        /// calls made before any subscription are ignored.
        /// </summary>
        public void remove_OnDeviceDisconnect(_IConnectionEvent_OnDeviceDisconnectEventHandler oldDelegate)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    int eventCount = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; (i < eventCount); i = (i + 1))
                    {
                        _IConnectionEvent_SinkHelper eventSink = ((_IConnectionEvent_SinkHelper)(this.m_aEventSinkHelpers[i]));
                        if ((((eventSink.m_OnDeviceDisconnectDelegate != null) 
                                    && eventSink.m_OnDeviceDisconnectDelegate.Equals(oldDelegate)) 
                                    == true))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(eventSink.m_dwCookie);
                            // A count of 1 before removal means the list is now empty, so the
                            // connection point is released and both fields are reset for the next
                            // Init.
                            if ((eventCount == 1))
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// The interface's event: += and -= go to the add_ and remove_ methods above.
        /// </summary>
        event _IConnectionEvent_OnDeviceDisconnectEventHandler _IConnectionEvent_Event.OnDeviceDisconnect
        {
            add
            {
                this.add_OnDeviceDisconnect(value);
            }
            remove
            {
                this.remove_OnDeviceDisconnect(value);
            }
        }
        
        /// <summary>
        /// Throws InvalidCastException immediately if the container lacks
        /// IConnectionPointContainer.
        /// </summary>
        public _IConnectionEvent_EventProvider(object container)
        {
            this.m_ConnectionPointContainer = ((IConnectionPointContainer)(container));
        }
        
        /// <summary>
        /// The cleanup Dispose runs: unadvises every sink still advised and releases the
        /// connection point, putting the provider back in its just-constructed state.
        /// </summary>
        private void Finalize()
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((this.m_ConnectionPoint != null))
                {
                    foreach (_IConnectionEvent_SinkHelper eventSink in this.m_aEventSinkHelpers)
                    {
                        this.m_ConnectionPoint.Unadvise(eventSink.m_dwCookie);
                    }
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                    this.m_ConnectionPoint = null;
                    this.m_aEventSinkHelpers = null;
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Runs the finalization logic now and suppresses the finalizer so it does not run twice.
        /// </summary>
        public void Dispose()
        {
            this.Finalize();
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Each value occupies a distinct bit. A word that combines several values, such as CONNECTED
    /// (2) with OPENED (8) giving 10, can therefore be tested bit by bit. The enum has no Flags
    /// attribute, so ToString prints such a combined value as the number 10.
    /// </summary>
    [Guid("03B815CD-05F1-4D57-B1FA-B987AE5CC7E8")]
    public enum CONNECTIONSTATE
    {
        
        CONNECTION_STATE_DISCONNECTED = 1,
        
        CONNECTION_STATE_CONNECTED = 2,
        
        CONNECTION_STATE_OPENING = 4,
        
        CONNECTION_STATE_OPENED = 8,
        
        CONNECTION_STATE_SENDING = 16,
        
        CONNECTION_STATE_RECEVING = 32,
        
        CONNECTION_STATE_CLOSEING = 64,
        
        CONNECTION_STATE_ERROR = 128,
        
        CONNECTION_STATE_CORRUPTED = 256,
        
        /// <summary>
        /// Named as an event rather than a state, but it follows the same one-bit-per-value layout.
        /// </summary>
        CONNECTION_EVENT_CALL = 512,
    }

    /// <summary>
    /// Sequential codes from 0 to 15, not bits, so values cannot be combined. GetConnectionType
    /// reads one, and SetConnectionType and CreateConnection take one.
    /// </summary>
    [Guid("6E93CF2C-DD37-4F06-9385-C4D60228EE47")]
    public enum CONNECTIONTYPE
    {
        
        CONNECTION_TYPE_MODEM = 0,
        
        CONNECTION_TYPE_BLUETOOTH = 1,
        
        CONNECTION_TYPE_IRDA = 2,
        
        CONNECTION_TYPE_UMS = 3,
        
        CONNECTION_TYPE_MTP = 4,
        
        CONNECTION_TYPE_MANUAL_USB = 5,
        
        CONNECTION_TYPE_MANUAL_BT = 6,
        
        CONNECTION_TYPE_UMS_MMDA = 7,
        
        CONNECTION_TYPE_NETWORK = 8,
        
        CONNECTION_TYPE_SERIAL = 9,
        
        CONNECTION_TYPE_MANUAL_SERIAL = 10,
        
        CONNECTION_TYPE_VIRTUAL_UMS_MMDA = 11,
        
        CONNECTION_TYPE_VIRTUAL_UMS = 12,
        
        CONNECTION_TYPE_NET = 13,
        
        CONNECTION_TYPE_WIFI = 14,
        
        CONNECTION_TYPE_WPD = 15,
    }

    /// <summary>
    /// ComImport coclass: new ConnectionClass() creates the COM object by the CLSID in its Guid
    /// attribute, and the runtime dispatches each extern member to the native implementation.
    /// ComSourceInterfaces names the two source interfaces, NUL-separated and ending in a double
    /// NUL; their OnDeviceDisconnect events are what the two providers above subscribe to.
    /// </summary>
    [ComImport()]
    [Guid("1267a373-2ed1-45a3-a109-6d5f52a8f450")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces("ConnectionManagerLib._IConnectionEvent\0ConnectionManagerLib.IConnectionEvent" +
        "\0\0")]
    public class ConnectionClass : IConnection, Connection, _IConnectionEvent_Event
    {
        
        /// <summary>
        /// Event of the default source _IConnectionEvent. IConnectionEvent's event of the same name
        /// cannot be declared beside it in C#; a cast of the COM object to IConnectionEvent_Event
        /// reaches that source through ComSourceInterfaces.
        /// </summary>
        public virtual extern event _IConnectionEvent_OnDeviceDisconnectEventHandler OnDeviceDisconnect;
        
        /// <summary>
        /// DispId gives each member its IDispatch identifier for late-bound callers; the numbers
        /// are not consecutive and must match the native type library.
        /// </summary>
        [DispId(10)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Open();
        
        [DispId(11)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Close();
        
        /// <summary>
        /// varBuffer is marshaled as a VARIANT, so the managed object is converted to the matching
        /// VARIANT type; a byte array, for example, becomes a SAFEARRAY of bytes.
        /// </summary>
        [DispId(12)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Send(
                    [In()]
                    [MarshalAs(UnmanagedType.Struct)]
                    object varBuffer, 
                    [In()]
                    uint dwTimeOut);
        
        /// <summary>
        /// The buffer returns as a VARIANT converted to a managed object; its actual type depends
        /// on what the native side filled in, so inspect it before casting.
        /// </summary>
        [DispId(13)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Recv(
                    [MarshalAs(UnmanagedType.Struct)]
                    out object varBuffer, 
                    [In()]
                    uint dwRecvSize, 
                    [In()]
                    uint dwTimeOut);
        
        [DispId(14)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void CancelOperation();
        
        [DispId(15)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void LockConnection(
                    uint dwTimeOut);
        
        [DispId(16)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void UnlockConnection();
        
        [DispId(21)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void GetConnectionID(out uint pdwDeviceID);
        
        [DispId(22)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void GetHardwareID(
                    [MarshalAs(UnmanagedType.BStr)]
                    out string pbstrHardwareID);
        
        /// <summary>
        /// The state arrives as the raw native value typed as CONNECTIONSTATE; a value that is not
        /// one of the named members still converts, because enum conversion does not validate.
        /// </summary>
        [DispId(27)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void GetConnectionState([ComAliasName("ConnectionManagerLib.CONNECTIONSTATE")] out CONNECTIONSTATE pdwState);
        
        [DispId(28)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void GetConnectionType([ComAliasName("ConnectionManagerLib.CONNECTIONTYPE")] out CONNECTIONTYPE pdwType);
        
        [DispId(30)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Connected();
        
        [DispId(31)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Disconnected();
        
        [DispId(34)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Corrupted();
        
        /// <summary>
        /// The window handle, message id and filter all cross as 32-bit unsigned values;
        /// UnregisterNotification identifies the registration by the same hWnd.
        /// </summary>
        [DispId(40)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void RegisterNotification(
                    [In()]
                    uint hWnd, 
                    [In()]
                    uint msgID, 
                    [In()]
                    uint NotificationFilter);
        
        [DispId(41)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void UnregisterNotification(
                    [In()]
                    uint hWnd);
        
        [DispId(99)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void UseSmartRelease(
                    [In()]
                    uint dwProcessId);
        
        /// <summary>
        /// clsid is passed by value, and the result arrives as a bare IUnknown wrapped in a managed
        /// object, so the caller must cast it to the interface it expects.
        /// </summary>
        [DispId(100)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        public virtual extern object CreateAgent(
                    [In()]
                    Guid clsid);
        
        /// <summary>
        /// obj is marshaled as an IUnknown pointer, so any COM-visible managed object or existing
        /// runtime callable wrapper can be passed in.
        /// </summary>
        [DispId(101)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void RegisterAgent(
                    [In()]
                    Guid clsid, 
                    [In()]
                    [MarshalAs(UnmanagedType.IUnknown)]
                    object obj);
        
        /// <summary>
        /// The property name goes out as a BSTR, and the returned BSTR is converted into a managed
        /// string.
        /// </summary>
        [DispId(110)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetProperty(
                    [In()]
                    [MarshalAs(UnmanagedType.BStr)]
                    string propName);
        
        [DispId(111)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetProperty(
                    [In()]
                    [MarshalAs(UnmanagedType.BStr)]
                    string propName, 
                    [In()]
                    [MarshalAs(UnmanagedType.BStr)]
                    string propValue);
        
        [DispId(112)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern uint GetConnectionError();
        
        [DispId(113)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetConnectionError(
                    [In()]
                    uint val);
        
        [DispId(114)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetConnectionType([In()] [ComAliasName("ConnectionManagerLib.CONNECTIONTYPE")] CONNECTIONTYPE dwType);
        
        /// <summary>
        /// The port comes back through the out parameter, separately from the int result; both are
        /// filled by a single native call.
        /// </summary>
        [DispId(115)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int GetModemPort(out int port);
        
        [DispId(116)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetAutoClearBuffer(int bAuto);
        
        /// <summary>
        /// Takes the same VARIANT buffer marshaling as Send, with a second unsigned value passed
        /// through unchanged.
        /// </summary>
        [DispId(117)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SendAndDelay(
                    [In()]
                    [MarshalAs(UnmanagedType.Struct)]
                    object varBuffer, 
                    [In()]
                    uint dwTimeOut, 
                    [In()]
                    uint dwTimeDelay);
        
        [DispId(118)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void FireDeviceDisconnect(
                    [In()]
                    [MarshalAs(UnmanagedType.BStr)]
                    string bstrParam);
    }

    /// <summary>
    /// Creatable coclass without event sources. It enumerates, creates and removes connections,
    /// identifying each by the unsigned ID that CreateConnection returns through pdwCID.
    /// </summary>
    [ComImport()]
    [Guid("247fb116-a98c-48ae-ac16-4cf501a04bd5")]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class ConnectionListClass : IConnectionList, ConnectionList
    {
        
        /// <summary>
        /// The native SAFEARRAY comes back as System.Array; the native side decides the element
        /// type, so inspect the elements before casting them.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern Array GetConnectionList();
        
        /// <summary>
        /// The out interface pointer is wrapped in a runtime callable wrapper and typed as the
        /// Connection interface.
        /// </summary>
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void GetConnection(
                    [In()]
                    uint dwCID, 
                    [In()]
                    uint dwProcessId, 
                    [MarshalAs(UnmanagedType.Interface)]
                    out Connection pDevice);
        
        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void UseSmartRelease(
                    [In()]
                    uint dwProcessId);
        
        /// <summary>
        /// The hardware ID crosses as a BSTR; the new ID comes back through pdwCID and is the value
        /// RemoveConnection and GetConnection take.
        /// </summary>
        [DispId(8)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void CreateConnection(
                    [In()]
                    [ComAliasName("ConnectionManagerLib.CONNECTIONTYPE")]
                    CONNECTIONTYPE type, 
                    [In()]
                    [MarshalAs(UnmanagedType.BStr)]
                    string bstrHardwareID, 
                    out uint pdwCID);
        
        [DispId(9)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void RemoveConnection(
                    [In()]
                    uint dwCID);
        
        /// <summary>
        /// The hardware ID is sent as a BSTR, and the result comes back as an unsigned position
        /// through the out parameter.
        /// </summary>
        [DispId(10)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void FindDevice(
                    [In()]
                    [MarshalAs(UnmanagedType.BStr)]
                    string bstrHardwareID, 
                    out uint pPosition);
        
        [DispId(40)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void RegisterNotification(
                    [In()]
                    uint hWnd, 
                    [In()]
                    uint msgID, 
                    [In()]
                    uint NotificationFilter);
        
        [DispId(41)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void UnregisterNotification(
                    [In()]
                    uint hWnd);
        
        /// <summary>
        /// The process id comes back as a 32-bit unsigned value, the same form that UseSmartRelease
        /// and GetConnection accept.
        /// </summary>
        [DispId(43)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern uint GetProcessID();
    }

    /// <summary>
    /// Creatable coclass with a single member; SetAgentPid passes a process id as a 32-bit unsigned
    /// value.
    /// </summary>
    [ComImport()]
    [Guid("6e2f7543-14d1-4d98-99dd-1e12cdebdf24")]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class FsUsbDeviceClass : IFsUsbDevice, FsUsbDevice
    {
        
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetAgentPid(
                    [In()]
                    uint dwProcessId);
    }
}
