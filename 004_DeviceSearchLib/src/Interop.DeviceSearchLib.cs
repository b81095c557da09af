/*
 * Exposes a native COM device-search component to .NET code. Two creatable classes,
 * DeviceSearchClass and BluetoothCWClass, pass each call by dispatch ID to the native object, and
 * the enums give names to the codes that object reports. Events flow the other way. A caller adds
 * a handler through an event provider, which finds the component's connection point on first use,
 * creates one sink helper per handler and registers it with Advise. The native side then calls the
 * sink's interface method, and the sink invokes its stored delegate if one is set. Each provider
 * keeps one sink list and one connection point shared by all its events, and removing the last
 * sink releases the connection point so the next add starts over.
 */
namespace DeviceSearchLib
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    
    
    /// <summary>
    /// IDeviceSearchEvents の CoClass および _IDeviceSearchEvents 用イベント ヘルパー クラスを表します。
    /// </summary>
    [global::System.Runtime.InteropServices.TypeLibType(((short)(16)))]
    [global::System.Runtime.InteropServices.ClassInterface(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    public sealed class _IDeviceSearchEvents_SinkHelper : _IDeviceSearchEvents
    {
        
        /// <summary>
        /// イベントの情報を格納するデリゲートへの参照を表します。
        /// </summary>
        public _IDeviceSearchEvents_SearchDeviceEventEventHandler m_SearchDeviceEventDelegate;
        
        /// <summary>
        /// イベントの情報を格納するデリゲートへの参照を表します。
        /// </summary>
        public _IDeviceSearchEvents_SearchCompleteEventEventHandler m_SearchCompleteEventDelegate;
        
        /// <summary>
        /// イベントの情報を格納するデリゲートへの参照を表します。
        /// </summary>
        public _IDeviceSearchEvents_SelectSmartPhoneEventHandler m_SelectSmartPhoneDelegate;
        
        /// <summary>
        /// イベントの情報を格納するデリゲートへの参照を表します。
        /// </summary>
        public _IDeviceSearchEvents_PairingCompleteEventEventHandler m_PairingCompleteEventDelegate;
        
        /// <summary>
        /// 接続ポイントのユーザー識別に使用する情報を格納します。
        /// </summary>
        public int m_dwCookie;
        
        /// <summary>
        /// DeviceSearchLib.SearchDeviceEvent イベントを受け取ります。
        /// </summary>
        public void SearchDeviceEvent(SEARCHEDMEDIATYPE a, SEARCHEDDEVICETYPE b, SEARCHEDCONNECTIONSTATE c, SEARCHEDBTPAIRINGSTATE d, string e, string f, int g, int h)
        {
            // Each sink holds exactly one delegate, set by the add method that created it. The
            // other three stay null from the constructor. Every advised sink receives every
            // callback, so this check is what makes a sink registered for another event ignore
            // this one.
            if ((this.m_SearchDeviceEventDelegate != null))
            {
                // The eight values are forwarded unchanged and in the same order. Nothing here
                // converts or validates them.
                this.m_SearchDeviceEventDelegate(a, b, c, d, e, f, g, h);
            }
        }
        
        /// <summary>
        /// DeviceSearchLib.SearchCompleteEvent イベントを受け取ります。
        /// </summary>
        public void SearchCompleteEvent()
        {
            // All sinks on the shared connection point get this call. With three handlers for
            // three different events, this method runs three times, and only the sink whose
            // SearchCompleteEvent delegate is set forwards it.
            if ((this.m_SearchCompleteEventDelegate != null))
            {
                this.m_SearchCompleteEventDelegate();
            }
        }
        
        /// <summary>
        /// DeviceSearchLib.SelectSmartPhone イベントを受け取ります。
        /// </summary>
        public void SelectSmartPhone()
        {
            // This callback carries no data. A null delegate makes the call a no-op rather than an
            // error, and the sinks holding other delegates rely on that.
            if ((this.m_SelectSmartPhoneDelegate != null))
            {
                this.m_SelectSmartPhoneDelegate();
            }
        }
        
        /// <summary>
        /// DeviceSearchLib.PairingCompleteEvent イベントを受け取ります。
        /// </summary>
        public void PairingCompleteEvent(int a)
        {
            // The integer is handed to the handler as received. Its meaning is set by the native
            // component, not by this code.
            if ((this.m_PairingCompleteEventDelegate != null))
            {
                this.m_PairingCompleteEventDelegate(a);
            }
        }
        
        /// <summary>
        /// Internal, so only this assembly creates sinks. The event providers build one per added
        /// handler, then fill in the cookie and a single delegate after Advise returns.
        /// </summary>
        internal _IDeviceSearchEvents_SinkHelper()
        {
            // Stays zero until the add method stores the cookie that Advise returned. The remove
            // methods later pass that cookie to Unadvise.
            this.m_dwCookie = 0;
            this.m_SearchDeviceEventDelegate = null;
            this.m_SearchCompleteEventDelegate = null;
            this.m_SelectSmartPhoneDelegate = null;
            this.m_PairingCompleteEventDelegate = null;
        }
    }
    
    /// <summary>
    /// DeviceSearchLib._IDeviceSearchEvents_Event 用の COM イベント プロキシ クラスを表します。
    /// </summary>
    internal sealed class _IDeviceSearchEvents_EventProvider : _IDeviceSearchEvents_Event, IDisposable
    {
        
        /// <summary>
        /// コネクション ポイントのコンテナを表します。
        /// </summary>
        private IConnectionPointContainer m_ConnectionPointContainer;

        /// <summary>
        /// Holds every sink advised through this provider, for all four events together. It is null
        /// before the first add and again after the last remove. Its Count decides, in the remove
        /// methods, whether the connection point is still needed.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;

        /// <summary>
        /// Shared by all four events. Null means it has not been looked up yet or has already been
        /// released, and the add methods test it to decide whether Init must run first.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Looks up the connection point and creates an empty sink list. Callers run it only while
        /// holding the provider's lock and only when the connection point is null, and the list is
        /// null at those times too, so no list with sinks in it is ever replaced.
        /// </summary>
        private void Init()
        {
            IConnectionPoint tmpConnectionPoint = null;
            // These sixteen bytes form the interface ID passed to FindConnectionPoint. The Guid
            // byte-array constructor accepts exactly sixteen bytes.
            System.Guid tmpIID = new System.Guid(new byte[] {
                        174,
                        177,
                        68,
                        178,
                        152,
                        96,
                        234,
                        64,
                        185,
                        49,
                        132,
                        151,
                        243,
                        77,
                        53,
                        243});
            // If this call throws, Init exits before either field is assigned. The add method then
            // leaves through its finally block with the provider still uninitialised, and the next
            // add tries again.
            this.m_ConnectionPointContainer.FindConnectionPoint(ref tmpIID, out tmpConnectionPoint);
            this.m_ConnectionPoint = ((IConnectionPoint)(tmpConnectionPoint));
            // A new list is needed here because the remove path drops the old list together with
            // the connection point.
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        /// SearchDeviceEvent イベントのハンドラを追加します。
        /// </summary>
        /// <param name="value">イベント ハンドラのデリゲートを識別します。</param>
        public void add_SearchDeviceEvent(_IDeviceSearchEvents_SearchDeviceEventEventHandler value)
        {
            // Every add and remove method locks the provider object itself. Changes to the shared
            // list and connection point therefore happen one at a time, across all four events.
            System.Threading.Monitor.Enter(this);
            try
            {
                // This runs for the first handler of any event, or the first one after all
                // handlers were removed: find the connection point and create the list before
                // advising.
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                // One sink is created per handler, even when the same delegate is added twice.
                // Each copy gets its own cookie, and each later remove takes away one of them.
                _IDeviceSearchEvents_SinkHelper tmpSinkHelper = new _IDeviceSearchEvents_SinkHelper();
                int tmpCookie = 0;
                // Advise registers the sink with the native component and returns the cookie for
                // this registration. If Advise throws, the sink never reaches the list.
                this.m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);
                // Stored so that the matching remove can pass it to Unadvise.
                tmpSinkHelper.m_dwCookie = tmpCookie;
                // Only this delegate is set. That is how the sink knows which callback to forward.
                tmpSinkHelper.m_SearchDeviceEventDelegate = value;
                // The list keeps the sink reachable from managed code, and the remove methods
                // search it.
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
            finally
            {
                // Released in finally, so a failure in Init or Advise does not leave the provider
                // locked.
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// SearchDeviceEvent イベントのハンドラを削除します。
        /// </summary>
        /// <param name="value">イベント ハンドラのデリゲートを識別します。</param>
        public void remove_SearchDeviceEvent(_IDeviceSearchEvents_SearchDeviceEventEventHandler value)
        {
            // Uses the same lock as the add methods, so a removal cannot interleave with an Advise
            // running on another thread.
            System.Threading.Monitor.Enter(this);
            try
            {
                // A null list means nothing is advised. Removing a handler that was never added,
                // or removing after the last handler has gone, does nothing.
                if ((this.m_aEventSinkHelpers != null))
                {
                    // Count is read before any removal, so it still includes the sink about to be
                    // removed. A count of one therefore means the list becomes empty.
                    int count = this.m_aEventSinkHelpers.Count;
                    // Searches in insertion order and stops at the first match. If the same
                    // delegate was added twice, one remove call takes away only the earlier
                    // registration.
                    for (int tmpIndex = 0; (tmpIndex < count); tmpIndex++)
                    {
                        _IDeviceSearchEvents_SinkHelper tmpSinkHelper = ((_IDeviceSearchEvents_SinkHelper)(this.m_aEventSinkHelpers[tmpIndex]));
                        // Delegate Equals compares target and method, so a new delegate built from
                        // the same method on the same object still matches. Sinks for other events
                        // have a null SearchDeviceEvent delegate and are skipped.
                        if ((((tmpSinkHelper.m_SearchDeviceEventDelegate != null) 
                                    && tmpSinkHelper.m_SearchDeviceEventDelegate.Equals(value)) 
                                    && true))
                        {
                            // RemoveAt shifts later elements down, but the loop breaks right after
                            // this step, so no element is read from the shifted list.
                            this.m_aEventSinkHelpers.RemoveAt(tmpIndex);
                            // The cookie saved at add time identifies which registration the
                            // native component should stop calling.
                            this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            // Count covers sinks of all four events. With one SearchDeviceEvent
                            // handler and one SearchCompleteEvent handler, count is 2, and
                            // removing either one keeps the connection point for the other.
                            if ((count > 1))
                            {
                                break;
                            }
                            // Reached only when this was the last sink of any event. The runtime's
                            // reference to the connection point is released, and the next add will
                            // call Init to find it again.
                            Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            // Both fields go back to null together, so the add methods can treat a
                            // null connection point as a sign that the list must be rebuilt as
                            // well.
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally
            {
                // Paired with the Enter above and runs even if Unadvise throws.
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// The interface's event: += and -= go to the add_ and remove_ methods above.
        /// </summary>
        event _IDeviceSearchEvents_SearchDeviceEventEventHandler _IDeviceSearchEvents_Event.SearchDeviceEvent
        {
            add
            {
                this.add_SearchDeviceEvent(value);
            }
            remove
            {
                this.remove_SearchDeviceEvent(value);
            }
        }

        /// <summary>
        /// SearchCompleteEvent イベントのハンドラを追加します。
        /// </summary>
        /// <param name="value">イベント ハンドラのデリゲートを識別します。</param>
        public void add_SearchCompleteEvent(_IDeviceSearchEvents_SearchCompleteEventEventHandler value)
        {
            // Follows the same steps as add_SearchDeviceEvent: initialise if needed, advise a new
            // sink, record its cookie, and keep the sink in the shared list.
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                _IDeviceSearchEvents_SinkHelper tmpSinkHelper = new _IDeviceSearchEvents_SinkHelper();
                int tmpCookie = 0;
                this.m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);
                tmpSinkHelper.m_dwCookie = tmpCookie;
                // This sink forwards only SearchCompleteEvent callbacks, even though the native
                // component calls every advised sink for every event.
                tmpSinkHelper.m_SearchCompleteEventDelegate = value;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// SearchCompleteEvent イベントのハンドラを削除します。
        /// </summary>
        /// <param name="value">イベント ハンドラのデリゲートを識別します。</param>
        public void remove_SearchCompleteEvent(_IDeviceSearchEvents_SearchCompleteEventEventHandler value)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                // Removal before any add, or after everything was removed, is a no-op here as
                // well.
                if ((this.m_aEventSinkHelpers != null))
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int tmpIndex = 0; (tmpIndex < count); tmpIndex++)
                    {
                        _IDeviceSearchEvents_SinkHelper tmpSinkHelper = ((_IDeviceSearchEvents_SinkHelper)(this.m_aEventSinkHelpers[tmpIndex]));
                        // Matches only on the SearchCompleteEvent delegate, so a delegate added
                        // under a different event is never removed by this method.
                        if ((((tmpSinkHelper.m_SearchCompleteEventDelegate != null) 
                                    && tmpSinkHelper.m_SearchCompleteEventDelegate.Equals(value)) 
                                    && true))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(tmpIndex);
                            this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            // Count here also includes sinks of the other three events.
                            if ((count > 1))
                            {
                                break;
                            }
                            // This was the last sink overall: release and reset so that a later
                            // add runs Init again.
                            Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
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
        event _IDeviceSearchEvents_SearchCompleteEventEventHandler _IDeviceSearchEvents_Event.SearchCompleteEvent
        {
            add
            {
                this.add_SearchCompleteEvent(value);
            }
            remove
            {
                this.remove_SearchCompleteEvent(value);
            }
        }

        /// <summary>
        /// SelectSmartPhone イベントのハンドラを追加します。
        /// </summary>
        /// <param name="value">イベント ハンドラのデリゲートを識別します。</param>
        public void add_SelectSmartPhone(_IDeviceSearchEvents_SelectSmartPhoneEventHandler value)
        {
            // Locks the provider, initialises on first use, then advises one sink that carries
            // only the SelectSmartPhone delegate.
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                _IDeviceSearchEvents_SinkHelper tmpSinkHelper = new _IDeviceSearchEvents_SinkHelper();
                int tmpCookie = 0;
                this.m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);
                tmpSinkHelper.m_dwCookie = tmpCookie;
                // Until this assignment the sink's delegates are all null, so any callback it
                // receives does nothing.
                tmpSinkHelper.m_SelectSmartPhoneDelegate = value;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// SelectSmartPhone イベントのハンドラを削除します。
        /// </summary>
        /// <param name="value">イベント ハンドラのデリゲートを識別します。</param>
        public void remove_SelectSmartPhone(_IDeviceSearchEvents_SelectSmartPhoneEventHandler value)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                // Guards against a provider that never had a handler or has already been fully
                // cleared.
                if ((this.m_aEventSinkHelpers != null))
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int tmpIndex = 0; (tmpIndex < count); tmpIndex++)
                    {
                        _IDeviceSearchEvents_SinkHelper tmpSinkHelper = ((_IDeviceSearchEvents_SinkHelper)(this.m_aEventSinkHelpers[tmpIndex]));
                        // Only sinks holding an equal SelectSmartPhone delegate qualify. The first
                        // one found in insertion order is removed.
                        if ((((tmpSinkHelper.m_SelectSmartPhoneDelegate != null) 
                                    && tmpSinkHelper.m_SelectSmartPhoneDelegate.Equals(value)) 
                                    && true))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(tmpIndex);
                            this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            // If sinks of any event remain, keep the connection point and list for
                            // them.
                            if ((count > 1))
                            {
                                break;
                            }
                            // Reached with a count of one, meaning the list is now empty, so the
                            // connection point is released and both fields are reset.
                            Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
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
        event _IDeviceSearchEvents_SelectSmartPhoneEventHandler _IDeviceSearchEvents_Event.SelectSmartPhone
        {
            add
            {
                this.add_SelectSmartPhone(value);
            }
            remove
            {
                this.remove_SelectSmartPhone(value);
            }
        }

        /// <summary>
        /// PairingCompleteEvent イベントのハンドラを追加します。
        /// </summary>
        /// <param name="value">イベント ハンドラのデリゲートを識別します。</param>
        public void add_PairingCompleteEvent(_IDeviceSearchEvents_PairingCompleteEventEventHandler value)
        {
            // Uses the same lock and lazy Init as the other add methods, so handlers for different
            // events share one connection point.
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                _IDeviceSearchEvents_SinkHelper tmpSinkHelper = new _IDeviceSearchEvents_SinkHelper();
                int tmpCookie = 0;
                this.m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);
                tmpSinkHelper.m_dwCookie = tmpCookie;
                // PairingCompleteEvent callbacks carry one int, which this sink passes to the
                // delegate set here.
                tmpSinkHelper.m_PairingCompleteEventDelegate = value;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// PairingCompleteEvent イベントのハンドラを削除します。
        /// </summary>
        /// <param name="value">イベント ハンドラのデリゲートを識別します。</param>
        public void remove_PairingCompleteEvent(_IDeviceSearchEvents_PairingCompleteEventEventHandler value)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                // Nothing to search when the list is null.
                if ((this.m_aEventSinkHelpers != null))
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int tmpIndex = 0; (tmpIndex < count); tmpIndex++)
                    {
                        _IDeviceSearchEvents_SinkHelper tmpSinkHelper = ((_IDeviceSearchEvents_SinkHelper)(this.m_aEventSinkHelpers[tmpIndex]));
                        // Only the PairingCompleteEvent delegate is compared. Adding a handler
                        // twice leaves one registration after a single remove.
                        if ((((tmpSinkHelper.m_PairingCompleteEventDelegate != null) 
                                    && tmpSinkHelper.m_PairingCompleteEventDelegate.Equals(value)) 
                                    && true))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(tmpIndex);
                            this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            // Other events' sinks in the list keep the connection point alive.
                            if ((count > 1))
                            {
                                break;
                            }
                            // The last sink of any event is gone: release the connection point so
                            // the next add finds it again through Init.
                            Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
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
        event _IDeviceSearchEvents_PairingCompleteEventEventHandler _IDeviceSearchEvents_Event.PairingCompleteEvent
        {
            add
            {
                this.add_PairingCompleteEvent(value);
            }
            remove
            {
                this.remove_PairingCompleteEvent(value);
            }
        }

        /// <summary>
        /// Only stores the container. The cast throws InvalidCastException if the object does not
        /// implement IConnectionPointContainer. No connection point is looked up until the first
        /// handler is added.
        /// </summary>
        public _IDeviceSearchEvents_EventProvider(object container)
        {
            m_ConnectionPointContainer = ((IConnectionPointContainer)(container));
        }
        
        /// <summary>
        /// Only suppresses finalisation. Advised sinks and the connection point are released solely
        /// through the remove methods.
        /// </summary>
        public void Dispose()
        {
            System.GC.SuppressFinalize(this);
        }
    }
    
    /// <summary>
    /// IBluetoothCWEvents の CoClass および _IBluetoothCWEvents 用イベント ヘルパー クラスを表します。
    /// </summary>
    [global::System.Runtime.InteropServices.TypeLibType(((short)(16)))]
    [global::System.Runtime.InteropServices.ClassInterface(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    public sealed class _IBluetoothCWEvents_SinkHelper : _IBluetoothCWEvents
    {
        
        /// <summary>
        /// イベントの情報を格納するデリゲートへの参照を表します。
        /// </summary>
        public _IBluetoothCWEvents_InitTestEventHandler m_InitTestDelegate;
        
        /// <summary>
        /// イベントの情報を格納するデリゲートへの参照を表します。
        /// </summary>
        public _IBluetoothCWEvents_EnumBTEventHandler m_EnumBTDelegate;
        
        /// <summary>
        /// イベントの情報を格納するデリゲートへの参照を表します。
        /// </summary>
        public _IBluetoothCWEvents_BTErrorEventHandler m_BTErrorDelegate;
        
        /// <summary>
        /// 接続ポイントのユーザー識別に使用する情報を格納します。
        /// </summary>
        public int m_dwCookie;
        
        /// <summary>
        /// DeviceSearchLib.InitTest イベントを受け取ります。
        /// </summary>
        public void InitTest(string a)
        {
            // Skipped when this sink was created for EnumBT or BTError. Every sink on the
            // connection point receives this call.
            if ((this.m_InitTestDelegate != null))
            {
                this.m_InitTestDelegate(a);
            }
        }
        
        /// <summary>
        /// DeviceSearchLib.EnumBT イベントを受け取ります。
        /// </summary>
        public void EnumBT(string a)
        {
            // The string is forwarded unchanged. Only the sink added through add_EnumBT has this
            // delegate.
            if ((this.m_EnumBTDelegate != null))
            {
                this.m_EnumBTDelegate(a);
            }
        }
        
        /// <summary>
        /// DeviceSearchLib.BTError イベントを受け取ります。
        /// </summary>
        public void BTError(string a)
        {
            // As with the other callbacks, a sink whose BTError delegate is null ignores the call.
            if ((this.m_BTErrorDelegate != null))
            {
                this.m_BTErrorDelegate(a);
            }
        }
        
        /// <summary>
        /// Internal, so only the provider below creates these sinks, one per added handler.
        /// </summary>
        internal _IBluetoothCWEvents_SinkHelper()
        {
            // Replaced by the cookie that Advise returns. Unadvise needs that cookie later.
            this.m_dwCookie = 0;
            this.m_InitTestDelegate = null;
            this.m_EnumBTDelegate = null;
            this.m_BTErrorDelegate = null;
        }
    }
    
    /// <summary>
    /// DeviceSearchLib._IBluetoothCWEvents_Event 用の COM イベント プロキシ クラスを表します。
    /// </summary>
    internal sealed class _IBluetoothCWEvents_EventProvider : _IBluetoothCWEvents_Event, IDisposable
    {
        
        /// <summary>
        /// コネクション ポイントのコンテナを表します。
        /// </summary>
        private IConnectionPointContainer m_ConnectionPointContainer;

        /// <summary>
        /// Sinks for all three events together. Null before the first add and after the last
        /// remove.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;

        /// <summary>
        /// Shared by InitTest, EnumBT and BTError. Null means Init must run before the next Advise.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Runs only under the provider's lock and only when the connection point is null, creating
        /// a new list at the same time.
        /// </summary>
        private void Init()
        {
            IConnectionPoint tmpConnectionPoint = null;
            // These sixteen bytes form the interface ID passed to FindConnectionPoint. It differs
            // from the device-search provider's ID.
            System.Guid tmpIID = new System.Guid(new byte[] {
                        129,
                        157,
                        155,
                        150,
                        21,
                        168,
                        31,
                        75,
                        133,
                        123,
                        71,
                        50,
                        126,
                        150,
                        39,
                        196});
            // If this throws, neither field is assigned and the calling add method leaves through
            // its finally block.
            this.m_ConnectionPointContainer.FindConnectionPoint(ref tmpIID, out tmpConnectionPoint);
            this.m_ConnectionPoint = ((IConnectionPoint)(tmpConnectionPoint));
            // Starts empty. The add methods append one sink per handler.
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        /// InitTest イベントのハンドラを追加します。
        /// </summary>
        /// <param name="value">イベント ハンドラのデリゲートを識別します。</param>
        public void add_InitTest(_IBluetoothCWEvents_InitTestEventHandler value)
        {
            // Locks the provider itself, as all add and remove methods here do, so the shared
            // fields change one at a time.
            System.Threading.Monitor.Enter(this);
            try
            {
                // The first handler of any of the three events triggers the lookup.
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                // A new sink for every handler, including repeated additions of the same delegate.
                _IBluetoothCWEvents_SinkHelper tmpSinkHelper = new _IBluetoothCWEvents_SinkHelper();
                int tmpCookie = 0;
                // If Advise throws, the sink is neither recorded nor listed.
                this.m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);
                tmpSinkHelper.m_dwCookie = tmpCookie;
                // The only delegate set on this sink, so it forwards InitTest callbacks alone.
                tmpSinkHelper.m_InitTestDelegate = value;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// InitTest イベントのハンドラを削除します。
        /// </summary>
        /// <param name="value">イベント ハンドラのデリゲートを識別します。</param>
        public void remove_InitTest(_IBluetoothCWEvents_InitTestEventHandler value)
        {
            // Same lock as the add methods.
            System.Threading.Monitor.Enter(this);
            try
            {
                // Null list: nothing was added, or everything was removed, so the call does
                // nothing.
                if ((this.m_aEventSinkHelpers != null))
                {
                    // Read before RemoveAt, so a value of one means the removed sink was the last
                    // of any event.
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int tmpIndex = 0; (tmpIndex < count); tmpIndex++)
                    {
                        _IBluetoothCWEvents_SinkHelper tmpSinkHelper = ((_IBluetoothCWEvents_SinkHelper)(this.m_aEventSinkHelpers[tmpIndex]));
                        // Compares only the InitTest delegate. The first equal one in insertion
                        // order is removed.
                        if ((((tmpSinkHelper.m_InitTestDelegate != null) 
                                    && tmpSinkHelper.m_InitTestDelegate.Equals(value)) 
                                    && true))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(tmpIndex);
                            this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            // Other sinks remain, so the connection point is still needed.
                            if ((count > 1))
                            {
                                break;
                            }
                            // Last sink: release the connection point and reset both fields, so
                            // the next add repeats Init.
                            Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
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
        event _IBluetoothCWEvents_InitTestEventHandler _IBluetoothCWEvents_Event.InitTest
        {
            add
            {
                this.add_InitTest(value);
            }
            remove
            {
                this.remove_InitTest(value);
            }
        }

        /// <summary>
        /// EnumBT イベントのハンドラを追加します。
        /// </summary>
        /// <param name="value">イベント ハンドラのデリゲートを識別します。</param>
        public void add_EnumBT(_IBluetoothCWEvents_EnumBTEventHandler value)
        {
            // Follows the same locking and lazy initialisation as add_InitTest.
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                _IBluetoothCWEvents_SinkHelper tmpSinkHelper = new _IBluetoothCWEvents_SinkHelper();
                int tmpCookie = 0;
                this.m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);
                tmpSinkHelper.m_dwCookie = tmpCookie;
                // This sink forwards EnumBT callbacks only. The native side still calls it for
                // every event.
                tmpSinkHelper.m_EnumBTDelegate = value;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// EnumBT イベントのハンドラを削除します。
        /// </summary>
        /// <param name="value">イベント ハンドラのデリゲートを識別します。</param>
        public void remove_EnumBT(_IBluetoothCWEvents_EnumBTEventHandler value)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                // A removal on an empty provider is ignored.
                if ((this.m_aEventSinkHelpers != null))
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int tmpIndex = 0; (tmpIndex < count); tmpIndex++)
                    {
                        _IBluetoothCWEvents_SinkHelper tmpSinkHelper = ((_IBluetoothCWEvents_SinkHelper)(this.m_aEventSinkHelpers[tmpIndex]));
                        // Only the EnumBT delegate is compared, so handlers added under other
                        // events are left alone.
                        if ((((tmpSinkHelper.m_EnumBTDelegate != null) 
                                    && tmpSinkHelper.m_EnumBTDelegate.Equals(value)) 
                                    && true))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(tmpIndex);
                            this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            // Count includes InitTest and BTError sinks. One of each plus one
                            // EnumBT handler gives 3, so removing the EnumBT handler keeps the
                            // connection point.
                            if ((count > 1))
                            {
                                break;
                            }
                            // Release and reset only when the list has just become empty.
                            Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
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
        event _IBluetoothCWEvents_EnumBTEventHandler _IBluetoothCWEvents_Event.EnumBT
        {
            add
            {
                this.add_EnumBT(value);
            }
            remove
            {
                this.remove_EnumBT(value);
            }
        }

        /// <summary>
        /// BTError イベントのハンドラを追加します。
        /// </summary>
        /// <param name="value">イベント ハンドラのデリゲートを識別します。</param>
        public void add_BTError(_IBluetoothCWEvents_BTErrorEventHandler value)
        {
            // Lock, initialise if needed, advise, record the cookie, and list the sink, in that
            // order.
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                _IBluetoothCWEvents_SinkHelper tmpSinkHelper = new _IBluetoothCWEvents_SinkHelper();
                int tmpCookie = 0;
                this.m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);
                tmpSinkHelper.m_dwCookie = tmpCookie;
                // The sink built here forwards BTError strings only.
                tmpSinkHelper.m_BTErrorDelegate = value;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// BTError イベントのハンドラを削除します。
        /// </summary>
        /// <param name="value">イベント ハンドラのデリゲートを識別します。</param>
        public void remove_BTError(_IBluetoothCWEvents_BTErrorEventHandler value)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                // No list means no registrations to remove.
                if ((this.m_aEventSinkHelpers != null))
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int tmpIndex = 0; (tmpIndex < count); tmpIndex++)
                    {
                        _IBluetoothCWEvents_SinkHelper tmpSinkHelper = ((_IBluetoothCWEvents_SinkHelper)(this.m_aEventSinkHelpers[tmpIndex]));
                        // Matches on the BTError delegate only, taking the earliest equal
                        // registration.
                        if ((((tmpSinkHelper.m_BTErrorDelegate != null) 
                                    && tmpSinkHelper.m_BTErrorDelegate.Equals(value)) 
                                    && true))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(tmpIndex);
                            this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            // Keeps the connection point while any sink of the three events
                            // remains.
                            if ((count > 1))
                            {
                                break;
                            }
                            // The list is empty now: release the connection point so a later add
                            // finds it again.
                            Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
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
        event _IBluetoothCWEvents_BTErrorEventHandler _IBluetoothCWEvents_Event.BTError
        {
            add
            {
                this.add_BTError(value);
            }
            remove
            {
                this.remove_BTError(value);
            }
        }

        /// <summary>
        /// Stores the container only. The cast throws InvalidCastException for an object without
        /// IConnectionPointContainer, and the lookup waits until the first add.
        /// </summary>
        public _IBluetoothCWEvents_EventProvider(object container)
        {
            m_ConnectionPointContainer = ((IConnectionPointContainer)(container));
        }
        
        /// <summary>
        /// Only suppresses finalisation. Registrations end only through the remove methods.
        /// </summary>
        public void Dispose()
        {
            System.GC.SuppressFinalize(this);
        }
    }
    
    /// <summary>
    /// ComImport with this Guid makes new BluetoothCWClass() create the registered native object.
    /// ComSourceInterfaces names _IBluetoothCWEvents as its event source, which lets handlers be
    /// attached through _IBluetoothCWEvents_Event.
    /// </summary>
    [global::System.Runtime.InteropServices.ComSourceInterfaces("DeviceSearchLib._IBluetoothCWEvents\0\0")]
    [global::System.Runtime.InteropServices.ClassInterface(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    [global::System.Runtime.InteropServices.Guid("0016A7BC-C573-480D-8FE1-9F952C34589E")]
    [global::System.Runtime.InteropServices.TypeLibType(global::System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [global::System.Runtime.InteropServices.ComImport()]
    public class BluetoothCWClass : IBluetoothCW, BluetoothCW, _IBluetoothCWEvents_Event
    {
        public virtual extern event _IBluetoothCWEvents_InitTestEventHandler InitTest;
        public virtual extern event _IBluetoothCWEvents_EnumBTEventHandler EnumBT;
        public virtual extern event _IBluetoothCWEvents_BTErrorEventHandler BTError;
        
        /// <summary>
        /// An extern InternalCall with no managed body: the runtime sends the call to the native
        /// object under DispId 1, the same ID used on IBluetoothCW, and returns its int unchanged.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(1)]
        public virtual extern int SearchBluetooth();
    }
    
    /// <summary>
    /// Created like BluetoothCWClass, but it uses _IDeviceSearchEvents as its event source. Its
    /// eleven methods carry DispIds 1 to 11, matching IDeviceSearch.
    /// </summary>
    [global::System.Runtime.InteropServices.ComSourceInterfaces("DeviceSearchLib._IDeviceSearchEvents\0\0")]
    [global::System.Runtime.InteropServices.ClassInterface(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    [global::System.Runtime.InteropServices.Guid("369773B6-B67A-4C67-A2A6-E590834F6533")]
    [global::System.Runtime.InteropServices.TypeLibType(global::System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [global::System.Runtime.InteropServices.ComImport()]
    public class DeviceSearchClass : IDeviceSearch, DeviceSearch, _IDeviceSearchEvents_Event
    {
        public virtual extern event _IDeviceSearchEvents_SearchDeviceEventEventHandler SearchDeviceEvent;
        public virtual extern event _IDeviceSearchEvents_SearchCompleteEventEventHandler SearchCompleteEvent;
        public virtual extern event _IDeviceSearchEvents_SelectSmartPhoneEventHandler SelectSmartPhone;
        public virtual extern event _IDeviceSearchEvents_PairingCompleteEventEventHandler PairingCompleteEvent;
        
        /// <summary>
        /// The int return value is passed back as is. In this code, device details reach managed
        /// code only through SearchDeviceEvent arguments.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(1)]
        public virtual extern int SearchDevice();

        /// <summary>
        /// Selects by integer index. TestGetConnData2 takes a device name instead.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(2)]
        public virtual extern void TestGetConnData([global::System.Runtime.InteropServices.In()] int index);
        
        /// <summary>
        /// The name is marshalled as a BSTR and marked In, so any change the native side makes is
        /// not copied back.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(3)]
        public virtual extern void TestGetConnData2([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string deviceName);
        
        /// <summary>
        /// Nothing in managed code checks the index range. Any int is passed straight to the native
        /// object.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(4)]
        public virtual extern void Connect([global::System.Runtime.InteropServices.In()] int index);
        
        /// <summary>
        /// Takes both a name and an address, each as a one-way BSTR.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(5)]
        public virtual extern void ConnectByName([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string deviceName, [global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string devAddr);
        
        /// <summary>
        /// Returns a plain int, not SEARCHEDBTPAIRINGSTATE. Any mapping between the two is left to
        /// callers.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(6)]
        public virtual extern int IsPaired([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string devAddr);
        
        /// <summary>
        /// The address and the passwd string both travel as one-way BSTRs.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(7)]
        public virtual extern int DoPair([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string devAddr, [global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string passwd);
        
        /// <summary>
        /// The counterpart of DoPair. It takes only the address and returns the native int
        /// unchanged.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(8)]
        public virtual extern int DoUnPair([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string devAddr);
        
        /// <summary>
        /// Takes no arguments and returns nothing, so managed code gets no result from this call.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(9)]
        public virtual extern void SearchStop();
        
        /// <summary>
        /// ComAliasName records the type-library alias of the return type. The value arrives
        /// already typed as SEARCHBTSTACKTYPE.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(10)]
        [return: global::System.Runtime.InteropServices.ComAliasName("DeviceSearchLib.SEARCHBTSTACKTYPE")]
        public virtual extern SEARCHBTSTACKTYPE BTStackType();
        
        /// <summary>
        /// modemName and cid are out parameters without In, so they carry data only from the native
        /// side back to the caller.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(11)]
        public virtual extern void EnableDUNService([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string devAddr, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] out string modemName, out int cid);
    }
    
    /// <summary>
    /// Declares the native interface with its ID. BluetoothCWClass.SearchBluetooth uses the same
    /// DispId, so calls through either one reach the same native method.
    /// </summary>
    [global::System.Runtime.InteropServices.TypeLibType(((short)(4288)))]
    [global::System.Runtime.InteropServices.ComImport()]
    [global::System.Runtime.InteropServices.Guid("037ED30D-FCD6-45C4-BF58-DF38FF24D251")]
    public interface IBluetoothCW
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(1)]
        int SearchBluetooth();
    }
    
    /// <summary>
    /// Lists the native methods with DispIds 1 to 11. DeviceSearchClass repeats them with the same
    /// DispIds and signatures, so a change to one must be mirrored in the other.
    /// </summary>
    [global::System.Runtime.InteropServices.TypeLibType(((short)(4288)))]
    [global::System.Runtime.InteropServices.ComImport()]
    [global::System.Runtime.InteropServices.Guid("29BE3C69-B6B7-433D-BDF1-94B5BB2A1679")]
    public interface IDeviceSearch
    {
        /// <summary>
        /// DispId 1, the same ID BluetoothCWClass uses for its own method on a different interface.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(1)]
        int SearchDevice();

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(2)]
        void TestGetConnData([global::System.Runtime.InteropServices.In()] int index);
        
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(3)]
        void TestGetConnData2([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string deviceName);
        
        /// <summary>
        /// The index-based connect. ConnectByName is the name-and-address form.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(4)]
        void Connect([global::System.Runtime.InteropServices.In()] int index);
        
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(5)]
        void ConnectByName([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string deviceName, [global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string devAddr);
        
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(6)]
        int IsPaired([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string devAddr);
        
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(7)]
        int DoPair([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string devAddr, [global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string passwd);
        
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(8)]
        int DoUnPair([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string devAddr);
        
        /// <summary>
        /// Marshalled with no arguments and no return value.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(9)]
        void SearchStop();
        
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(10)]
        [return: global::System.Runtime.InteropServices.ComAliasName("DeviceSearchLib.SEARCHBTSTACKTYPE")]
        SEARCHBTSTACKTYPE BTStackType();
        
        /// <summary>
        /// The out string is marshalled back as a BSTR and the out int as a plain integer.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(11)]
        void EnableDUNService([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string devAddr, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] out string modemName, out int cid);
    }
    
    /// <summary>
    /// default(SEARCHBTSTACKTYPE) is 0, which is BT_STACK_TYPE_MS, not the -1 member. A test of
    /// value &gt;= 0 separates BT_STACK_TYPE_UNLOAD from the other four members.
    /// </summary>
    [global::System.Runtime.InteropServices.GuidAttribute("5152E4D6-7EB8-44E2-8C45-B3206CAFA8D8")]
    public enum SEARCHBTSTACKTYPE
    {
        
        /// <summary>
        /// The only negative member.
        /// </summary>
        BT_STACK_TYPE_UNLOAD = -1,
        
        BT_STACK_TYPE_MS = 0,
        
        BT_STACK_TYPE_WIDCOMM = 1,
        
        BT_STACK_TYPE_BLUESOLEIL = 2,
        
        BT_STACK_TYPE_TOSHIBA = 3,
    }
    
    /// <summary>
    /// There is no zero member, so a default-initialised field of this type holds 0, which matches
    /// neither PAIRED nor UNPAIRED.
    /// </summary>
    [global::System.Runtime.InteropServices.GuidAttribute("8FCAA49A-6447-48B7-B0D3-DF6C2788DCDC")]
    public enum SEARCHEDBTPAIRINGSTATE
    {
        
        PAIRED = 1,
        
        UNPAIRED = 2,
    }
    
    /// <summary>
    /// Each member is a different single bit from 1 to 2048, so no two overlap. The enum has no
    /// Flags attribute, so ToString on a combined value prints a number rather than member names.
    /// </summary>
    [global::System.Runtime.InteropServices.GuidAttribute("37C2F629-4042-4A46-8A00-593AA0AE2578")]
    public enum SEARCHEDCONNECTIONSTATE
    {
        
        SEARCHED_CONNECTION_STATE_DISCONNECTED = 1,
        
        SEARCHED_CONNECTION_STATE_CONNECTED = 2,
        
        SEARCHED_CONNECTION_STATE_OPENING = 4,
        
        SEARCHED_CONNECTION_STATE_OPENED = 8,
        
        SEARCHED_CONNECTION_STATE_SENDING = 16,
        
        SEARCHED_CONNECTION_STATE_RECEVING = 32,
        
        SEARCHED_CONNECTION_STATE_CLOSEING = 64,
        
        /// <summary>
        /// Bit 128. Together with CORRUPTED at 256, these are the two highest state bits below the
        /// 512 member.
        /// </summary>
        SEARCHED_CONNECTION_STATE_ERROR = 128,
        
        SEARCHED_CONNECTION_STATE_CORRUPTED = 256,
        
        /// <summary>
        /// The only member whose name uses EVENT rather than STATE. It takes bit 512.
        /// </summary>
        SEARCHED_CONNECTION_EVENT_CALL = 512,
        
        /// <summary>
        /// A phone found in download (firmware) mode; the serial search shows it with its own icon.
        /// </summary>
        SEARCHED_CONNECTION_STATE_DOWNLOAD = 1024,
        
        /// <summary>
        /// A phone found as a plain MTP device, not yet connected to the program; the serial
        /// search lets only such a phone be connected.
        /// </summary>
        SEARCHED_CONNECTION_STATE_MTP = 2048,
    }
    
    /// <summary>
    /// Values 1 to 4 are consecutive, then SEARCHED_DEVICE_ETC jumps to 16. A value from 5 to 15
    /// sent by the native side still casts, but as an unnamed number.
    /// </summary>
    [global::System.Runtime.InteropServices.GuidAttribute("3A33E9E3-A744-4856-AFD4-6EC4D82BAC5E")]
    public enum SEARCHEDDEVICETYPE
    {
        
        SEARCHED_DEVICE_MOBILE = 1,
        
        SEARCHED_DEVICE_MP3 = 2,
        
        SEARCHED_DEVICE_DICA = 3,
        
        SEARCHED_DEVICE_CAM = 4,
        
        /// <summary>
        /// The catch-all member, kept apart from the consecutive values below it.
        /// </summary>
        SEARCHED_DEVICE_ETC = 16,
    }
}
