// Stand-in for the Windows API Code Pack (Microsoft.WindowsAPICodePack.Taskbar): the thumbnail
// tool bars of the windows on the taskbar. It keeps the buttons added to each window instead of
// handing them to the Windows shell.
using System;
using System.Collections.Generic;

namespace Microsoft.WindowsAPICodePack.Taskbar
{
    public class ThumbnailToolBarManager
    {
        private readonly Dictionary<IntPtr, List<ThumbnailToolBarButton>> _buttons = new Dictionary<IntPtr, List<ThumbnailToolBarButton>>();

        internal ThumbnailToolBarManager()
        {
        }

        public void AddButtons(IntPtr windowHandle, params ThumbnailToolBarButton[] buttons)
        {
            List<ThumbnailToolBarButton> list;
            if (!_buttons.TryGetValue(windowHandle, out list))
            {
                list = new List<ThumbnailToolBarButton>();
                _buttons.Add(windowHandle, list);
            }
            list.AddRange(buttons);
        }

        /// <summary>
        /// The buttons added to a window and not yet disposed, for a host that clicks them.
        /// </summary>
        public IList<ThumbnailToolBarButton> GetButtons(IntPtr windowHandle)
        {
            List<ThumbnailToolBarButton> list;
            if (!_buttons.TryGetValue(windowHandle, out list))
            {
                return new ThumbnailToolBarButton[0];
            }
            list.RemoveAll(button => button.IsDisposed);
            return list.AsReadOnly();
        }
    }
}
