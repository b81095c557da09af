/*
 * Funnels every public overload into one private Show that fills in the missing parts, no owner,
 * an empty caption, an OK button and no image, and picks an owner window for the standard WPF
 * MessageBox where it can.
 */
using System.Windows;

namespace Kies.UI.Dialogs
{
    /// <summary>
    /// The program's message box: shown over the main window when there is one.
    /// </summary>
    public static class KiesMessageBox
    {
        public static MessageBoxResult Show(string message)
        {
            return Show(null, message, string.Empty, MessageBoxButton.OK, MessageBoxImage.None);
        }

        public static MessageBoxResult Show(string message, string caption)
        {
            return Show(null, message, caption, MessageBoxButton.OK, MessageBoxImage.None);
        }

        public static MessageBoxResult Show(string message, string caption, MessageBoxButton button)
        {
            return Show(null, message, caption, button, MessageBoxImage.None);
        }

        public static MessageBoxResult Show(string message, string caption, MessageBoxButton button, MessageBoxImage image)
        {
            return Show(null, message, caption, button, image);
        }

        public static MessageBoxResult Show(Window owner, string message)
        {
            return Show(owner, message, string.Empty, MessageBoxButton.OK, MessageBoxImage.None);
        }

        public static MessageBoxResult Show(Window owner, string message, string caption)
        {
            return Show(owner, message, caption, MessageBoxButton.OK, MessageBoxImage.None);
        }

        private static MessageBoxResult Show(Window owner, string message, string caption, MessageBoxButton button, MessageBoxImage image)
        {
            // The main window is looked up only when a WPF application exists and the call is on
            // its thread, since MainWindow may only be read from that thread.
            if (owner == null && Application.Current != null && Application.Current.Dispatcher.CheckAccess())
            {
                owner = Application.Current.MainWindow;
            }
            // An owner that is not loaded, such as one not yet shown, is not used; the box then
            // shows without an owner.
            if (owner != null && owner.IsLoaded)
            {
                return MessageBox.Show(owner, message, caption, button, image);
            }
            return MessageBox.Show(message, caption, button, image);
        }
    }
}
