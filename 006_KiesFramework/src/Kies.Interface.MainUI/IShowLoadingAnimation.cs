/*
 * A view model that shows a loading animation while it lists contents.
 */

namespace Kies.Interface.MainUI
{
    public interface IShowLoadingAnimation
    {
        bool ShowLoadingAnimation { get; set; }
    }
}
