/*
 * The program's static log. InitLogLevel takes the level from the settings; a level of 0 or less
 * turns Log off. Lines go to the program's log file (THNRLogger). OutputDebugString writes to the
 * trace listeners (the debugger output on Windows) whatever the level.
 */
using System.Diagnostics;
using Kies.Common.Util;

namespace Kies.Interface.Util
{
    public static class KiesLogger
    {
        private static int _logLevel = 1;

        public static void InitLogLevel(int level)
        {
            _logLevel = level;
        }

        public static void Log(string message)
        {
            if (_logLevel > 0)
            {
                THNRLogger.Log(message);
            }
        }

        public static void OutputDebugString(string message)
        {
            Trace.WriteLine(message);
        }
    }
}
