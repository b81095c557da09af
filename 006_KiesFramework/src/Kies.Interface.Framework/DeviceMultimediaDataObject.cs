/*
 * The clipboard payload of device files copied in a device plugin, read back by
 * IClipboardManager.GetDeviceFileLIstClipboard.
 */
using System;
using System.Collections.Generic;

namespace Kies.Interface.Framework
{
    [Serializable]
    public class DeviceMultimediaDataObject
    {
        public DeviceMultimediaDataObject(IEnumerable<MediaFilePath> fileList)
        {
            this.fileList = new List<MediaFilePath>(fileList);
        }

        public IEnumerable<MediaFilePath> fileList { get; private set; }
    }
}
