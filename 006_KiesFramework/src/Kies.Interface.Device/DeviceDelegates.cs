namespace Kies.Interface.Device
{
    /// <summary>
    /// Called when IDeviceHelper.GetMetaData_MTP has copied the file.
    /// </summary>
    public delegate void CallBackHandler();

    /// <summary>
    /// Raised by IDeviceCenter for a whole device.
    /// </summary>
    public delegate void DeviceEventHandler(IDeviceHelper deviceHelper);

    /// <summary>
    /// Raised by IDeviceCenter when a file changes on the device outside a running operation.
    /// </summary>
    public delegate void DirectEventHandler(object sender, FileServiceEventArgs e);

    /// <summary>
    /// Progress callback of a device operation; it returns false when it could not handle the step.
    /// </summary>
    public delegate bool ExecCallback(CallbackInfo info);
}
