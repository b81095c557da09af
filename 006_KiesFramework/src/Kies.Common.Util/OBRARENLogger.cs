/*
 * Gives the program's log another name; lines go to THNRLogger.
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
