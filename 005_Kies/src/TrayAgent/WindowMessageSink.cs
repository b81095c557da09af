/*
 * A hidden window that receives the notification-area icon's callbacks and turns them into
 * events. It is a top-level window that is never shown rather than a message-only window, because
 * the shell's "TaskbarCreated" broadcast, sent when Explorer restarts, reaches top-level windows
 * only. The window procedure delegate is kept in a field so that it outlives the native window.
 */
using System;
using System.ComponentModel;

namespace Kies.TrayAgent
{
    public class WindowMessageSink : IDisposable
    {
        /// <summary>
        /// WM_USER: the message the shell sends for the icon, see NotifyIconData.CreateDefault.
        /// </summary>
        public const int CallbackMessageId = 0x400;

        private const int WM_MOUSEMOVE = 0x200;
        private const int WM_LBUTTONDOWN = 0x201;
        private const int WM_LBUTTONUP = 0x202;
        private const int WM_LBUTTONDBLCLK = 0x203;
        private const int WM_RBUTTONDOWN = 0x204;
        private const int WM_RBUTTONUP = 0x205;
        private const int WM_MBUTTONDOWN = 0x207;
        private const int WM_MBUTTONUP = 0x208;
        private const int NIN_BALLOONSHOW = 0x402;
        private const int NIN_BALLOONHIDE = 0x403;
        private const int NIN_BALLOONTIMEOUT = 0x404;
        private const int NIN_BALLOONUSERCLICK = 0x405;
        private const int NIN_POPUPOPEN = 0x406;
        private const int NIN_POPUPCLOSE = 0x407;

        private string windowId;
        private uint taskbarRestartMessageId;
        private WindowProcedureHandler messageHandler;

        /// <summary>
        /// Set by a double click, so that the button-up which follows it is not reported as a
        /// click of its own.
        /// </summary>
        private bool isDoubleClick;
        private bool isDisposed;

        public event Action<MouseEvent> MouseEventReceived;
        public event Action TaskbarCreated;
        public event Action<bool> ChangeToolTipStateRequest;
        public event Action<bool> BalloonToolTipChanged;

        public IntPtr MessageWindowHandle { get; private set; }

        /// <summary>
        /// The icon version the shell accepted; TrayAgent sets it after adding the icon.
        /// </summary>
        public NotifyIconVersion Version { get; set; }

        public WindowMessageSink(NotifyIconVersion version)
        {
            Version = version;
            CreateMessageWindow();
        }

        private WindowMessageSink()
        {
        }

        /// <summary>
        /// A sink without a window, for the designer.
        /// </summary>
        public static WindowMessageSink CreateEmpty()
        {
            return new WindowMessageSink();
        }

        private void CreateMessageWindow()
        {
            windowId = "KiesTrayAgent_" + Guid.NewGuid();
            messageHandler = OnWindowMessageReceived;

            WindowClass wc = new WindowClass();
            wc.lpfnWndProc = messageHandler;
            wc.lpszClassName = windowId;
            WinApi.RegisterClass(ref wc);

            taskbarRestartMessageId = WinApi.RegisterWindowMessage("TaskbarCreated");

            MessageWindowHandle = WinApi.CreateWindowEx(0, windowId, "", 0, 0, 0, 1, 1, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            if (MessageWindowHandle == IntPtr.Zero)
                throw new Win32Exception();
        }

        private IntPtr OnWindowMessageReceived(IntPtr hwnd, uint messageId, IntPtr wparam, IntPtr lparam)
        {
            if (messageId == taskbarRestartMessageId)
            {
                if (TaskbarCreated != null)
                {
                    TaskbarCreated();
                }
            }
            else if (messageId == CallbackMessageId)
            {
                // From Vista on the high word carries the icon id; the event is the low word.
                ProcessIconMessage((int)((long)lparam & 0xFFFF));
            }

            return WinApi.DefWindowProc(hwnd, messageId, wparam, lparam);
        }

        /// <summary>
        /// Mouse messages become MouseEventReceived, balloon and rich tooltip notices their own
        /// events; anything else (keyboard selection, right double click) is dropped.
        /// </summary>
        private void ProcessIconMessage(int message)
        {
            switch (message)
            {
                case WM_MOUSEMOVE:
                    RaiseMouseEvent(MouseEvent.MouseMove);
                    break;
                case WM_LBUTTONDOWN:
                    RaiseMouseEvent(MouseEvent.IconLeftMouseDown);
                    break;
                case WM_LBUTTONUP:
                    if (!isDoubleClick)
                    {
                        RaiseMouseEvent(MouseEvent.IconLeftMouseUp);
                    }
                    isDoubleClick = false;
                    break;
                case WM_LBUTTONDBLCLK:
                    isDoubleClick = true;
                    RaiseMouseEvent(MouseEvent.IconDoubleClick);
                    break;
                case WM_RBUTTONDOWN:
                    RaiseMouseEvent(MouseEvent.IconRightMouseDown);
                    break;
                case WM_RBUTTONUP:
                    RaiseMouseEvent(MouseEvent.IconRightMouseUp);
                    break;
                case WM_MBUTTONDOWN:
                    RaiseMouseEvent(MouseEvent.IconMiddleMouseDown);
                    break;
                case WM_MBUTTONUP:
                    RaiseMouseEvent(MouseEvent.IconMiddleMouseUp);
                    break;
                case NIN_BALLOONUSERCLICK:
                    RaiseMouseEvent(MouseEvent.BalloonToolTipClicked);
                    break;
                case NIN_BALLOONSHOW:
                case NIN_BALLOONHIDE:
                case NIN_BALLOONTIMEOUT:
                    if (BalloonToolTipChanged != null)
                    {
                        BalloonToolTipChanged(message == NIN_BALLOONSHOW);
                    }
                    break;
                case NIN_POPUPOPEN:
                case NIN_POPUPCLOSE:
                    if (ChangeToolTipStateRequest != null)
                    {
                        ChangeToolTipStateRequest(message == NIN_POPUPOPEN);
                    }
                    break;
            }
        }

        private void RaiseMouseEvent(MouseEvent me)
        {
            if (MouseEventReceived != null)
            {
                MouseEventReceived(me);
            }
        }

        /// <summary>
        /// Destroys the window and its class; later calls do nothing.
        /// </summary>
        public void Dispose()
        {
            if (isDisposed)
                return;
            isDisposed = true;

            if (MessageWindowHandle != IntPtr.Zero)
            {
                WinApi.DestroyWindow(MessageWindowHandle);
                WinApi.UnregisterClass(windowId, IntPtr.Zero);
                MessageWindowHandle = IntPtr.Zero;
            }
        }
    }
}
