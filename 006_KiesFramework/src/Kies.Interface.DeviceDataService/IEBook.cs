namespace Kies.Interface.DeviceDataService
{
    /// <summary>
    /// The device's e-book data service, obtained with IDeviceHelper.GetDataService&lt;IEBook&gt;().
    /// </summary>
    public interface IEBook
    {
        /// <summary>
        /// Asks the device to scan for e-books.
        /// </summary>
        void EbookScan();

        void CheckScan(CheckScanDataHandler handler);

        /// <summary>
        /// Reads the scanned e-book list as XML, in one or more parts.
        /// </summary>
        void Load(LoadDataHandler handler);

        /// <summary>
        /// Sends the UTF-8 XML list of e-books imported onto the device
        /// (&lt;MedialLibrary&gt;&lt;MediaItem&gt;&lt;Path&gt;…&lt;/Path&gt;&lt;Filename&gt;…&lt;/Filename&gt;&lt;/MediaItem&gt;…).
        /// </summary>
        void Refresh(byte[] xml);

        void DeInit();
    }
}
