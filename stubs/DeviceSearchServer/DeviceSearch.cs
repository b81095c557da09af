/*
 * Stand-in for the native device search server: the COM class that 004_DeviceSearchLib names
 * DeviceSearchClass (CLSID {369773B6-B67A-4C67-A2A6-E590834F6533}), which the program creates
 * with new DeviceSearchLib.DeviceSearch() for File -> Connected Devices
 * (MainWindowVM.SerialSearchCommand_Execute). RegisterCOM /DEVICEMANAGER registers it for the
 * current user as a .NET class. Its events go out through the connection point that the runtime
 * gives a class with ComSourceInterfaces: to the _IDeviceSearchEvents sinks that 004's event
 * provider advises for each handler. Where the runtime hands the program this managed object
 * itself instead of a COM wrapper, the program's handlers go straight to its events, since it is
 * also 004's DeviceSearch with its event interface.
 * The phones it finds are the stand-in phones of stubs/DevicePhone: the folder named by
 * KIES_STANDIN_PHONE_DIR, while it exists. A phone is found with its model name (ModelName in its
 * phone.ini, or the folder's name) and the folder's full path as its address. It is in MTP state,
 * the one the popup offers for connecting, while the user has closed it in the program
 * (PhoneService.Close), until ConnectByName has the device service connect it again as at start;
 * otherwise it is connected. It is no Bluetooth device, so it is reported unpaired.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using DeviceSearchLib;
using DevicePhone;

namespace DeviceSearchServer
{
    [ComVisible(true)]
    [Guid("369773B6-B67A-4C67-A2A6-E590834F6533")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(_IDeviceSearchEvents))]
    public class DeviceSearch : DeviceSearchLib.DeviceSearch
    {
        private volatile bool _isStopped;

        public event _IDeviceSearchEvents_SearchDeviceEventEventHandler SearchDeviceEvent;
        public event _IDeviceSearchEvents_SearchCompleteEventEventHandler SearchCompleteEvent;
        public event _IDeviceSearchEvents_PairingCompleteEventEventHandler PairingCompleteEvent;
        public event _IDeviceSearchEvents_SelectSmartPhoneEventHandler SelectSmartPhone;

        /// <summary>
        /// Starts the search and returns at once: each phone found is reported by SearchDeviceEvent
        /// and the end by SearchCompleteEvent, from another thread, unless SearchStop comes first.
        /// </summary>
        public int SearchDevice()
        {
            _isStopped = false;
            ThreadPool.QueueUserWorkItem(unused =>
            {
                string name;
                string address;
                bool isClosed;
                _IDeviceSearchEvents_SearchDeviceEventEventHandler found = SearchDeviceEvent;
                if (FindPhone(out name, out address, out isClosed) && !_isStopped && found != null)
                {
                    SEARCHEDCONNECTIONSTATE state = isClosed ? SEARCHEDCONNECTIONSTATE.SEARCHED_CONNECTION_STATE_MTP
                        : SEARCHEDCONNECTIONSTATE.SEARCHED_CONNECTION_STATE_CONNECTED;
                    found(default(SEARCHEDMEDIATYPE), SEARCHEDDEVICETYPE.SEARCHED_DEVICE_MOBILE, state,
                        SEARCHEDBTPAIRINGSTATE.UNPAIRED, name, address, 0, 0);
                }
                _IDeviceSearchEvents_SearchCompleteEventEventHandler complete = SearchCompleteEvent;
                if (!_isStopped && complete != null)
                    complete();
            });
            return 0;
        }

        public void SearchStop()
        {
            _isStopped = true;
        }

        /// <summary>
        /// Connects the phone of that name and address if it is still there: a closed one the
        /// device service connects again as at start. Reports by PairingCompleteEvent 1 when it
        /// did, 0 when there was no such phone.
        /// </summary>
        public void ConnectByName(string deviceName, string devAddr)
        {
            string name;
            string address;
            bool isClosed;
            bool isConnected = FindPhone(out name, out address, out isClosed) && name == deviceName && address == devAddr;
            if (isConnected)
                PhoneService.Connect(Environment.GetEnvironmentVariable(PhoneService.FolderVariable));
            _IDeviceSearchEvents_PairingCompleteEventEventHandler paired = PairingCompleteEvent;
            if (paired != null)
                paired(isConnected ? 1 : 0);
        }

        /// <summary>
        /// The stand-in phone as the search sees it; false while there is none.
        /// </summary>
        private static bool FindPhone(out string name, out string address, out bool isClosed)
        {
            name = null;
            address = null;
            isClosed = false;
            string folder = Environment.GetEnvironmentVariable(PhoneService.FolderVariable);
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                return false;

            using (StandInPhone phone = new StandInPhone(folder))
            {
                if (!phone.Info.TryGetValue("ModelName", out name))
                    name = Path.GetFileName(phone.Root);
                address = phone.Root;
                isClosed = PhoneService.IsClosed(folder);
            }
            return true;
        }

        #region Not used by the program

        public void TestGetConnData(int index)
        {
            throw new NotImplementedException();
        }

        public void TestGetConnData2(string deviceName)
        {
            throw new NotImplementedException();
        }

        public void Connect(int index)
        {
            throw new NotImplementedException();
        }

        public int IsPaired(string devAddr)
        {
            throw new NotImplementedException();
        }

        public int DoPair(string devAddr, string passwd)
        {
            throw new NotImplementedException();
        }

        public int DoUnPair(string devAddr)
        {
            throw new NotImplementedException();
        }

        public SEARCHBTSTACKTYPE BTStackType()
        {
            throw new NotImplementedException();
        }

        public void EnableDUNService(string devAddr, out string modemName, out int cid)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
