using System;

namespace Kies.Interface.Device
{
    /// <summary>
    /// A piece of device work run in the background.
    /// </summary>
    public interface IDeviceJob
    {
        Action<object> BeginFunc { get; set; }

        string DeviceName { get; set; }

        void Begin();
    }
}
