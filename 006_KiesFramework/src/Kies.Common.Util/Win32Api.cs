/*
 * Declares the Windows calls that reach the program's other windows (the tray agent, the slide
 * show, the backup and restore program "SUABnR") by window messages.
 */
using System;
using System.Runtime.InteropServices;

namespace Kies.Common.Util
{
    public static class Win32Api
    {
        #region Dll Import
        [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr FindWindow(string className, string windowName);

        [DllImport("user32.dll", EntryPoint = "PostMessageW", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool NativePostMessage(IntPtr hWnd, uint msg, UIntPtr wParam, IntPtr lParam);
        #endregion

        /// <summary>
        /// Posts the message without waiting; false when it could not be posted.
        /// </summary>
        public static bool PostMessage(IntPtr hWnd, uint msg, uint wParam, uint lParam)
        {
            return NativePostMessage(hWnd, msg, new UIntPtr(wParam), new IntPtr(lParam));
        }

        /// <summary>
        /// Tells the backup and restore program's window (titled "SUABnR") the result code of a
        /// request it started the program with; nothing is sent when that window is not open.
        /// </summary>
        public static void PostMessageToSUA(uint msg, uint code)
        {
            IntPtr hWnd = FindWindow(null, "SUABnR");
            if (hWnd != IntPtr.Zero)
            {
                PostMessage(hWnd, msg, code, 0);
            }
        }
    }
}
