using System.Collections.Generic;

namespace Kies.Interface.Device
{
    /// <summary>
    /// What the device reports about its music support.
    /// </summary>
    public class MusicInfo
    {
        private readonly List<MusicFormatInfo> _formatInfos = new List<MusicFormatInfo>();

        public List<MusicFormatInfo> FormatInfos
        {
            get { return this._formatInfos; }
        }
    }
}
