/*
 * Keeps one shared set of connection details for three internal device slots and one external
 * slot, plus a list of selected items. Separate parts of the plugin use it to hand a transfer
 * source to each other. The constructor is private, and CreateInstInfo returns the same lazily
 * created instance on every call. A value set by one caller is therefore what every other caller
 * reads until it is replaced.
 */
using Kies.Interface.Device;
using System.Collections.Generic;

namespace Kies.Plugin.DeviceCommonLib
{
    public class SourceConnectionInfo
    {
        private static SourceConnectionInfo _deviceConnectionInfo = null;

        private IDeviceConnectionInfo _DevInfo_Internal = null;
        private IDeviceConnectionInfo _DevInfo_Internal_2 = null;
        private IDeviceConnectionInfo _DevInfo_Internal_3 = null;
        private IDeviceConnectionInfo _DevInfo_External = null;

        private System.Collections.IList _selectedItems = null;

        public IDeviceConnectionInfo DevInfo_Internal
        {
            get { return this._DevInfo_Internal; }
            set { this._DevInfo_Internal = value; }
        }

        public IDeviceConnectionInfo DevInfo_Internal_2
        {
            get { return this._DevInfo_Internal_2; }
            set { this._DevInfo_Internal_2 = value; }
        }

        public IDeviceConnectionInfo DevInfo_Internal_3
        {
            get { return this._DevInfo_Internal_3; }
            set { this._DevInfo_Internal_3 = value; }
        }

        public IDeviceConnectionInfo DevInfo_External
        {
            get { return this._DevInfo_External; }
            set { this._DevInfo_External = value; }
        }

        public System.Collections.IList SelectedItems
        {
            get { return this._selectedItems; }
            set { _selectedItems = value; }
        }

        public static SourceConnectionInfo CreateInstInfo
        {
            get
            {
                // The first read creates the instance and later reads return it; nothing resets
                // its properties, so earlier values persist until they are overwritten.
                if (_deviceConnectionInfo == null)
                {
                    _deviceConnectionInfo = new SourceConnectionInfo();
                }
                return _deviceConnectionInfo;
            }
        }

        private SourceConnectionInfo() {}
    }
}
