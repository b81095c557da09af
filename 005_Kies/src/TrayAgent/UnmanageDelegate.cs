/*
 * The managed signature of a window procedure, used by WindowClass.lpfnWndProc.
 */
using System;

namespace Kies.TrayAgent
{
    public delegate long WindowProcedureHandler(IntPtr hwnd, uint uMsg, uint wparam, uint lparam);
}
