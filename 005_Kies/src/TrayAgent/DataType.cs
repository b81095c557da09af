/*
 * Mirrors the Win32 WNDCLASS and POINT structures for platform invoke. Sequential layout keeps the
 * native field order, and the Unicode settings marshal the name strings as wide strings.
 * lpfnWndProc is passed as a function pointer, so its delegate must be kept alive while the window
 * class is in use.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;


namespace Kies.TrayAgent
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct WindowClass
    {
        public uint style;
        public WindowProcedureHandler lpfnWndProc;
        public int cbClsExtra;
        public int cbWndExtra;
        public IntPtr hInstance;
        public IntPtr hIcon;
        public IntPtr hCursor;
        public IntPtr hbrBackground;
        [MarshalAs(UnmanagedType.LPWStr)] public string lpszMenuName;
        [MarshalAs(UnmanagedType.LPWStr)] public string lpszClassName;
    }
    

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct Point
    {
        public int X;
        public int Y;
    }

}
