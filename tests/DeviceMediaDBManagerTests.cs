/*
 * Tests of the PC-side cache of device media files (Kies.Common.Util.DeviceMediaDBManager), which
 * is written under the application data folder.
 */
using System.Data;
using Kies.Common.DBManager;
using Kies.Common.Util;
using Kies.Interface.Util;
using Xunit;

namespace Kies.Tests
{
    public class DeviceMediaDBManagerTests : SettingsTest
    {
        private static DeviceMediaFileInfo Item(string device, string memory, ulong size)
        {
            return new DeviceMediaFileInfo { DeviceSpecificID = device, DeviceFilePath = "/a.jpg", DeviceMemType = memory, fileSize = size };
        }

        [Fact]
        public void RecordIsKeyedByDevicePathAndMemory()
        {
            DeviceMediaDBManager cache = new DeviceMediaDBManager(new DBManager());
            cache.AddDeviceMediaFileItem(Item("phone1", "0", 1));
            cache.AddDeviceMediaFileItem(Item("phone1", "1", 2));
            cache.AddDeviceMediaFileItem(Item("phone2", "0", 3));
            cache.AddDeviceMediaFileItem(Item("phone1", "0", 4));
            cache.DeleteDeviceMediaFileItem("phone2", "/a.jpg", "0");

            Assert.Equal(4UL, cache.GetDataRowFromDB("phone1", "/a.jpg", "0")["FileSize"]);
            Assert.Null(cache.GetDataRowFromDB("phone2", "/a.jpg", "0"));
            // The device's copy keeps the key that the pages find records by.
            DataTable table = cache.GetSpecificIDTable("phone1");
            Assert.Equal(2, table.Rows.Count);
            Assert.Equal(2UL, table.Rows.Find(new object[] { "phone1", "/a.jpg", "1" })["FileSize"]);

            // The cache outlives the program: a new database reads the same records back.
            DeviceMediaDBManager reopened = new DeviceMediaDBManager(new DBManager());
            Assert.Equal(4UL, reopened.GetDataRowFromDB("phone1", "/a.jpg", "0")["FileSize"]);
            Assert.Null(reopened.GetDataRowFromDB("phone2", "/a.jpg", "0"));
        }
    }
}
