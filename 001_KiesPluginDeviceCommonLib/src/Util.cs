/*
 * Static helpers that read the Windows version and format durations and byte counts as display
 * text, plus an instance check for whether a path exists under certain connection modes. Both
 * formatters return an empty string for zero.
 */
using System;
using System.IO;
using Kies.Interface.Device;

namespace Kies.Plugin.DeviceCommonLib
{
    public class Util
    {
        /// <summary>
        /// Seconds per hour; this is the point where the duration format switches from mm:ss to
        /// hh:mm:ss.
        /// </summary>
        const int OneHour = 3600;

        public static string OSVersion
        {
            get
            {
                // Read from Environment.OSVersion on each call; ToString joins the parts with
                // dots, as major.minor.build.revision.
                return Environment.OSVersion.Version.ToString();
            }
        }

        public static int OSMajorVersion
        {
            get
            {
                return Environment.OSVersion.Version.Major;
            }
        }

        public static int OSMinorVersion
        {
            get
            {
                return Environment.OSVersion.Version.Minor;
            }
        }

        public static int OSBuildVersion
        {
            get
            {
                return Environment.OSVersion.Version.Build;
            }
        }

        public static int OSRevisionVersion
        {
            get
            {
                return Environment.OSVersion.Version.Revision;
            }
        }

        /// <summary>
        /// Formats seconds as mm:ss, or hh:mm:ss from one hour on; e.g. 3725 gives "01:02:05" and 125
        /// gives "02:05". Zero gives an empty string.
        /// </summary>
        public static string GetPlayLength(long playLength)
        {
            if (playLength == 0)
                return string.Empty;

            else if (playLength >= OneHour)
            {
                // Hours are not capped; 90000 seconds gives "25:00:00".
                int hour = (int)(playLength / OneHour);
                // The remainder below one hour is split into minutes and seconds: 3725 % 3600 =
                // 125, which gives minute 2 and second 5.
                int minute = (int)(playLength % OneHour) / 60;
                int second = (int)(playLength % OneHour) % 60;

                return String.Format("{0:d2}:{1:d2}:{2:d2}", hour, minute, second);
            }
            else
            {
                // Below one hour the value fits an int, so it is cast before dividing.
                return String.Format("{0:d2}:{1:d2}", (int)playLength / 60, (int)playLength % 60);
            }
        }

        /// <summary>
        /// Picks the largest unit whose value is at least 1, with up to two decimals; e.g. 1536 gives
        /// "1.5 KB". Zero gives an empty string.
        /// </summary>
        public static string GetFileSize(long fileSize)
        {
            // The size is turned into a float so the divisions below keep a fractional part.
            float FileSize = float.Parse(fileSize.ToString());

            if (FileSize == 0)
                return string.Empty;

            else if ((FileSize / (1024 * 1024 * 1024)) >= 1)
            {
                return string.Format("{0:0.##} GB", FileSize / (1024 * 1024 * 1024));
            }
            else if ((FileSize / (1024 * 1024)) >= 1)
            {
                return string.Format("{0:0.##} MB", FileSize / (1024 * 1024));
            }
            else if ((FileSize / (1024)) >= 1)
            {
                return string.Format("{0:0.##} KB", FileSize / (1024));
            }
            else
            {
                // The "0.##" format drops trailing zeros, so 500 gives "500 B" and 1048576 gives
                // "1 MB".
                return string.Format("{0:0.##} B", FileSize);
            }
        }

        /// <summary>
        /// Only USBAOAP and USBMTP connections test the path with File.Exists; any other mode
        /// returns true without looking at the path.
        /// </summary>
        public bool CheckFileExist(ConnectionMode ConnectMode, string filePath)
        {
            if ((ConnectMode == ConnectionMode.USBAOAP) || (ConnectMode == ConnectionMode.USBMTP))
            {
                if (!File.Exists(filePath))
                    return false;
                else
                    return true;
            }
            else
            {
                return true;
            }
        }
    }
}
