/*
 * Stand-in for the Windows API Code Pack (Microsoft.WindowsAPICodePack.Taskbar): a button on a
 * window's taskbar thumbnail. It keeps the icon, tooltip and state the program gives it; with no
 * taskbar behind the stand-in, nothing clicks it, so Click is never raised.
 */
using System;
using System.Drawing;

namespace Microsoft.WindowsAPICodePack.Taskbar
{
    public class ThumbnailToolBarButton : IDisposable
    {
        public ThumbnailToolBarButton(Icon icon, string tooltip)
        {
            Icon = icon;
            Tooltip = tooltip;
        }

        public event EventHandler<ThumbnailButtonClickedEventArgs> Click;

        public Icon Icon { get; set; }

        public string Tooltip { get; set; }

        public bool Enabled { get; set; }

        /// <summary>
        /// The button holds nothing of the taskbar's to let go of.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
