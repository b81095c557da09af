namespace Kies.Interface.DeviceDataService
{
    /// <summary>
    /// Answer of IEBook.CheckScan: 0 when the scan is done, 2 while it is running.
    /// </summary>
    public delegate void CheckScanDataHandler(uint scanStatus);

    /// <summary>
    /// Answer of IEBook.Load: response 1 for a part of the data, 0 for the last part.
    /// </summary>
    public delegate void LoadDataHandler(long response, byte[] data);
}
