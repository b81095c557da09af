/*
 * Provides the host's media file information service (PluginHost.MediaFileInfo).
 */
using Kies.Interface.Multimedia.Metadata;

namespace Kies.Common.Metadata
{
    public class MediaFileInfo : IMediaFileInfo
    {
    }
}
