/*
 * Callbacks between a popup's content and the popup frame that hosts it: the content asks the
 * frame to close, to change its title, or to enable or disable its close (X) button.
 */

namespace Kies.UI.Dialogs
{
    public delegate void Close();

    public delegate void SetTitle(string title);

    public delegate void SetXButtonEnable(bool isEnabled);
}
