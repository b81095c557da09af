/*
 * Stand-in for the Windows API Code Pack (Microsoft.WindowsAPICodePack.Taskbar): the thumbnail
 * tool bars of the windows on the taskbar. There is no taskbar behind the stand-in, so the buttons
 * are not handed on to the Windows shell.
 */
using System;

namespace Microsoft.WindowsAPICodePack.Taskbar
{
    public class ThumbnailToolBarManager
    {
        internal ThumbnailToolBarManager()
        {
        }

        public void AddButtons(IntPtr windowHandle, params ThumbnailToolBarButton[] buttons)
        {
        }
    }
}
