/*
 * Stand-in for the Windows API Code Pack (Microsoft.WindowsAPICodePack.Taskbar): the entry point to
 * the Windows 7 taskbar. Here it only hands out the thumbnail tool bar stand-in.
 */
using System;

namespace Microsoft.WindowsAPICodePack.Taskbar
{
    public class TaskbarManager
    {
        private static readonly TaskbarManager _instance = new TaskbarManager();

        private readonly ThumbnailToolBarManager _thumbnailToolBars = new ThumbnailToolBarManager();

        private TaskbarManager()
        {
        }

        public static TaskbarManager Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// True on Windows 7 (NT 6.1) and later, which have taskbar thumbnail buttons.
        /// </summary>
        public static bool IsPlatformSupported
        {
            get
            {
                return Environment.OSVersion.Platform == PlatformID.Win32NT
                    && Environment.OSVersion.Version >= new Version(6, 1);
            }
        }

        public ThumbnailToolBarManager ThumbnailToolBars
        {
            get { return _thumbnailToolBars; }
        }
    }
}
