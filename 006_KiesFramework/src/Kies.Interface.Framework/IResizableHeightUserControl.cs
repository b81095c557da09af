/*
 * Popup content whose height changes while it is shown.
 */

namespace Kies.Interface.Framework
{
    public interface IResizableHeightUserControl
    {
        double CurrentHeight { get; }
    }
}
