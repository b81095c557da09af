/*
 * One cached record of a device media file: where it is on the device, its thumbnail and
 * metadata, and the PC file it came from. The cache is keyed by (DeviceSpecificID,
 * DeviceFilePath, DeviceMemType).
 */

namespace Kies.Interface.Util
{
    public class DeviceMediaFileInfo
    {
        public string DeviceSpecificID { get; set; }

        public string DeviceFilePath { get; set; }

        public string DeviceMemType { get; set; }

        public ulong fileSize { get; set; }

        public byte[] Image { get; set; }

        public string metaWidth { get; set; }

        public string metaHeight { get; set; }

        public string metaShootingDate { get; set; }

        public string metaDuration { get; set; }

        public string metaDimmension { get; set; }

        public string PCFilePath { get; set; }

        public ulong PCFileSize { get; set; }
    }
}
