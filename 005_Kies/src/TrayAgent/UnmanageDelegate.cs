/*
 * The managed signature of a window procedure, used by WindowClass.lpfnWndProc.
 */
using System;

namespace Kies.TrayAgent
{
    public delegate IntPtr WindowProcedureHandler(IntPtr hwnd, uint uMsg, IntPtr wparam, IntPtr lparam);
}
