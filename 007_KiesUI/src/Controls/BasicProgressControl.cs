/*
 * The download progress panel that the program shows in a popup frame.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Kies.Locale.Resources;
using Kies.UI.Dialogs;

namespace Kies.UI.Controls
{
    /// <summary>
    /// Download progress panel: a message, a progress bar, the note on a failed download and a
    /// cancel button, bound to a view model with DownLoadingProgressMessage, BytesReceived,
    /// TotalBytesToReceive and DownLoadingErrMessage. Cancel or Close() raises Closed, which also
    /// closes the popup that hosts it.
    /// </summary>
    public class BasicProgressControl : UserControl, IPopupFrame
    {
        private Close _closed;
        private SetTitle _titleChange;

        public BasicProgressControl()
        {
            StackPanel panel = new StackPanel { Margin = new Thickness(12), MinWidth = 320 };
            TextBlock message = new TextBlock();
            message.SetBinding(TextBlock.TextProperty, new Binding("DownLoadingProgressMessage"));
            ProgressBar bar = new ProgressBar { Height = 16, Margin = new Thickness(0, 8, 0, 8) };
            bar.SetBinding(RangeBase.MaximumProperty, new Binding("TotalBytesToReceive"));
            bar.SetBinding(RangeBase.ValueProperty, new Binding("BytesReceived"));
            TextBlock errMessage = new TextBlock { TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 0, 0, 8) };
            errMessage.SetBinding(TextBlock.TextProperty, new Binding("DownLoadingErrMessage"));
            Button cancel = new Button { Content = Res.MNU_Cancel, HorizontalAlignment = HorizontalAlignment.Right, MinWidth = 80 };
            cancel.Click += Cancel_Click;
            panel.Children.Add(message);
            panel.Children.Add(bar);
            panel.Children.Add(errMessage);
            panel.Children.Add(cancel);
            Content = panel;
        }

        public event Close Closed
        {
            add { _closed += value; }
            remove { _closed -= value; }
        }

        public event SetTitle TitleChange
        {
            add { _titleChange += value; }
            remove { _titleChange -= value; }
        }

        public bool DialogResult { get; set; }

        public void Close()
        {
            if (_closed != null)
            {
                _closed();
            }
        }

        public void SetTitle(string title)
        {
            if (_titleChange != null)
            {
                _titleChange(title);
            }
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
