using Kies.Interface.Multimedia.DRM;

namespace Kies.Interface.Multimedia
{
    /// <summary>
    /// Tells the DRM of a media file and whether a licence for it exists.
    /// </summary>
    public interface IDRMManager
    {
        eDRMType GetDRMType(string filePath);

        bool IsLicenseExist(string filePath);
    }
}
