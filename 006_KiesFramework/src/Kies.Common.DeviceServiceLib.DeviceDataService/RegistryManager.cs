/*
 * Reads the device service's own settings, under
 * HKEY_CURRENT_USER\Software\Quavilor\SUABnR\Connect (the key that also holds its BETA switch).
 */
using Microsoft.Win32;

namespace Kies.Common.DeviceServiceLib.DeviceDataService
{
    public static class RegistryManager
    {
        private const string ConnectKey = @"Software\Quavilor\SUABnR\Connect";

        /// <summary>
        /// Whether the program starts when a device is connected: on unless the DWORD
        /// AutoStartWhenDeviceConnect is 0.
        /// </summary>
        public static bool IsAutoStartWhenDeviceConnect()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ConnectKey))
            {
                object value = key == null ? null : key.GetValue("AutoStartWhenDeviceConnect");
                return !(value is int) || (int)value != 0;
            }
        }
    }
}
