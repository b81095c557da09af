/*
 * Stand-in for the Windows API Code Pack (Microsoft.WindowsAPICodePack.Taskbar): the thumbnail
 * tool bars of the windows on the taskbar. The buttons are handed to WPF's own taskbar support:
 * each becomes a ThumbButtonInfo in the TaskbarItemInfo of the WPF window behind the handle.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Shell;

namespace Microsoft.WindowsAPICodePack.Taskbar
{
    public class ThumbnailToolBarManager
    {
        internal ThumbnailToolBarManager()
        {
        }

        /// <summary>
        /// Shows the buttons, in the given order, on the thumbnail of the WPF window whose handle
        /// is given. A handle of no WPF window shows nothing.
        /// </summary>
        public void AddButtons(IntPtr windowHandle, params ThumbnailToolBarButton[] buttons)
        {
            HwndSource source = HwndSource.FromHwnd(windowHandle);
            Window window = (source != null) ? source.RootVisual as Window : null;
            if (window == null)
            {
                return;
            }

            if (window.TaskbarItemInfo == null)
            {
                window.TaskbarItemInfo = new TaskbarItemInfo();
            }

            foreach (ThumbnailToolBarButton button in buttons)
            {
                button.AddTo(window.TaskbarItemInfo);
            }
        }
    }
}
