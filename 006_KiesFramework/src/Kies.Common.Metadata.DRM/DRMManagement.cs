/*
 * Provides the host's DRM service; it hands out the DRM manager that tells protected media files.
 */
using Kies.Interface.Multimedia;
using Kies.Interface.Multimedia.DRM;

namespace Kies.Common.Metadata.DRM
{
    public class DRMManagement : IDRMManagement
    {
        private readonly DRMManager _drmManager = new DRMManager();

        public IDRMManager GetDRMManager()
        {
            return _drmManager;
        }
    }
}
