/*
 * A device host that reports whether its device's contents have finished loading; the sidebar
 * refuses to select it until they have.
 */

namespace Kies.Interface.Framework
{
    public interface ILoadingDeviceContents
    {
        bool isContentsLoadingCompleted { get; }
    }
}
