/*
 * Stands for the media player's codec check. The media controller gives it the plugin host it
 * works through.
 */
using Kies.Interface.Framework;
using Kies.Interface.Util;

namespace Kies.Common.Util
{
    public class MyfreeCodec : IMyfreeCodecCheck
    {
        private IPluginHost _pluginHost;

        public IPluginHost PluginHost
        {
            set { _pluginHost = value; }
        }
    }
}
