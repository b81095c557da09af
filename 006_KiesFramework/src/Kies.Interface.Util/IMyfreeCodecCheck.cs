/*
 * The codec check that the media player runs; it works through the plugin host it is given.
 */
using Kies.Interface.Framework;

namespace Kies.Interface.Util
{
    public interface IMyfreeCodecCheck
    {
        IPluginHost PluginHost { set; }
    }
}
