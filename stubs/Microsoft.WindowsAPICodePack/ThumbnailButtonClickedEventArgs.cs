/*
 * Stand-in for the Windows API Code Pack (Microsoft.WindowsAPICodePack.Taskbar): the arguments of
 * a thumbnail button's Click event.
 */
using System;

namespace Microsoft.WindowsAPICodePack.Taskbar
{
    public class ThumbnailButtonClickedEventArgs : EventArgs
    {
    }
}
