/*
 * Lists the window messages that the program and its tray agent exchange. The tray agent uses the
 * same values.
 */
namespace Kies.Common.DeviceServiceLib.DeviceManagement.CoreWraper
{
    public static class WIN32Message
    {
        /// <summary>
        /// WM_USER (0x0400) + 0x101: sent to the tray agent's window when the program closes, so
        /// that it prepares the program's next start.
        /// </summary>
        public const uint UM_KIES_RESTART = 0x0400 + 0x101;
    }
}
