/*
 * Provides the host's log that plugins reach through IPluginHost.KiesLogger; lines go to
 * THNRLogger.
 */
using Kies.Interface.Util;

namespace Kies.Common.Util
{
    public class LogManager : ILogger
    {
        public void Log(string message)
        {
            THNRLogger.Log(message);
        }
    }
}
