// Stand-in for the Windows API Code Pack (Microsoft.WindowsAPICodePack.Taskbar): a button on a
// window's taskbar thumbnail. It keeps its icon, tooltip and state and raises Click when a host
// clicks it.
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
            Enabled = true;
        }

        public event EventHandler<ThumbnailButtonClickedEventArgs> Click;

        public Icon Icon { get; set; }

        public string Tooltip { get; set; }

        public bool Enabled { get; set; }

        internal bool IsDisposed { get; private set; }

        /// <summary>
        /// Clicks the button as the taskbar would: only an enabled button that is not disposed
        /// raises Click.
        /// </summary>
        public void PerformClick()
        {
            EventHandler<ThumbnailButtonClickedEventArgs> handler = Click;
            if (Enabled && !IsDisposed && handler != null)
            {
                handler(this, new ThumbnailButtonClickedEventArgs());
            }
        }

        public void Dispose()
        {
            IsDisposed = true;
        }
    }
}
