/*
 * Mirrors the Win32 NOTIFYICONDATA structure (Unicode) that Shell_NotifyIcon reads and writes.
 * Sequential layout keeps the native field order, and the fixed-length strings are marshalled
 * inline. ValidMembers tells the shell which of the other fields a call carries.
 */
using System;
using System.Runtime.InteropServices;

namespace Kies.TrayAgent
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct NotifyIconData
    {
        public uint cbSize;
        public IntPtr WindowHandle;
        public uint TaskbarIconId;
        public IconDataMembers ValidMembers;
        public uint CallbackMessageId;
        public IntPtr IconHandle;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)] public string ToolTipText;
        public IconState IconState;
        public IconState StateMask;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)] public string BalloonText;

        /// <summary>
        /// The icon version for NotifyCommand.SetVersion, otherwise the balloon timeout.
        /// </summary>
        public uint VersionOrTimeout;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string BalloonTitle;
        public BalloonFlags BalloonFlags;
        public Guid TaskbarIconGuid;
        public IntPtr CustomBalloonIconHandle;

        /// <summary>
        /// Data for an icon without image or text whose callbacks go to the given window as
        /// WindowMessageSink.CallbackMessageId.
        /// </summary>
        public static NotifyIconData CreateDefault(IntPtr handle)
        {
            NotifyIconData data = new NotifyIconData();
            data.cbSize = (uint)Marshal.SizeOf(typeof(NotifyIconData));
            data.WindowHandle = handle;
            data.CallbackMessageId = WindowMessageSink.CallbackMessageId;
            data.VersionOrTimeout = (uint)NotifyIconVersion.Win95;
            data.ToolTipText = string.Empty;
            data.BalloonText = string.Empty;
            data.BalloonTitle = string.Empty;
            data.ValidMembers = IconDataMembers.Message | IconDataMembers.Icon | IconDataMembers.Tip;
            return data;
        }
    }
}
