namespace DeviceSearchLib
{
    /// <summary>
    /// Dispatch source interface of the Bluetooth search component. The code gives only the order
    /// of the callbacks (that of the sink helper), so the DispIds number them in that order.
    /// </summary>
    [global::System.Runtime.InteropServices.InterfaceType(((short)(2)))]
    [global::System.Runtime.InteropServices.TypeLibType(((short)(4096)))]
    [global::System.Runtime.InteropServices.ComImport()]
    [global::System.Runtime.InteropServices.Guid("969B9D81-A815-4B1F-857B-47327E9627C4")]
    public interface _IBluetoothCWEvents
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(1)]
        void InitTest([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string a);
        
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(2)]
        void EnumBT([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string a);
        
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(3)]
        void BTError([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string a);
    }
    
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _IBluetoothCWEvents_InitTestEventHandler(string a);
    
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _IBluetoothCWEvents_EnumBTEventHandler(string a);
    
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _IBluetoothCWEvents_BTErrorEventHandler(string a);
    
    /// <summary>
    /// Managed view of the _IBluetoothCWEvents source: each += goes to
    /// _IBluetoothCWEvents_EventProvider, which advises a sink helper on the component's connection point.
    /// </summary>
    [global::System.Runtime.InteropServices.ComEventInterface(typeof(_IBluetoothCWEvents), typeof(_IBluetoothCWEvents_EventProvider))]
    [global::System.Runtime.InteropServices.ComVisible(false)]
    [global::System.Runtime.InteropServices.TypeLibType(((short)(16)))]
    public interface _IBluetoothCWEvents_Event
    {
        event _IBluetoothCWEvents_InitTestEventHandler InitTest;
        event _IBluetoothCWEvents_EnumBTEventHandler EnumBT;
        event _IBluetoothCWEvents_BTErrorEventHandler BTError;
    }
}
