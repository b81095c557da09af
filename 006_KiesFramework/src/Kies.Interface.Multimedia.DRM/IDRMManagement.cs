/*
 * Reached through IPluginHost.DRMManager; GetDRMManager hands out the DRM manager.
 */
namespace Kies.Interface.Multimedia.DRM
{
    public interface IDRMManagement
    {
        IDRMManager GetDRMManager();
    }
}
