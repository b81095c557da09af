using Kies.Interface.MainUI;

namespace Kies.Interface.Device
{
    /// <summary>
    /// One report of a device operation, handed to its ExecCallback.
    /// </summary>
    public class CallbackInfo
    {
        private readonly CallError _error;
        private readonly CallStatus _status;
        private readonly string _errorMessage;
        private readonly FileInfo_ _fileInfo;
        private readonly ITaskProvider _provider;
        private object _metaDataInfo;

        /// <summary>
        /// current and total are the operation's progress values; no caller reads them back.
        /// </summary>
        public CallbackInfo(CallError error, CallStatus status, string message, double current, double total, FileInfo_ fileInfo, ITaskProvider provider)
        {
            this._error = error;
            this._status = status;
            this._errorMessage = message;
            this._fileInfo = fileInfo;
            this._provider = provider;
        }

        public CallError Error
        {
            get { return this._error; }
        }

        public CallStatus Status
        {
            get { return this._status; }
        }

        /// <summary>
        /// The error text, or for CallStatus.NONDATA the name of the playlist concerned.
        /// </summary>
        public string ErrorMessage
        {
            get { return this._errorMessage; }
        }

        public FileInfo_ FileInfo
        {
            get { return this._fileInfo; }
        }

        /// <summary>
        /// The connection of the reported file; null when the report names no file.
        /// </summary>
        public IDeviceConnectionInfo ConInfo
        {
            get { return this._fileInfo != null ? this._fileInfo.ConInfo : null; }
        }

        public ITaskProvider Provider
        {
            get { return this._provider; }
        }

        /// <summary>
        /// Metadata read for the file, set by the operation that reports it; callers cast it to
        /// IMetaDataInfo_.
        /// </summary>
        public object MetaDataInfo
        {
            get { return this._metaDataInfo; }
            set { this._metaDataInfo = value; }
        }
    }
}
