/*
 * The content of a popup frame. The frame subscribes to Closed and TitleChange; Close and SetTitle
 * raise them, and DialogResult is read after the frame has closed.
 */

namespace Kies.UI.Dialogs
{
    public interface IPopupFrame
    {
        event Close Closed;

        event SetTitle TitleChange;

        bool DialogResult { get; }

        void Close();

        void SetTitle(string title);
    }
}
