/*
 * Holds the part of the device centre that uses no WPF type. It follows the device service (the
 * stand-in in stubs/DevicePhone), keeps one DeviceHelper per connected phone and raises the device
 * events through the given context (the UI thread's in the program, where the native service's
 * events arrive), or on the service's thread without one. The helpers report through the same
 * context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using DevicePhone;
using Kies.Interface.Device;
using Kies.Interface.Multimedia.Metadata;

namespace Kies.Common.DeviceService
{
    public class DeviceCenterBase : IDisposable
    {
        private readonly SynchronizationContext _context;
        private readonly IFileFormatManager _fileFormatManager;
        private readonly PhoneService _phoneService;
        private readonly List<DeviceHelper> _deviceHelpers = new List<DeviceHelper>();

        public event DeviceEventHandler OnDeviceConnected;
        public event DeviceEventHandler OnDeviceDisconnected;
        public event DeviceEventHandler OnDeviceUnLocked;
        public event DirectEventHandler OnDirectCreated;
        public event DirectEventHandler OnDirectUpdated;
        public event DirectEventHandler OnDirectDeleted;

        public DeviceCenterBase(IFileFormatManager fileFormatManager, SynchronizationContext context)
        {
            _context = context;
            _fileFormatManager = fileFormatManager;
            _phoneService = new PhoneService();
            _phoneService.Connected += PhoneService_Connected;
            _phoneService.Disconnected += PhoneService_Disconnected;
            _phoneService.Unlocked += PhoneService_Unlocked;
            _phoneService.CardInserted += PhoneService_CardInserted;
            _phoneService.CardRemoved += PhoneService_CardRemoved;
        }

        /// <summary>
        /// Runs the action through the context, or at once when there is none.
        /// </summary>
        protected void Post(Action action)
        {
            if (_context != null)
                _context.Post(state => action(), null);
            else
                action();
        }

        #region Device service events

        private void PhoneService_Connected(StandInPhone phone)
        {
            DeviceHelper helper = new DeviceHelper(phone, _fileFormatManager, _context);
            ((Device)helper.Device).Closed += Device_Closed;
            lock (_deviceHelpers)
            {
                _deviceHelpers.Add(helper);
            }

            // Every change on the phone, the program's own jobs' too: the device's file service
            // tells its pages (Access, Delete), the centre tells everyone (Created, Updated,
            // Delete).
            phone.FileCreated += Phone_FileCreated;
            phone.FileChanged += Phone_FileChanged;
            phone.FileDeleted += Phone_FileDeleted;
            Post(() => Raise(OnDeviceConnected, helper));
        }

        /// <summary>
        /// The user closed the phone in the program: the device service lets it go until Connect
        /// (File -> Connected Devices) brings it back.
        /// </summary>
        private void Device_Closed(Device device)
        {
            RemoveDevice(device.Helper);
            _phoneService.Close();
        }

        private void Phone_FileCreated(StandInPhone phone, string path)
        {
            DeviceHelper helper = FindDeviceHelper(phone);
            if (helper == null)
                return;
            Device device = (Device)helper.Device;
            helper.RaiseFileEvent(EventMode.Access, device.GetMemory(path).CreateFileInfo(path));
            Post(() => RaiseDirect(OnDirectCreated, EventMode.Created, device, path));
        }

        private void Phone_FileChanged(StandInPhone phone, string path)
        {
            DeviceHelper helper = FindDeviceHelper(phone);
            if (helper != null)
                Post(() => RaiseDirect(OnDirectUpdated, EventMode.Updated, (Device)helper.Device, path));
        }

        private void Phone_FileDeleted(StandInPhone phone, string path)
        {
            DeviceHelper helper = FindDeviceHelper(phone);
            if (helper == null)
                return;
            Device device = (Device)helper.Device;
            Post(() => RaiseDirect(OnDirectDeleted, EventMode.Delete, device, path));
            helper.RaiseFileEvent(EventMode.Delete, device.GetMemory(path).CreateFileInfo(path));
        }

        private void PhoneService_Disconnected(StandInPhone phone)
        {
            DeviceHelper helper = FindDeviceHelper(phone);
            if (helper != null)
                RemoveDevice(helper);
        }

        private void PhoneService_Unlocked(StandInPhone phone)
        {
            DeviceHelper helper = FindDeviceHelper(phone);
            if (helper != null)
                Post(() => Raise(OnDeviceUnLocked, helper));
        }

        private void PhoneService_CardInserted(StandInPhone phone)
        {
            DeviceHelper helper = FindDeviceHelper(phone);
            if (helper != null)
                Post(((Device)helper.Device).AddCard);
        }

        private void PhoneService_CardRemoved(StandInPhone phone)
        {
            DeviceHelper helper = FindDeviceHelper(phone);
            if (helper != null)
                Post(((Device)helper.Device).RemoveCard);
        }

        private DeviceHelper FindDeviceHelper(StandInPhone phone)
        {
            lock (_deviceHelpers)
            {
                return _deviceHelpers.FirstOrDefault(helper => ((Device)helper.Device).Phone == phone);
            }
        }

        /// <summary>
        /// Drops a phone that went away or that the user closed; its jobs are cancelled.
        /// </summary>
        private void RemoveDevice(DeviceHelper helper)
        {
            lock (_deviceHelpers)
            {
                if (!_deviceHelpers.Remove(helper))
                    return;
            }
            helper.CancelOperations();
            Post(() => Raise(OnDeviceDisconnected, helper));
        }

        private static void Raise(DeviceEventHandler handler, DeviceHelper helper)
        {
            if (handler != null)
                handler(helper);
        }

        private void RaiseDirect(DirectEventHandler handler, EventMode mode, Device device, string path)
        {
            if (handler != null)
                handler(this, new FileServiceEventArgs(mode, device.GetMemory(path).CreateFileInfo(path)));
        }

        #endregion

        public IList<IDeviceInfo> GetConnectedDeviceList()
        {
            lock (_deviceHelpers)
            {
                return _deviceHelpers.Select(helper => (IDeviceInfo)helper.Device).ToList();
            }
        }

        public IDeviceHelper GetDeviceHelper(IDeviceInfo device)
        {
            lock (_deviceHelpers)
            {
                return _deviceHelpers.FirstOrDefault(helper => helper.Device == device);
            }
        }

        public virtual void Dispose()
        {
            _phoneService.Dispose();
        }
    }
}
