/*
 * Kies.Common.DeviceService.DeviceConnectionInfo: the memory of a connected phone, reached as a
 * plain folder; the connection mode it reports is the phone's. Its files are named by their full
 * paths, which start with Drive; their PUOID and object ID are the path below the memory's root,
 * written with '/'.
 */
using System;
using System.Collections.Generic;
using System.IO;

using DevicePhone;
using Kies.Interface.Device;

namespace Kies.Common.DeviceService
{
    public class DeviceConnectionInfo : IDeviceConnectionInfo
    {
        private readonly Device _parent;
        private readonly StandInPhone _phone;
        private readonly Dictionary<string, string> _info;

        public event EventHandler<DeviceConnectionEventArgs> OpenStateEvent;

        public DeviceConnectionInfo(Device parent, StandInPhone phone, Dictionary<string, string> info)
        {
            _parent = parent;
            _phone = phone;
            _info = info;
        }

        public IDevice Parent
        {
            get { return _parent; }
        }

        public ConnectionMode ConnectionMode
        {
            get { return (ConnectionMode)Enum.Parse(typeof(ConnectionMode), _phone.ConnectionMode); }
        }

        /// <summary>
        /// The stand-in phone has one memory, its folder: its own, the first internal one.
        /// </summary>
        public VolumeInfo VolumeInfo
        {
            get { return VolumeInfo.Internal; }
        }

        public int HardwareIndex
        {
            get { return 0; }
        }

        public string HardwareID
        {
            get { return _phone.Root; }
        }

        public bool CanBeBrowsed
        {
            get { return Directory.Exists(_phone.Root); }
        }

        public string Drive
        {
            get { return _phone.Root + Path.DirectorySeparatorChar; }
        }

        public string DisplayVolumeName
        {
            get { return GetDeviceDBProperty("StorageName"); }
        }

        public string FilePath
        {
            get { return _phone.Root; }
        }

        public string GetPathName()
        {
            return _phone.Root;
        }

        /// <summary>
        /// Values come from the phone's phone.ini; a storage name the phone does not give is the
        /// name of its folder.
        /// </summary>
        public string GetDeviceDBProperty(string name)
        {
            string value;
            if (_info.TryGetValue(name, out value))
                return value;
            return name.StartsWith("StorageName") ? Path.GetFileName(_phone.Root) : string.Empty;
        }

        /// <summary>
        /// Copies device files to a PC folder, reporting GoingOn for each file and Aborted when
        /// the job has stopped, with the error of the last file that failed.
        /// </summary>
        public void ExportFile(string[] devicePaths, string pcFolder, ExecCallback callback)
        {
            _parent.Helper.CopyFiles(devicePaths, path => _parent.Helper.Export(path, pcFolder, false),
                CallStatus.GoingOn, CallStatus.Aborted, callback, DeviceOperation.Transfer);
        }

        /// <summary>
        /// Copies PC files into the phone's folders for their kinds and adds them to the playlist,
        /// reporting like ExportFile.
        /// </summary>
        public void ImportFile(string playlistName, string[] pcFiles, ExecCallback callback)
        {
            _parent.Helper.CopyFiles(pcFiles, path => _parent.Helper.Import(this, path, false, playlistName),
                CallStatus.GoingOn, CallStatus.Aborted, callback, DeviceOperation.Transfer, DeviceOperation.UPLOAD);
        }

        /// <summary>
        /// Describes a file (or folder) of this memory; a path that no longer exists gets size 0
        /// and the OLE zero date, which callers read as "no date".
        /// </summary>
        public FileInfo_ CreateFileInfo(string path)
        {
            string id = path.Substring(Math.Min(Drive.Length, path.Length)).Replace(Path.DirectorySeparatorChar, '/');
            bool isDirectory = Directory.Exists(path);
            FileInfo file = new FileInfo(path);
            if (!isDirectory && !file.Exists)
                return new FileInfo_(this, path, id, id, 0, DateTime.FromOADate(0), DateTime.FromOADate(0), false);

            return new FileInfo_(this, path, id, id, isDirectory ? 0 : (ulong)file.Length, file.CreationTime, file.LastWriteTime, isDirectory);
        }
    }
}
