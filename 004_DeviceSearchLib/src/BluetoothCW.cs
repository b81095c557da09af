namespace DeviceSearchLib
{
    /// <summary>
    /// Coclass interface with IBluetoothCW's GUID: new BluetoothCW() creates a BluetoothCWClass,
    /// and the interface adds the events of its source _IBluetoothCWEvents.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImport()]
    [global::System.Runtime.InteropServices.Guid("037ED30D-FCD6-45C4-BF58-DF38FF24D251")]
    [global::System.Runtime.InteropServices.CoClass(typeof(BluetoothCWClass))]
    public interface BluetoothCW : IBluetoothCW, _IBluetoothCWEvents_Event
    {
    }
}
