/*
 * Serves as the folder picker that CommonDialog.OpenFolderDlg hands out. It is the shell's folder
 * browser (SHBrowseForFolder), which WPF lacks, started on SelectedPath and owned by the main
 * window.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using Kies.Interface.MainUI;

namespace Kies.Common.MainUI
{
    /// <summary>
    /// Each ShowDialog call blocks until the user closes the shell's browser. Set SelectedPath and
    /// ShowNewButton before the call, because the options are read only when the dialog starts.
    /// </summary>
    public class OpenFolderDialog : IOpenFolderDialog
    {
        #region Native
        /// <summary>
        /// BIF_RETURNONLYFSDIRS lets the user accept only file-system folders. BIF_NEWDIALOGSTYLE
        /// gives the resizable browser with a New Folder button. BIF_NONEWFOLDERBUTTON hides that
        /// button.
        /// </summary>
        private const uint BIF_RETURNONLYFSDIRS = 0x0001;
        private const uint BIF_NEWDIALOGSTYLE = 0x0040;
        private const uint BIF_NONEWFOLDERBUTTON = 0x0200;
        /// <summary>
        /// BFFM_INITIALIZED reaches the callback once the browser window exists. BFFM_SETSELECTIONW
        /// (WM_USER + 103) moves the selection to a folder.
        /// </summary>
        private const uint BFFM_INITIALIZED = 1;
        private const uint BFFM_SETSELECTIONW = 0x0400 + 103;
        private const int MAX_PATH = 260;

        private delegate int BrowseCallbackProc(IntPtr hwnd, uint msg, IntPtr lParam, IntPtr lpData);

        /// <summary>
        /// The field order must match the native BROWSEINFOW because the struct is passed by ref.
        /// CharSet.Unicode marshals lpszTitle as a wide string, and the delegate in lpfn is passed
        /// as a function pointer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct BROWSEINFO
        {
            public IntPtr hwndOwner;
            public IntPtr pidlRoot;
            public IntPtr pszDisplayName;
            public string lpszTitle;
            public uint ulFlags;
            public BrowseCallbackProc lpfn;
            public IntPtr lParam;
            public int iImage;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SHBrowseForFolder(ref BROWSEINFO lpbi);

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern bool SHGetPathFromIDList(IntPtr pidl, IntPtr pszPath);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, string lParam);

        [DllImport("ole32.dll")]
        private static extern void CoTaskMemFree(IntPtr pv);
        #endregion

        #region Properties
        public string SelectedPath { get; set; }

        public bool ShowNewButton { get; set; }
        #endregion

        /// <summary>
        /// True when a file-system folder was chosen; SelectedPath then holds it. A cancel leaves
        /// SelectedPath as it was.
        /// </summary>
        public bool ShowDialog()
        {
            IntPtr owner = IntPtr.Zero;
            if (Application.Current != null && Application.Current.MainWindow != null)
            {
                // The handle is zero while the main window has no native window yet, and then the
                // browser opens without an owner.
                owner = new WindowInteropHelper(Application.Current.MainWindow).Handle;
            }

            BrowseCallbackProc callback = (hwnd, msg, lParam, lpData) =>
            {
                // The browser opens on the current SelectedPath once its window exists.
                if (msg == BFFM_INITIALIZED && !string.IsNullOrEmpty(SelectedPath))
                {
                    // A wParam of 1 (TRUE) tells the shell that lParam is a path string rather
                    // than an item ID list.
                    SendMessage(hwnd, BFFM_SETSELECTIONW, new IntPtr(1), SelectedPath);
                }
                return 0;
            };

            BROWSEINFO info = new BROWSEINFO();
            info.hwndOwner = owner;
            // For example, with ShowNewButton false the flags are 0x0001 | 0x0040 | 0x0200 =
            // 0x0241; with it true they are 0x0041.
            info.ulFlags = BIF_RETURNONLYFSDIRS | BIF_NEWDIALOGSTYLE | (ShowNewButton ? 0 : BIF_NONEWFOLDERBUTTON);
            info.lpfn = callback;

            // This call returns only when the browser closes: zero on cancel, otherwise an item ID
            // list that this method must free.
            IntPtr pidl = SHBrowseForFolder(ref info);
            // The native side holds only a function pointer, which the GC cannot see, so the
            // delegate is kept reachable until the browser has closed.
            GC.KeepAlive(callback);
            if (pidl == IntPtr.Zero)
            {
                return false;
            }

            // The buffer holds (260 + 1) * 2 = 522 bytes, room for MAX_PATH UTF-16 characters plus
            // the terminator.
            IntPtr buffer = Marshal.AllocHGlobal((MAX_PATH + 1) * 2);
            try
            {
                // This fails for an item with no file-system path, and SelectedPath is then left
                // unchanged.
                if (!SHGetPathFromIDList(pidl, buffer))
                {
                    return false;
                }
                SelectedPath = Marshal.PtrToStringUni(buffer);
                return true;
            }
            finally
            {
                // The finally block runs on both returns. The shell allocated the item ID list
                // with the COM task allocator, so CoTaskMemFree releases it.
                Marshal.FreeHGlobal(buffer);
                CoTaskMemFree(pidl);
            }
        }
    }
}
