/*
 * Keeps the clipboard of device files. A copy over USB or WLAN puts the files (path and memory) on
 * the Windows clipboard as a DeviceMultimediaDataObject; an MTP copy puts text starting with
 * "Kies20_MTP" there and keeps the copied rows in SelectedItems. The connections of the copied
 * memories are kept for the paste.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Windows;
using Kies.Interface.Device;
using Kies.Interface.Framework;
using Kies.Interface.Util;

namespace Kies.Common.Util
{
    public class ClipboardManager : IClipboardManager
    {
        private const string MTPCopyHeader = "Kies20_MTP";

        private static readonly string DeviceFileFormat = typeof(DeviceMultimediaDataObject).FullName;

        public IDeviceConnectionInfo DevInfo_Internal { get; set; }

        public IDeviceConnectionInfo DevInfo_Internal_2 { get; set; }

        public IDeviceConnectionInfo DevInfo_Internal_3 { get; set; }

        public IDeviceConnectionInfo DevInfo_External { get; set; }

        public IList SelectedItems { get; set; }

        /// <summary>
        /// True while the clipboard holds an MTP copy of device files.
        /// </summary>
        public bool IsDeviceMTPCopy
        {
            get { return Clipboard.ContainsText() && Clipboard.GetText().StartsWith(MTPCopyHeader); }
        }

        /// <summary>
        /// Puts the rows' files (columns FilePath and Position) on the clipboard and keeps the
        /// connections of the internal and external memories they come from.
        /// </summary>
        public void SetDeviceFileListClipboard(IList items, IDeviceConnectionInfo internalInfo, IDeviceConnectionInfo externalInfo, IDeviceConnectionInfo ringtoneInfo)
        {
            List<MediaFilePath> files = new List<MediaFilePath>();
            foreach (DataRowView row in items)
            {
                files.Add(new MediaFilePath(row["FilePath"].ToString(), row["Position"].ToString()));
            }

            DevInfo_Internal = internalInfo;
            DevInfo_External = externalInfo;
            Clipboard.SetData(DeviceFileFormat, new DeviceMultimediaDataObject(files));
        }

        public bool HasDeviceFileObject()
        {
            return Clipboard.ContainsData(DeviceFileFormat);
        }

        public DeviceMultimediaDataObject GetDeviceFileLIstClipboard()
        {
            return Clipboard.GetData(DeviceFileFormat) as DeviceMultimediaDataObject;
        }

        /// <summary>
        /// True while the clipboard holds files copied on the PC.
        /// </summary>
        public bool HasFileDropObject()
        {
            return Clipboard.ContainsFileDropList();
        }

        public string[] GetFileNameList()
        {
            StringCollection fileDropList = Clipboard.GetFileDropList();
            string[] fileNames = new string[fileDropList.Count];
            fileDropList.CopyTo(fileNames, 0);
            return fileNames;
        }
    }
}
