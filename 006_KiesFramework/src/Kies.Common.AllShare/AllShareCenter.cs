/*
 * Kies.Common.AllShare.AllShareCenter: the list of targets the media bar can play to. This program
 * carries no DLNA stack, so no network renderer is ever found: the list holds the entry of this PC
 * (IsDummy, selected at start) and the entry that asks for a new search, which the media bar does
 * not count as devices.
 */
using System;
using System.Collections.Generic;
using Kies.Interface.AllShare;
using Kies.Interface.Framework;
using Kies.Locale.Resources;

namespace Kies.Common.AllShare
{
    public class AllShareCenter : IAllShareCenter, IDisposable
    {
        #region Variables & Properties
        private readonly List<IAllShareDevice> _deviceList = new List<IAllShareDevice>();

        private readonly AllShareDevice _dummyDevice;

        private readonly AllShareDevice _researchDevice;

        private IAllShareDevice _currentSelectedDevice;

        public event OnDeviceConnectionEvent DeviceConnected;
        public event OnDeviceConnectionEvent DeviceDisconnected;
        public event OnDeviceListChangedEvent DeviceChanged;
        public event OnDeviceListClearEvent DeviceListCleared;
        public event OnCurrentSelectedDeviceChangedEvent CurrentSelectionChanged;
        public event OnCurrentStateChangedEvent CurrentStateChanged;

        public bool IsInitialized { get; private set; }

        /// <summary>
        /// True when a target other than the PC and the search entry is listed.
        /// </summary>
        public bool IsContainDevice
        {
            get { return _deviceList.Exists(device => device != _dummyDevice && device != _researchDevice); }
        }

        public IEnumerable<IAllShareDevice> ConnectedDeviceList
        {
            get { return _deviceList.ToArray(); }
        }

        public IAllShareDevice CurrentSelectedDevice
        {
            get { return _currentSelectedDevice; }
            set
            {
                IAllShareDevice oldDevice = _currentSelectedDevice;
                if (oldDevice == value)
                {
                    return;
                }

                if (oldDevice != null)
                {
                    oldDevice.IsSelected = false;
                }
                if (value != null)
                {
                    value.IsSelected = true;
                }
                _currentSelectedDevice = value;

                if (CurrentSelectionChanged != null)
                {
                    CurrentSelectionChanged(oldDevice, value);
                }
            }
        }
        #endregion

        public AllShareCenter(IPluginHost host)
        {
            _dummyDevice = new AllShareDevice(host, Environment.MachineName, true, Device_StateChanged);
            _researchDevice = new AllShareDevice(host, Res.MNU_ResearchDevice, false, Device_StateChanged);
            _deviceList.Add(_dummyDevice);
            _deviceList.Add(_researchDevice);
            _currentSelectedDevice = _dummyDevice;
            _dummyDevice.IsSelected = true;
            IsInitialized = true;
        }

        #region Methods
        /// <summary>
        /// Lists the targets again from the start: the PC becomes the target, listeners drop their
        /// copies of the list, and each listed target is announced as connected.
        /// </summary>
        public void ResearchAllShareDevices()
        {
            CurrentSelectedDevice = _dummyDevice;

            if (DeviceListCleared != null)
            {
                DeviceListCleared();
            }

            foreach (IAllShareDevice device in ConnectedDeviceList)
            {
                if (DeviceConnected != null)
                {
                    DeviceConnected(device);
                }
                if (DeviceChanged != null)
                {
                    DeviceChanged(DeviceChangedType.ADDED, device);
                }
            }
        }

        /// <summary>
        /// Every listed target goes away with the centre.
        /// </summary>
        public void Dispose()
        {
            IsInitialized = false;
            foreach (IAllShareDevice device in ConnectedDeviceList)
            {
                _deviceList.Remove(device);
                if (DeviceDisconnected != null)
                {
                    DeviceDisconnected(device);
                }
            }
            _currentSelectedDevice = null;
        }

        private void Device_StateChanged(AllShareDevice device)
        {
            if (device == _currentSelectedDevice && CurrentStateChanged != null)
            {
                CurrentStateChanged(device.PlayState);
            }
        }
        #endregion
    }
}
