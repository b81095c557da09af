/*
 * Reports the start and the end of the device pages' transfers and deletions to a performance
 * test. Each event is a line in Performance.log beside the program's log: the time, the event and
 * its result (0 success, 1 failure), from which a test run times the jobs.
 */
using System;
using System.IO;

namespace Kies.Common.Util
{
    public class PerformanceTestClient
    {
        private static readonly object _syncObject = new object();

        /// <summary>
        /// The names are built by the device pages from their contents type:
        /// "&lt;contents&gt;_Transfer_&lt;Start|Finish&gt;_&lt;PC2Device|Device2PC&gt;" and
        /// "&lt;contents&gt;_Delete_&lt;Start|Finish&gt;".
        /// </summary>
        public enum PERFORMANCE_TYPE
        {
            Music_Transfer_Start_PC2Device,
            Music_Transfer_Finish_PC2Device,
            Music_Transfer_Start_Device2PC,
            Music_Transfer_Finish_Device2PC,
            Music_Delete_Start,
            Music_Delete_Finish,
            Photo_Transfer_Start_PC2Device,
            Photo_Transfer_Finish_PC2Device,
            Photo_Transfer_Start_Device2PC,
            Photo_Transfer_Finish_Device2PC,
            Photo_Delete_Start,
            Photo_Delete_Finish,
            Video_Transfer_Start_PC2Device,
            Video_Transfer_Finish_PC2Device,
            Video_Transfer_Start_Device2PC,
            Video_Transfer_Finish_Device2PC,
            Video_Delete_Start,
            Video_Delete_Finish,
            Ringtone_Transfer_Start_PC2Device,
            Ringtone_Transfer_Finish_PC2Device,
            Ringtone_Transfer_Start_Device2PC,
            Ringtone_Transfer_Finish_Device2PC,
            Ringtone_Delete_Start,
            Ringtone_Delete_Finish,
            EBook_Transfer_Start_PC2Device,
            EBook_Transfer_Finish_PC2Device,
            EBook_Transfer_Start_Device2PC,
            EBook_Transfer_Finish_Device2PC,
            EBook_Delete_Start,
            EBook_Delete_Finish
        }

        public void SendMessage(PERFORMANCE_TYPE type, byte value)
        {
            lock (_syncObject)
            {
                Directory.CreateDirectory(THNRLogger.LogFolder);
                File.AppendAllText(Path.Combine(THNRLogger.LogFolder, "Performance.log"),
                    string.Format("{0:yyyy-MM-dd HH:mm:ss.fff}\t{1}\t{2}{3}", DateTime.Now, type, value, Environment.NewLine));
            }
        }
    }
}
