/*
 * A window that reports how many popup frames are open over it.
 */

namespace Kies.UI.Dialogs
{
    public interface IPopupFrameCount
    {
        int GetPopupFrameCount { get; }
    }
}
