/*
 * Keeps the PC-side cache of device media files (thumbnail, metadata and the PC file a device file
 * came from), so a device's list can be shown without reading every file again. Its records live
 * in the core database's "DeviceMediaFile" table, keyed by (DeviceSpecificID, DeviceFilePath,
 * DeviceMemType).
 */
using System;
using System.Data;
using Kies.Interface.Database;
using Kies.Interface.Util;

namespace Kies.Common.Util
{
    public class DeviceMediaDBManager : IDeviceFileDBManager
    {
        private readonly Kies.Common.DBManager.DBManager _dbManager;
        private readonly DataTable _table;

        public DeviceMediaDBManager(IDBManager dbManager)
        {
            _dbManager = (Kies.Common.DBManager.DBManager)dbManager;
            _table = _dbManager.OpenTable("DeviceMediaFile");
            lock (_table)
            {
                AddColumn("DeviceSpecificID", typeof(string));
                AddColumn("DeviceFilePath", typeof(string));
                AddColumn("DeviceMemType", typeof(string));
                AddColumn("FileSize", typeof(ulong));
                AddColumn("Image", typeof(byte[]));
                AddColumn("MetaWidth", typeof(string));
                AddColumn("MetaHeight", typeof(string));
                AddColumn("MetaShootingDate", typeof(string));
                AddColumn("MetaDuration", typeof(string));
                AddColumn("MetaDimmension", typeof(string));
                AddColumn("PCFilePath", typeof(string));
                AddColumn("PCFileSize", typeof(ulong));
                _table.PrimaryKey = new DataColumn[] { _table.Columns["DeviceSpecificID"], _table.Columns["DeviceFilePath"], _table.Columns["DeviceMemType"] };
            }
        }

        /// <summary>
        /// Adds the record, or replaces the one of the same key.
        /// </summary>
        public void AddDeviceMediaFileItem(DeviceMediaFileInfo info)
        {
            lock (_table)
            {
                DataRow row = _table.Rows.Find(new object[] { info.DeviceSpecificID, info.DeviceFilePath, info.DeviceMemType });
                if (row == null)
                {
                    row = _table.NewRow();
                    row["DeviceSpecificID"] = info.DeviceSpecificID;
                    row["DeviceFilePath"] = info.DeviceFilePath;
                    row["DeviceMemType"] = info.DeviceMemType;
                    _table.Rows.Add(row);
                }
                row["FileSize"] = info.fileSize;
                row["Image"] = (object)info.Image ?? DBNull.Value;
                row["MetaWidth"] = info.metaWidth;
                row["MetaHeight"] = info.metaHeight;
                row["MetaShootingDate"] = info.metaShootingDate;
                row["MetaDuration"] = info.metaDuration;
                row["MetaDimmension"] = info.metaDimmension;
                row["PCFilePath"] = info.PCFilePath;
                row["PCFileSize"] = info.PCFileSize;
                _dbManager.SaveTable(_table);
            }
        }

        public void DeleteDeviceMediaFileItem(string deviceId, string devicePath, string memType)
        {
            lock (_table)
            {
                DataRow row = _table.Rows.Find(new object[] { deviceId, devicePath, memType });
                if (row != null)
                {
                    _table.Rows.Remove(row);
                    _dbManager.SaveTable(_table);
                }
            }
        }

        /// <summary>
        /// The record of the file, or null when none is cached.
        /// </summary>
        public DataRow GetDataRowFromDB(string deviceId, string devicePath, string memType)
        {
            lock (_table)
            {
                return _table.Rows.Find(new object[] { deviceId, devicePath, memType });
            }
        }

        /// <summary>
        /// A copy of the device's records, with the same key, that the caller may keep.
        /// </summary>
        public DataTable GetSpecificIDTable(string deviceId)
        {
            lock (_table)
            {
                DataTable deviceTable = _table.Clone();
                foreach (DataRow row in _table.Rows)
                {
                    if (deviceId == (string)row["DeviceSpecificID"])
                    {
                        deviceTable.ImportRow(row);
                    }
                }
                return deviceTable;
            }
        }

        private void AddColumn(string name, Type type)
        {
            if (!_table.Columns.Contains(name))
            {
                _table.Columns.Add(name, type);
            }
        }
    }
}
