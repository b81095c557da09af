/*
 * Holds the program's side of the device file service. The service runs outside the program and
 * posts its notices to one window of the program; it finds that window's handle in the setting
 * EventWindow.
 */
using System.Windows;
using System.Windows.Interop;
using Kies.Common.Util;
using Microsoft.Win32;

namespace Kies.Common.DeviceServiceLib.FileService.CoreWrapper
{
    public static class DevFileServiceWrapper
    {
        /// <summary>
        /// Makes the window the one that receives the service's notices, creating its handle if
        /// it has none yet.
        /// </summary>
        public static void RegisterEventWindow(Window window)
        {
            long handle = new WindowInteropHelper(window).EnsureHandle().ToInt64();
            RegistryManager.SetValue(string.Empty, "EventWindow", handle, RegistryValueKind.QWord);
        }
    }
}
