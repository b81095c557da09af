/*
 * Carries the reason an open-state event of a device connection reports, such as
 * InternalDiskRemoval; it is set once when constructed.
 */
using System;

namespace Kies.Interface.Device
{
    public class DeviceConnectionEventArgs : EventArgs
    {
        private readonly DeviceConnectionErrorCode _errorCode;

        public DeviceConnectionEventArgs(DeviceConnectionErrorCode errorCode)
        {
            this._errorCode = errorCode;
        }

        public DeviceConnectionErrorCode ErrorCode
        {
            get { return this._errorCode; }
        }
    }
}
