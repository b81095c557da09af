/*
 * A window that gives its popup frames the plugin host.
 */
using Kies.Interface.Framework;

namespace Kies.UI.Dialogs
{
    public interface IPopupFramePluginHost
    {
        IPluginHost GetPluginHost { get; }
    }
}
