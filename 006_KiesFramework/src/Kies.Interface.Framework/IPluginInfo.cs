/*
 * The configuration a plugin was loaded from.
 */

namespace Kies.Interface.Framework
{
    public interface IPluginInfo
    {
        DeviceServiceEnum DeviceServiceType { get; }
    }
}
