/*
 * Stand-in for the Windows API Code Pack (Microsoft.WindowsAPICodePack.Taskbar): a button on a
 * window's taskbar thumbnail. It is carried by a WPF ThumbButtonInfo, which shows its icon,
 * tooltip and state and whose click it raises as Click; ThumbnailToolBarManager.AddButtons puts
 * it on the window's thumbnail.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Windows.Shell;

namespace Microsoft.WindowsAPICodePack.Taskbar
{
    public class ThumbnailToolBarButton : IDisposable
    {
        private readonly ThumbButtonInfo _thumbButton = new ThumbButtonInfo();

        private Icon _icon;

        private TaskbarItemInfo _taskbarItem;

        public ThumbnailToolBarButton(Icon icon, string tooltip)
        {
            Icon = icon;
            Tooltip = tooltip;
            _thumbButton.Click += ThumbButton_Click;
        }

        public event EventHandler<ThumbnailButtonClickedEventArgs> Click;

        /// <summary>
        /// Puts the button at the end of the thumbnail buttons of the given taskbar item.
        /// </summary>
        internal void AddTo(TaskbarItemInfo taskbarItem)
        {
            _taskbarItem = taskbarItem;
            taskbarItem.ThumbButtonInfos.Add(_thumbButton);
        }

        /// <summary>
        /// The picture is taken from the icon when it is set, so the icon may be disposed later.
        /// </summary>
        public Icon Icon
        {
            get { return _icon; }
            set
            {
                _icon = value;
                _thumbButton.ImageSource = (value != null)
                    ? Imaging.CreateBitmapSourceFromHIcon(value.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions())
                    : null;
            }
        }

        public string Tooltip
        {
            get { return _thumbButton.Description; }
            set { _thumbButton.Description = value; }
        }

        public bool Enabled
        {
            get { return _thumbButton.IsEnabled; }
            set { _thumbButton.IsEnabled = value; }
        }

        /// <summary>
        /// Takes the button off the thumbnail it was put on.
        /// </summary>
        public void Dispose()
        {
            _thumbButton.Click -= ThumbButton_Click;
            if (_taskbarItem != null)
            {
                _taskbarItem.ThumbButtonInfos.Remove(_thumbButton);
                _taskbarItem = null;
            }
        }

        private void ThumbButton_Click(object sender, EventArgs e)
        {
            if (Click != null)
            {
                Click(this, new ThumbnailButtonClickedEventArgs());
            }
        }
    }
}
