/*
 * Reaches one memory of a connected phone as a plain folder: the phone's folder (its internal
 * memory) or the card folder in it (its external memory); the connection mode it reports is the
 * phone's. Its files are named by their full paths, which start with Drive; their PUOID and object
 * ID are the path below the phone's folder, written with '/', so a file on the card and one at the
 * same place in the phone memory differ.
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
        private readonly string _root;
        private readonly VolumeInfo _volumeInfo;

        public event EventHandler<DeviceConnectionEventArgs> OpenStateEvent;

        /// <summary>
        /// root is the memory's folder: the phone's own for the internal memory, its card folder
        /// for the external one.
        /// </summary>
        public DeviceConnectionInfo(Device parent, StandInPhone phone, Dictionary<string, string> info, string root, VolumeInfo volumeInfo)
        {
            _parent = parent;
            _phone = phone;
            _info = info;
            _root = root;
            _volumeInfo = volumeInfo;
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
        /// The phone's folder is its first internal memory, the card its external one.
        /// </summary>
        public VolumeInfo VolumeInfo
        {
            get { return _volumeInfo; }
        }

        public int HardwareIndex
        {
            get { return 0; }
        }

        public string HardwareID
        {
            get { return _root; }
        }

        public bool CanBeBrowsed
        {
            get { return Directory.Exists(_root); }
        }

        public string Drive
        {
            get { return _root + Path.DirectorySeparatorChar; }
        }

        public string DisplayVolumeName
        {
            get { return GetDeviceDBProperty("StorageName"); }
        }

        public string FilePath
        {
            get { return _root; }
        }

        public string GetPathName()
        {
            return _root;
        }

        /// <summary>
        /// True for a path in this memory: the internal memory holds the phone's folder but for
        /// its card folder.
        /// </summary>
        public bool Contains(string path)
        {
            return path.StartsWith(Drive, StringComparison.OrdinalIgnoreCase) &&
                (_volumeInfo == VolumeInfo.External || !path.StartsWith(_phone.CardRoot + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The internal memory's values come from the phone's phone.ini; a storage name the phone
        /// does not give is the name of the memory's folder.
        /// </summary>
        public string GetDeviceDBProperty(string name)
        {
            string value;
            if (_volumeInfo == VolumeInfo.Internal && _info.TryGetValue(name, out value))
                return value;
            return name.StartsWith("StorageName") ? Path.GetFileName(_root) : string.Empty;
        }

        /// <summary>
        /// Tells the pages that the card was taken out; false when none listens.
        /// </summary>
        internal bool RaiseRemoved()
        {
            if (OpenStateEvent == null)
                return false;
            OpenStateEvent(this, new DeviceConnectionEventArgs(DeviceConnectionErrorCode.InternalDiskRemoval));
            return true;
        }

        /// <summary>
        /// Copies device files to a PC folder, reporting GoingOn for each file and Aborted when
        /// the job has stopped, with the error of the last file that failed.
        /// </summary>
        public void ExportFile(string[] devicePaths, string pcFolder, ExecCallback callback)
        {
            _parent.Helper.CopyFiles(devicePaths, path => _parent.Helper.Export(path, pcFolder, false), false,
                CallStatus.GoingOn, CallStatus.Aborted, callback, DeviceOperation.Transfer);
        }

        /// <summary>
        /// Copies PC files into the phone's folders for their kinds and adds them to the playlist,
        /// reporting like ExportFile.
        /// </summary>
        public void ImportFile(string playlistName, string[] pcFiles, ExecCallback callback)
        {
            _parent.Helper.CopyFiles(pcFiles, path => _parent.Helper.Import(this, path, false, playlistName), true,
                CallStatus.GoingOn, CallStatus.Aborted, callback, DeviceOperation.Transfer, DeviceOperation.UPLOAD);
        }

        /// <summary>
        /// Describes a file (or folder) of this memory; a path that no longer exists gets size 0
        /// and the OLE zero date, which callers read as "no date".
        /// </summary>
        public FileInfo_ CreateFileInfo(string path)
        {
            string id = path.Substring(Math.Min(_phone.Root.Length + 1, path.Length)).Replace(Path.DirectorySeparatorChar, '/');
            bool isDirectory = Directory.Exists(path);
            FileInfo file = new FileInfo(path);
            if (!isDirectory && !file.Exists)
                return new FileInfo_(this, path, id, id, 0, DateTime.FromOADate(0), DateTime.FromOADate(0), false);

            return new FileInfo_(this, path, id, id, isDirectory ? 0 : (ulong)file.Length, file.CreationTime, file.LastWriteTime, isDirectory);
        }
    }
}
