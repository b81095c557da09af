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
            _phoneService.CardInserted += phone => PostToDevice(phone, device => device.AddCard());
            _phoneService.CardRemoved += phone => PostToDevice(phone, device => device.RemoveCard());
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
            Device device = (Device)helper.Device;
            device.Closed += closed => RemoveDevice(helper);

            // Every change on the phone, the program's own jobs' too: the device's file service
            // tells its pages (Access, Delete), the centre tells everyone (Created, Updated,
            // Delete).
            phone.FileCreated += path =>
            {
                helper.RaiseFileEvent(EventMode.Access, device.GetMemory(path).CreateFileInfo(path));
                Post(() => RaiseDirect(OnDirectCreated, EventMode.Created, device, path));
            };
            phone.FileChanged += path => Post(() => RaiseDirect(OnDirectUpdated, EventMode.Updated, device, path));
            phone.FileDeleted += path =>
            {
                Post(() => RaiseDirect(OnDirectDeleted, EventMode.Delete, device, path));
                helper.RaiseFileEvent(EventMode.Delete, device.GetMemory(path).CreateFileInfo(path));
            };

            lock (_deviceHelpers)
            {
                _deviceHelpers.Add(helper);
            }
            Post(() => Raise(OnDeviceConnected, helper));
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

        /// <summary>
        /// Runs the action on the connected phone's device through the context.
        /// </summary>
        private void PostToDevice(StandInPhone phone, Action<Device> action)
        {
            DeviceHelper helper = FindDeviceHelper(phone);
            if (helper != null)
                Post(() => action((Device)helper.Device));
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
