/*
 * A plugin that shows one kind of content of a connected device. It is created with
 * (host, deviceHost) and hangs under that device host in the sidebar tree.
 */

namespace Kies.Interface.Framework
{
    public interface IDevicePlugin : IPlugin
    {
        IDeviceHost DeviceHost { get; }
    }
}
