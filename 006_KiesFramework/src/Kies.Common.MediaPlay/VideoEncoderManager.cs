/*
 * Provides the host's video encoder service (PluginHost.VideoEncoderManager), made for the plug-in
 * host. No job of the program encodes video.
 */
using Kies.Interface.Framework;
using Kies.Interface.Multimedia;

namespace Kies.Common.MediaPlay
{
    public class VideoEncoderManager : IVideoEncoder
    {
        public VideoEncoderManager(IPluginHost host)
        {
        }
    }
}
