using System.Collections.Generic;

namespace Kies.Interface.Device
{
    /// <summary>
    /// What the device reports about its video support.
    /// </summary>
    public class VideoInfo
    {
        private readonly List<VideoFormatInfo> _formatInfos = new List<VideoFormatInfo>();

        /// <summary>
        /// The device's video transfer option; when it contains "preserve" every video is sent as
        /// it is.
        /// </summary>
        public string videoTrasferOption;

        public List<VideoFormatInfo> FormatInfos
        {
            get { return this._formatInfos; }
        }
    }
}
