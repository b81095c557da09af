/*
 * Kies.Common.Util.OBRARENLogger: another name of the program's log; lines go to THNRLogger.
 */
namespace Kies.Common.Util
{
    public static class OBRARENLogger
    {
        public static void Log(string message)
        {
            THNRLogger.Log(message);
        }
    }
}
