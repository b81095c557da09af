/*
 * The clipboard of device files: copying files of one device memory and pasting them into another,
 * or pasting files copied on the PC.
 */
using System.Collections;
using Kies.Interface.Device;
using Kies.Interface.Framework;

namespace Kies.Interface.Util
{
    public interface IClipboardManager
    {
        IDeviceConnectionInfo DevInfo_Internal { get; set; }

        IDeviceConnectionInfo DevInfo_Internal_2 { get; set; }

        IDeviceConnectionInfo DevInfo_Internal_3 { get; set; }

        IDeviceConnectionInfo DevInfo_External { get; set; }

        IList SelectedItems { get; set; }

        bool IsDeviceMTPCopy { get; }

        void SetDeviceFileListClipboard(IList items, IDeviceConnectionInfo internalInfo, IDeviceConnectionInfo externalInfo, IDeviceConnectionInfo ringtoneInfo);

        bool HasDeviceFileObject();

        DeviceMultimediaDataObject GetDeviceFileLIstClipboard();

        bool HasFileDropObject();

        string[] GetFileNameList();
    }
}
