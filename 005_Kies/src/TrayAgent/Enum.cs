/*
 * Enums for a tray icon. BalloonFlags, IconDataMembers, IconState, NotifyCommand and
 * NotifyIconVersion use the numeric values of the Windows shell notify-icon constants, so they can
 * be cast straight into those native fields. MouseEvent and PopupActivationMode are plain managed
 * enums with default numbering.
 */
using System;
using Microsoft.Win32.SafeHandles;
using Microsoft.Win32;


namespace Kies.TrayAgent
{
    /// <summary>
    /// Values 0 to 4 pick the balloon icon kind. NoSound, LargeIcon and RespectQuietTime are single
    /// bits above that range, although the enum is not marked Flags.
    /// </summary>
    public enum BalloonFlags
    {
        None = 0,
        Info = 1,
        Warning = 2,
        Error = 3,
        User = 4,
        NoSound = 16,
        LargeIcon = 32,
        RespectQuietTime = 128
    }

    public enum BalloonIcon
    {
        None,
        Info,
        Warning,
        Error,
    }

    [Flags]
    public enum IconDataMembers
    {
        Message = 1,
        Icon = 2,
        Tip = 4,
        State = 8,
        Info = 16,
        Realtime = 64,
        UseLegacyToolTips = 128
    }

    public enum IconState
    {
        Visible = 0,
        Hidden = 1
    }

    public enum MouseEvent
    {        
        MouseMove,
        IconRightMouseDown,
        IconLeftMouseDown,
        IconRightMouseUp,
        IconLeftMouseUp,
        IconMiddleMouseDown,
        IconMiddleMouseUp,
        IconDoubleClick,
        BalloonToolTipClicked
    }

    public enum NotifyCommand
    {
        Add = 0,
        Modify = 1,
        Delete = 2,
        SetFocus = 3,
        SetVersion = 4
    }

    public enum NotifyIconVersion
    {     
        Win95 = 0,
        Win2000 = 3,
        Vista = 4
    }

    public enum PopupActivationMode
    {
        LeftClick,
        RightClick,
        DoubleClick,
        LeftOrRightClick,
        LeftOrDoubleClick,
        MiddleClick,
        All
    }

}
