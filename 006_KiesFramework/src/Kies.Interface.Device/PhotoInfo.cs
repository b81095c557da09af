using System.Collections.Generic;

namespace Kies.Interface.Device
{
    /// <summary>
    /// What the device reports about its photo support.
    /// </summary>
    public class PhotoInfo
    {
        private readonly List<PhotoFormatInfo> _formatInfos = new List<PhotoFormatInfo>();

        public List<PhotoFormatInfo> FormatInfos
        {
            get { return this._formatInfos; }
        }
    }
}
