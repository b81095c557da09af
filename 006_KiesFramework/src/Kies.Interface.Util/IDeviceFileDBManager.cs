/*
 * The PC-side cache of device media files. A record is keyed by device ID, device path and memory
 * type; its row has the columns DeviceSpecificID, DeviceFilePath, DeviceMemType, FileSize, Image,
 * MetaWidth, MetaHeight, MetaShootingDate, MetaDuration, MetaDimmension, PCFilePath and PCFileSize.
 */
using System.Data;

namespace Kies.Interface.Util
{
    public interface IDeviceFileDBManager
    {
        void AddDeviceMediaFileItem(DeviceMediaFileInfo info);

        void DeleteDeviceMediaFileItem(string deviceId, string devicePath, string memType);

        DataRow GetDataRowFromDB(string deviceId, string devicePath, string memType);

        DataTable GetSpecificIDTable(string deviceId);
    }
}
