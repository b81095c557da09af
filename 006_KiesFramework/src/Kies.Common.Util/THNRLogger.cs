/*
 * Writes the program's log. Log appends a line with the time, the level and the message to
 * Log_Kies.log in Quavilor\SUABnR under the user's application data, the folder of the exception
 * log; lines above RegistryManager.LogLevel are left out. OutputDebugString writes to the debug
 * output (the trace listeners) instead, whatever the level.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security;

namespace Kies.Common.Util
{
    public static class THNRLogger
    {
        internal static readonly string LogFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Quavilor", "SUABnR");

        private static readonly object _syncObject = new object();
        private static int? _logLevel;

        /// <summary>
        /// Logs the message at level INFO.
        /// </summary>
        public static void Log(string message)
        {
            Log(message, LOG_LEVEL.INFO);
        }

        /// <summary>
        /// A failure to read the level or to write the file is dropped, so logging never breaks
        /// the caller. The level is read from the registry once.
        /// </summary>
        public static void Log(string message, LOG_LEVEL level)
        {
            lock (_syncObject)
            {
                try
                {
                    if (_logLevel == null)
                    {
                        _logLevel = RegistryManager.LogLevel;
                    }
                    if ((int)level > _logLevel)
                    {
                        return;
                    }

                    // Named as ExceptionPopup names Log_Exception.log in this folder, after the
                    // program's name as its crash-report file names and its modelName carry it.
                    Directory.CreateDirectory(LogFolder);
                    File.AppendAllText(Path.Combine(LogFolder, "Log_Kies.log"),
                        string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}{3}", DateTime.Now, level, message, Environment.NewLine));
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
                catch (SecurityException)
                {
                }
            }
        }

        public static void OutputDebugString(string message)
        {
            Trace.WriteLine(message);
        }
    }
}
