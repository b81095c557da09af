/*
 * The popup frame: shows a popup user control in a window of its own.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Kies.UI.Dialogs
{
    /// <summary>
    /// Hosts a popup user control (an IPopupFrame) in a window of its own. The popup closes the
    /// window by raising Closed; the window's close button asks the popup to close itself.
    /// </summary>
    public static class KiesPopupFrame
    {
        private static int _kiesPopupFrameCount = 0;

        public static int KiesPopupFrameCount
        {
            get
            {
                return _kiesPopupFrameCount;
            }
        }

        public static bool? Show(Window owner, UserControl content, string title)
        {
            return Show(owner, content, title, false);
        }

        public static bool? Show(Window owner, UserControl content, string title, bool isModeless)
        {
            return Show(owner, content, title, isModeless, false, false, true);
        }

        /// <summary>
        /// Shows the popup. By default it is modal: it blocks until it closes and returns its
        /// DialogResult. A modeless popup (isModeless true, as the all-tasks list that its toggle
        /// closes again) is shown beside the owner and null is returned at once.
        /// </summary>
        public static bool? Show(Window owner, UserControl content, string title, bool isModeless, bool isTopmost, bool isResizable, bool isCloseButtonEnabled)
        {
            IPopupFrame popup = content as IPopupFrame;
            Window frame = new Window();
            frame.Title = title;
            frame.Content = content;
            frame.SizeToContent = SizeToContent.WidthAndHeight;
            frame.ResizeMode = isResizable ? ResizeMode.CanResize : ResizeMode.NoResize;
            frame.Topmost = isTopmost;
            frame.ShowInTaskbar = false;
            if (owner != null && owner.IsLoaded)
            {
                frame.Owner = owner;
                frame.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                frame.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            bool closedByPopup = false;
            bool closeButtonEnabled = isCloseButtonEnabled;
            Close onClosed = null;
            SetTitle onTitle = null;
            SetXButtonEnable onXButton = null;
            if (popup != null)
            {
                onClosed = delegate
                {
                    if (closedByPopup)
                    {
                        return;
                    }
                    closedByPopup = true;
                    frame.Dispatcher.BeginInvoke(new System.Action(frame.Close));
                };
                onTitle = delegate(string newTitle)
                {
                    frame.Title = newTitle;
                };
                popup.Closed += onClosed;
                popup.TitleChange += onTitle;
            }
            IPopupFrameXButton xButtonPopup = content as IPopupFrameXButton;
            if (xButtonPopup != null)
            {
                onXButton = delegate(bool isEnabled)
                {
                    closeButtonEnabled = isEnabled;
                };
                xButtonPopup.XButtonEnabled += onXButton;
            }

            frame.Closing += delegate(object sender, CancelEventArgs e)
            {
                if (!closedByPopup && popup != null)
                {
                    if (!closeButtonEnabled)
                    {
                        e.Cancel = true;
                        return;
                    }
                    closedByPopup = true;
                    popup.Close();
                }
            };
            frame.Closed += delegate
            {
                _kiesPopupFrameCount--;
                if (popup != null)
                {
                    popup.Closed -= onClosed;
                    popup.TitleChange -= onTitle;
                }
                if (xButtonPopup != null)
                {
                    xButtonPopup.XButtonEnabled -= onXButton;
                }
                frame.Content = null;
            };

            _kiesPopupFrameCount++;
            if (isModeless)
            {
                frame.Show();
                return null;
            }
            frame.ShowDialog();
            return popup != null ? (bool?)popup.DialogResult : null;
        }
    }
}
