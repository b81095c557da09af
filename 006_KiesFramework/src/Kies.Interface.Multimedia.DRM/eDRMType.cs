namespace Kies.Interface.Multimedia.DRM
{
    /// <summary>
    /// DRM of a media file; None for a file without DRM.
    /// </summary>
    public enum eDRMType
    {
        None,
        WMDRM,
    }
}
