/*
 * Names the level of a log line. A line is written when its level is at most
 * RegistryManager.LogLevel.
 */
namespace Kies.Common.Util
{
    public enum LOG_LEVEL
    {
        ERR = 1,
        INFO = 2
    }
}
