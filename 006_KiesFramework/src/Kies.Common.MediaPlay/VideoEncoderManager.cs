// Kies.Common.MediaPlay.VideoEncoderManager: the host's video encoder service
// (PluginHost.VideoEncoderManager), made for the plug-in host.
using Kies.Interface.Framework;
using Kies.Interface.Multimedia;

namespace Kies.Common.MediaPlay
{
    public class VideoEncoderManager : IVideoEncoder
    {
        private readonly IPluginHost _host;

        public VideoEncoderManager(IPluginHost host)
        {
            _host = host;
        }
    }
}
