/*
 * Popup content that enables or disables the frame's close (X) button through XButtonEnabled.
 */

namespace Kies.UI.Dialogs
{
    public interface IPopupFrameXButton
    {
        event SetXButtonEnable XButtonEnabled;
    }
}
