/*
 * Keeps the list of targets the media bar can play to (Play To). It holds the entry of this PC
 * (IsDummy, selected at start), the entry that asks for a new search (the media bar counts neither
 * as a device) and one RendererDevice for each renderer found on the network. The renderers are
 * those of the stand-in network of stubs/MediaRenderer; they are looked for when the centre is
 * made and on each new search.
 */
using System;
using System.Collections.Generic;
using Kies.Interface.AllShare;
using Kies.Interface.Framework;
using Kies.Locale.Resources;
using MediaRenderer;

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
            SearchRenderers();
            IsInitialized = true;
        }

        #region Methods
        /// <summary>
        /// Lists the targets again from the start: the PC becomes the target, the renderers are
        /// looked for again, listeners drop their copies of the list, and each listed target is
        /// announced as connected.
        /// </summary>
        public void ResearchAllShareDevices()
        {
            CurrentSelectedDevice = _dummyDevice;
            SearchRenderers();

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

        /// <summary>
        /// A renderer still on the network keeps its entry, one gone away is dropped and a new one
        /// is added.
        /// </summary>
        private void SearchRenderers()
        {
            string[] found = RendererNetwork.Search();
            foreach (IAllShareDevice device in ConnectedDeviceList)
            {
                if (device is RendererDevice && Array.IndexOf(found, device.DeviceID) < 0)
                {
                    _deviceList.Remove(device);
                    if (DeviceDisconnected != null)
                    {
                        DeviceDisconnected(device);
                    }
                }
            }

            foreach (string folder in found)
            {
                if (!_deviceList.Exists(device => device.DeviceID == folder))
                {
                    _deviceList.Add(new RendererDevice(new StandInRenderer(folder), Device_StateChanged));
                }
            }
        }

        private void Device_StateChanged(IAllShareDevice device)
        {
            if (device == _currentSelectedDevice && CurrentStateChanged != null)
            {
                CurrentStateChanged(device.PlayState);
            }
        }
        #endregion
    }
}
