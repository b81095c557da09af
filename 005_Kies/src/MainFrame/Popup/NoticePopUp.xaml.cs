/*
 * Window owned by the caller that shows a web page from the given address. It can be dragged while
 * the left button is held, and either of its two buttons closes it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Kies.MainFrame.Popup
{
    public partial class NoticePopUp : Window
    {
        public NoticePopUp(Window owner, string url)
        {
            InitializeComponent();

            // new Uri throws for a relative or malformed address, so in that case the window is
            // never built.
            WB1.Navigate(new Uri(url));
            this.Loaded += new RoutedEventHandler(NoticePopUp_Loaded);
            this.Owner = owner;
        }

        void NoticePopUp_Loaded(object sender, RoutedEventArgs e)
        {
            ui_btnConfirm.Focus();
        }

        private void Grid_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                try
                {
                    // DragMove throws InvalidOperationException when the left button is not down;
                    // it is ignored so a stray move does nothing.
                    this.DragMove();
                }
                catch (InvalidOperationException)
                {
                }
            }
        }

        private void Close_event(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }

        private void Confirm_event(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
