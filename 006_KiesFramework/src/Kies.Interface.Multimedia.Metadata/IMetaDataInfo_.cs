using Kies.Interface.Device;

namespace Kies.Interface.Multimedia.Metadata
{
    /// <summary>
    /// Metadata that a device operation read for one file (CallbackInfo.MetaDataInfo).
    /// </summary>
    public interface IMetaDataInfo_
    {
        IDeviceConnectionInfo ConInfo { get; }

        string SourcePath { get; }

        long FileSize { get; }

        string TrackTitle { get; }

        string Artist { get; }

        string AlbumTitle { get; }

        string AlbumGenre { get; }

        long Duration { get; }
    }
}
