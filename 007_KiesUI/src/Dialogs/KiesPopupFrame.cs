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

            new FrameHandlers(frame, popup, content as IPopupFrameXButton, isCloseButtonEnabled);

            _kiesPopupFrameCount++;
            if (isModeless)
            {
                frame.Show();
                return null;
            }
            frame.ShowDialog();
            return popup != null ? (bool?)popup.DialogResult : null;
        }

        /// <summary>
        /// The handlers of one shown frame: the popup closes the frame or changes its title, an
        /// IPopupFrameXButton popup enables or disables the close button, and the window's close
        /// button asks the popup to close itself. They are all taken off when the frame has closed.
        /// </summary>
        private class FrameHandlers
        {
            private readonly Window _frame;
            private readonly IPopupFrame _popup;
            private readonly IPopupFrameXButton _xButtonPopup;
            private bool _closedByPopup;
            private bool _closeButtonEnabled;

            public FrameHandlers(Window frame, IPopupFrame popup, IPopupFrameXButton xButtonPopup, bool isCloseButtonEnabled)
            {
                _frame = frame;
                _popup = popup;
                _xButtonPopup = xButtonPopup;
                _closeButtonEnabled = isCloseButtonEnabled;
                if (popup != null)
                {
                    popup.Closed += Popup_Closed;
                    popup.TitleChange += Popup_TitleChange;
                }
                if (xButtonPopup != null)
                {
                    xButtonPopup.XButtonEnabled += XButtonPopup_XButtonEnabled;
                }
                frame.Closing += Frame_Closing;
                frame.Closed += Frame_Closed;
            }

            private void Popup_Closed()
            {
                if (_closedByPopup)
                {
                    return;
                }
                _closedByPopup = true;
                _frame.Dispatcher.BeginInvoke(new System.Action(_frame.Close));
            }

            private void Popup_TitleChange(string newTitle)
            {
                _frame.Title = newTitle;
            }

            private void XButtonPopup_XButtonEnabled(bool isEnabled)
            {
                _closeButtonEnabled = isEnabled;
            }

            private void Frame_Closing(object sender, CancelEventArgs e)
            {
                if (!_closedByPopup && _popup != null)
                {
                    if (!_closeButtonEnabled)
                    {
                        e.Cancel = true;
                        return;
                    }
                    _closedByPopup = true;
                    _popup.Close();
                }
            }

            private void Frame_Closed(object sender, System.EventArgs e)
            {
                _kiesPopupFrameCount--;
                if (_popup != null)
                {
                    _popup.Closed -= Popup_Closed;
                    _popup.TitleChange -= Popup_TitleChange;
                }
                if (_xButtonPopup != null)
                {
                    _xButtonPopup.XButtonEnabled -= XButtonPopup_XButtonEnabled;
                }
                _frame.Content = null;
            }
        }
    }
}
