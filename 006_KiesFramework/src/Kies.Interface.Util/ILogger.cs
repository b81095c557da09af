/*
 * The host's log.
 */

namespace Kies.Interface.Util
{
    public interface ILogger
    {
        void Log(string message);
    }
}
