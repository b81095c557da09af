/*
 * Helpers for the notification-area icon: detects the WPF designer, where no icon may be created,
 * and sends the shared icon data to the shell.
 */
using System.ComponentModel;
using System.Windows;

namespace Kies.TrayAgent
{
    public static class Util
    {
        private static readonly bool isDesignMode = DesignerProperties.GetIsInDesignMode(new DependencyObject());

        public static bool IsDesignMode
        {
            get { return isDesignMode; }
        }

        /// <summary>
        /// Sends the data with the members it already names as valid.
        /// </summary>
        public static bool WriteIconData(ref NotifyIconData data, NotifyCommand command)
        {
            return WriteIconData(ref data, command, data.ValidMembers);
        }

        /// <summary>
        /// Marks flags as the valid members and hands the data to the shell. In the designer
        /// nothing is sent and the call counts as done.
        /// </summary>
        public static bool WriteIconData(ref NotifyIconData data, NotifyCommand command, IconDataMembers flags)
        {
            if (IsDesignMode)
                return true;

            data.ValidMembers = flags;
            return WinApi.Shell_NotifyIcon(command, ref data);
        }
    }
}
