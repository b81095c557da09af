/*
 * The program's static log. InitLogLevel takes the level from the settings; a level of 0 or less
 * turns Log off. Lines go to the trace listeners (the debugger output on Windows), each with its
 * time. OutputDebugString writes to the same output whatever the level.
 */
using System;
using System.Diagnostics;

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
                Trace.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + message, "Kies");
            }
        }

        public static void OutputDebugString(string message)
        {
            Trace.WriteLine(message, "Kies");
        }
    }
}
