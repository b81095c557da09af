/*
 * Declares how the device search component's callbacks reach managed code. The component calls the
 * dispatch source interface by DispId, and each callback has a delegate type with the same
 * parameters. A handler attached to the matching event of _IDeviceSearchEvents_Event receives the
 * arguments the component passed. The order of the four methods fixes their DispIds, so inserting
 * or reordering one renumbers those after it.
 */
namespace DeviceSearchLib
{
    /// <summary>
    /// Dispatch source interface of the device search component. The code gives only the order
    /// of the callbacks (that of the sink helper), so the DispIds number them in that order.
    /// </summary>
    [global::System.Runtime.InteropServices.InterfaceType(((short)(2)))]
    [global::System.Runtime.InteropServices.TypeLibType(((short)(4096)))]
    [global::System.Runtime.InteropServices.ComImport()]
    [global::System.Runtime.InteropServices.Guid("B244B1AE-6098-40EA-B931-8497F34D35F3")]
    public interface _IDeviceSearchEvents
    {
        /// <summary>
        /// Four enum arguments come first and pass through as plain numbers, since
        /// SEARCHEDMEDIATYPE declares no values. Two strings marshalled as BSTRs and two ints
        /// follow.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(1)]
        void SearchDeviceEvent([global::System.Runtime.InteropServices.In()] SEARCHEDMEDIATYPE a, [global::System.Runtime.InteropServices.In()] SEARCHEDDEVICETYPE b, [global::System.Runtime.InteropServices.In()] SEARCHEDCONNECTIONSTATE c, [global::System.Runtime.InteropServices.In()] SEARCHEDBTPAIRINGSTATE d, [global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string e, [global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string f, [global::System.Runtime.InteropServices.In()] int g, [global::System.Runtime.InteropServices.In()] int h);
        
        /// <summary>
        /// Carries no arguments, so a handler learns only that the call came.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(2)]
        void SearchCompleteEvent();
        
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(3)]
        void SelectSmartPhone();
        
        /// <summary>
        /// The single int is passed through unchanged; the code gives it no range.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(4)]
        void PairingCompleteEvent([global::System.Runtime.InteropServices.In()] int a);
    }
    
    /// <summary>
    /// Mirrors SearchDeviceEvent in parameter order and types; changing one without the other
    /// breaks the match between the source method and its event.
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _IDeviceSearchEvents_SearchDeviceEventEventHandler(SEARCHEDMEDIATYPE a, SEARCHEDDEVICETYPE b, SEARCHEDCONNECTIONSTATE c, SEARCHEDBTPAIRINGSTATE d, string e, string f, int g, int h);
    
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _IDeviceSearchEvents_SearchCompleteEventEventHandler();
    
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _IDeviceSearchEvents_SelectSmartPhoneEventHandler();
    
    /// <summary>
    /// Takes the same int as PairingCompleteEvent.
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _IDeviceSearchEvents_PairingCompleteEventEventHandler(int a);
    
    /// <summary>
    /// Managed view of the _IDeviceSearchEvents source: each += goes to
    /// _IDeviceSearchEvents_EventProvider, which advises a sink helper on the component's connection point.
    /// </summary>
    [global::System.Runtime.InteropServices.ComEventInterface(typeof(_IDeviceSearchEvents), typeof(_IDeviceSearchEvents_EventProvider))]
    [global::System.Runtime.InteropServices.ComVisible(false)]
    [global::System.Runtime.InteropServices.TypeLibType(((short)(16)))]
    public interface _IDeviceSearchEvents_Event
    {
        /// <summary>
        /// Each event is named after the source method it relays and uses the delegate declared for
        /// that method.
        /// </summary>
        event _IDeviceSearchEvents_SearchDeviceEventEventHandler SearchDeviceEvent;
        event _IDeviceSearchEvents_SearchCompleteEventEventHandler SearchCompleteEvent;
        event _IDeviceSearchEvents_SelectSmartPhoneEventHandler SelectSmartPhone;
        event _IDeviceSearchEvents_PairingCompleteEventEventHandler PairingCompleteEvent;
    }
}
