using System;
using System.Threading;

namespace Kies.Interface.Device
{
    /// <summary>
    /// Runs BeginFunc on its own background thread, named after the device.
    /// </summary>
    public class DeviceJob : IDeviceJob
    {
        private Action<object> _beginFunc;
        private string _deviceName;

        public Action<object> BeginFunc
        {
            get { return this._beginFunc; }
            set { this._beginFunc = value; }
        }

        public string DeviceName
        {
            get { return this._deviceName; }
            set { this._deviceName = value; }
        }

        /// <summary>
        /// Starts BeginFunc and returns at once. A job that is also an ISyncJob hands its
        /// Parameter to BeginFunc; any other job hands null.
        /// </summary>
        public void Begin()
        {
            ISyncJob syncJob = this as ISyncJob;
            object parameter = syncJob != null ? syncJob.Parameter : null;

            Thread thread = new Thread(new ParameterizedThreadStart(this._beginFunc));
            thread.IsBackground = true;
            thread.Name = this._deviceName;
            thread.Start(parameter);
        }
    }
}
