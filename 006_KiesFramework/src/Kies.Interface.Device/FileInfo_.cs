using System;

namespace Kies.Interface.Device
{
    /// <summary>
    /// One file or folder on a device memory, or a copy of one on the PC after a transfer.
    /// </summary>
    public class FileInfo_
    {
        private readonly IDeviceConnectionInfo _conInfo;
        private readonly string _path;
        private readonly string _puoid;
        private readonly string _objectID;
        private readonly ulong _size;
        private readonly DateTime _createdTime;
        private readonly DateTime _modifiedTime;
        private readonly bool _isDirectory;
        private string _sourcePath;

        /// <summary>
        /// Dates equal to the OLE zero date (30 Dec 1899) stand for "no date".
        /// </summary>
        public FileInfo_(IDeviceConnectionInfo conInfo, string path, string puoid, string objectId, ulong size, DateTime created, DateTime modified, bool isDirectory)
        {
            this._conInfo = conInfo;
            this._path = path;
            this._puoid = puoid;
            this._objectID = objectId;
            this._size = size;
            this._createdTime = created;
            this._modifiedTime = modified;
            this._isDirectory = isDirectory;
        }

        public IDeviceConnectionInfo ConInfo
        {
            get { return this._conInfo; }
        }

        public string Path
        {
            get { return this._path; }
        }

        public string PUOID
        {
            get { return this._puoid; }
        }

        public string ObjectID
        {
            get { return this._objectID; }
        }

        public ulong Size
        {
            get { return this._size; }
        }

        public DateTime CreatedTime
        {
            get { return this._createdTime; }
        }

        public DateTime ModifiedTime
        {
            get { return this._modifiedTime; }
        }

        public bool IsDirectory
        {
            get { return this._isDirectory; }
        }

        /// <summary>
        /// For a file copied to the PC, the device path it was copied from; Path is then the PC
        /// path.
        /// </summary>
        public string SourcePath
        {
            get { return this._sourcePath; }
            set { this._sourcePath = value; }
        }
    }
}
