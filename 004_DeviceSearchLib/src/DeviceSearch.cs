namespace DeviceSearchLib
{
    /// <summary>
    /// Coclass interface with IDeviceSearch's GUID: new DeviceSearch() creates a DeviceSearchClass,
    /// and the interface adds the events of its source _IDeviceSearchEvents.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImport()]
    [global::System.Runtime.InteropServices.Guid("29BE3C69-B6B7-433D-BDF1-94B5BB2A1679")]
    [global::System.Runtime.InteropServices.CoClass(typeof(DeviceSearchClass))]
    public interface DeviceSearch : IDeviceSearch, _IDeviceSearchEvents_Event
    {
    }
}
