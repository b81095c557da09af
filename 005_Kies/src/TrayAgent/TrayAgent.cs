/*
 * Wraps a shell notification-area icon. A hidden message window, WindowMessageSink, receives the
 * icon's callbacks, and iconData, the structure shared with the shell, is written through
 * Util.WriteIconData to add, modify and delete the icon. The constructor must run on a thread with
 * a message loop: it creates the sink, adds the icon, then routes mouse clicks to
 * OnMouseDoubleClick and OnMouseRightButtonUp. The icon is added again whenever the taskbar is
 * recreated, and it is removed on Dispose, which also runs when the WPF application exits.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows;

namespace Kies.TrayAgent
{
    public class TrayAgent
    {
        /// <summary>
        /// The only copy of the shell structure; every call passes it by ref, so fields set by one
        /// call, such as the version, stay set for the next.
        /// </summary>
        private NotifyIconData iconData;
        private readonly WindowMessageSink messageSink;
        private Icon icon;
        public event EventHandler OnMouseDoubleClick;
        public event Action<TrayAgent> OnMouseRightButtonUp;

        public TrayAgent()
        {                   
            // must be constructed in window thread (generally main thread)                            
            messageSink = Util.IsDesignMode ? WindowMessageSink.CreateEmpty() : new WindowMessageSink(NotifyIconVersion.Win95);
            // The default data points at the sink's window, so the shell delivers the icon's
            // messages there.
            iconData = NotifyIconData.CreateDefault(messageSink.MessageWindowHandle);
			                 
            CreateTaskbarIcon();
            
            // register for event notifications
            messageSink.MouseEventReceived += OnMouseEvent;
            messageSink.TaskbarCreated += OnTaskbarCreated;
            messageSink.ChangeToolTipStateRequest += OnToolTipChange;
            messageSink.BalloonToolTipChanged += OnBalloonToolTipChanged;
            
            // make sure the NotifyIcons are cleaned up when the app shuts down. Conceivably,
            // app messages could come through between disposing our icons and actually closing
            // the app, but we don't care if we try to access our messed up notify icons.
            if (Application.Current != null)                
                Application.Current.Exit += OnExit;
        }

        #region NotifyIcon wrapper properties

        /// <summary>
        /// True only when the negotiated version, which CreateTaskbarIcon copies into the sink,
        /// equals the Vista value.
        /// </summary>
        public bool SupportsCustomToolTips
        {
            get { return messageSink.Version == NotifyIconVersion.Vista; }
        }

        public bool IsTaskbarIconCreated { get; private set; }

        public Icon Icon
        {
            get { return icon; }
            set
            {
                icon = value;
                // A null icon sets the handle to zero; the modify call sends only the icon member.
                iconData.IconHandle = value == null ? IntPtr.Zero : icon.Handle;
                Util.WriteIconData(ref this.iconData, NotifyCommand.Modify, IconDataMembers.Icon);
            }
        }

        #endregion

        #region NotifyIcon wrapper methods

        public void ShowBalloonTip(string title, string message)
        {
            // Locks on the instance so that a balloon update doesn't interleave with icon creation
            // or removal, which take the same lock.
            lock (this)
                ShowBalloonTip(title, message, BalloonFlags.None);
        }        
        /// <summary>
        /// A null title or text becomes an empty string; the call throws ObjectDisposedException
        /// after Dispose.
        /// </summary>
        private void ShowBalloonTip(string title, string message, BalloonFlags flags)
        {
            EnsureNotDisposed();
            iconData.BalloonText = message ?? string.Empty;
            iconData.BalloonTitle = title ?? string.Empty;
            iconData.BalloonFlags = flags;
            Util.WriteIconData(ref this.iconData, NotifyCommand.Modify, IconDataMembers.Icon | IconDataMembers.Info);
        }


        private void EnsureNotDisposed()
        {
            if (IsDisposed)
                throw new ObjectDisposedException(GetType().FullName);
        }

        #endregion

        #region Message Window event/delegate implementation

        /// <summary>
        /// Ignores callbacks after disposal. Only right-button-up and double-click reach
        /// subscribers, and the double-click is raised with null event args. The other listed
        /// events are swallowed, and any unlisted value throws ArgumentOutOfRangeException.
        /// </summary>
        private void OnMouseEvent(MouseEvent me)
        {            
            if (IsDisposed)
                return;
            

            switch (me)
            {
                case MouseEvent.MouseMove:
                    return;
                case MouseEvent.IconRightMouseUp:
                    if (OnMouseRightButtonUp != null)
                    {
                        OnMouseRightButtonUp(this);
                    }
                    return;
                case MouseEvent.IconDoubleClick:
                    if (OnMouseDoubleClick != null)
                    {
                        OnMouseDoubleClick(this, null);
                    }
                    return;
                default:
                    throw new ArgumentOutOfRangeException("me", "Missing handler for mouse event flag: " + me);
                case MouseEvent.IconRightMouseDown:
                case MouseEvent.IconLeftMouseDown:
				case MouseEvent.IconLeftMouseUp:					
				case MouseEvent.IconMiddleMouseDown:
                case MouseEvent.IconMiddleMouseUp:
                case MouseEvent.BalloonToolTipClicked:
                    return;
            }
        }

        /// <summary>
        /// The shell broadcasts this when the taskbar is created again and the earlier icon is
        /// gone, so the flag is cleared to let CreateTaskbarIcon add the icon anew.
        /// </summary>
        private void OnTaskbarCreated()
        {
            IsTaskbarIconCreated = false;
            CreateTaskbarIcon();
        }

        private void OnToolTipChange(bool visible)
        {                                         
        }

        private void OnBalloonToolTipChanged(bool visible)
        {
        }

        #endregion

        #region NotifyIcon management methods

        /// <summary>
        /// Adds the icon once under the instance lock and throws Win32Exception if the add fails.
        /// The version negotiated by SetVersion is copied to the sink before the flag is set.
        /// </summary>
        private void CreateTaskbarIcon()
        {
           lock (this)
            {                
                if (!IsTaskbarIconCreated)
                {
                    bool created = Util.WriteIconData(ref this.iconData, NotifyCommand.Add, IconDataMembers.Message | IconDataMembers.Icon | IconDataMembers.Tip);
                    if (created == false)
                        throw new Win32Exception("Could not create icon data");

                    SetVersion();
                    messageSink.Version = (NotifyIconVersion)iconData.VersionOrTimeout;
                    IsTaskbarIconCreated = true;
                                                          
                }
            }
        }

        /// <summary>
        /// Deletes the icon only if it was created, so repeated calls do nothing.
        /// </summary>
        private void RemoveTaskbarIcon()
        {
            lock (this)
            {                
                if (IsTaskbarIconCreated)
                {                                        
                    Util.WriteIconData(ref this.iconData, NotifyCommand.Delete, IconDataMembers.Message);
                    IsTaskbarIconCreated = false;
                }
            }
        }

        #endregion
       
        /// <summary>
        /// A flag indicating whether this instance is already disposed.
        /// </summary>
        public bool IsDisposed { get; private set; }


        /// <summary>
        /// Called when the executing application shuts down.
        /// Disposes of this instance.
        /// </summary>
        private void OnExit(object sender, EventArgs e)
        {
            Dispose();
        }

        /// <summary>
        /// Releases resources associated with this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Implements the actual Dispose logic.
        /// </summary>
        /// <param name="disposing"></param>
        private void Dispose(bool disposing)
        {
            // Returns at once when already disposed or when called from the finalizer, so
            // finalization never touches the sink or the shell.
            if (IsDisposed || !disposing)
                return;
            
            lock (this)
            {
                // The flag is set first so that mouse callbacks arriving during teardown return
                // early; then the exit handler is detached, the sink disposed and the icon removed
                // last.
                IsDisposed = true;

                if (Application.Current != null)
                    Application.Current.Exit -= OnExit;                

                messageSink.Dispose();

                // remove the icon from the taskbar area
                RemoveTaskbarIcon();
            }
        }

        ~TrayAgent()
        {
            Dispose(false);
        }

        /// <summary>
        /// Attempt to set our application's version to 4, then 3.  Failing that, we go with version 0
        /// (see: http://msdn2.microsoft.com/en-us/library/bb773352.aspx)
        /// </summary>
        private void SetVersion()
        {
            // The first attempt calls Shell_NotifyIcon directly and the fallbacks go through
            // Util.WriteIconData; if all of them fail the field stays 0, which CreateTaskbarIcon
            // then copies into the sink.
            iconData.VersionOrTimeout = (uint)NotifyIconVersion.Vista;

            // set the version                                    
            bool success = WinApi.Shell_NotifyIcon(NotifyCommand.SetVersion, ref this.iconData);
            
            if (success == false)
            {
                iconData.VersionOrTimeout = (uint)NotifyIconVersion.Win2000;
                success = Util.WriteIconData(ref this.iconData, NotifyCommand.SetVersion);
            }
            
            if (success == false)
            {
                iconData.VersionOrTimeout = (uint)NotifyIconVersion.Win95;
                
                success = Util.WriteIconData(ref this.iconData, NotifyCommand.SetVersion);
            }
        }
    }
}
