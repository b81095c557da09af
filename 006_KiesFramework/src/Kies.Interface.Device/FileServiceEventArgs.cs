/*
 * Carries the arguments of IDeviceHelper.FileEvent: an EventMode and the FileInfo_ it concerns.
 * Both are fixed at construction, and the getters hand them back as they were passed.
 */
using System;

namespace Kies.Interface.Device
{
    public class FileServiceEventArgs : EventArgs
    {
        private readonly EventMode _eventMode;
        private readonly FileInfo_ _fileInfo;

        public FileServiceEventArgs(EventMode eventMode, FileInfo_ fileInfo)
        {
            this._eventMode = eventMode;
            this._fileInfo = fileInfo;
        }

        public EventMode EventMode
        {
            get { return this._eventMode; }
        }

        public FileInfo_ FileInfo
        {
            get { return this._fileInfo; }
        }
    }
}
