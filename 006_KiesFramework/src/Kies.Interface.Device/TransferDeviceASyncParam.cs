namespace Kies.Interface.Device
{
    /// <summary>
    /// What IDeviceHelper.TransferToDevice copies: PC files, the device memory they go to, the
    /// progress callback and, optionally, the device playlist they are added to.
    /// </summary>
    public class TransferDeviceASyncParam
    {
        private readonly IDeviceConnectionInfo _target;
        private readonly string[] _files;
        private readonly ExecCallback _callback;
        private string _playListName;

        public TransferDeviceASyncParam(IDeviceConnectionInfo target, string[] files, ExecCallback callback)
        {
            this._target = target;
            this._files = files;
            this._callback = callback;
        }

        public IDeviceConnectionInfo Target
        {
            get { return this._target; }
        }

        public string[] Files
        {
            get { return this._files; }
        }

        public ExecCallback Callback
        {
            get { return this._callback; }
        }

        /// <summary>
        /// Null or empty when the files go to no playlist.
        /// </summary>
        public string PlayListName
        {
            get { return this._playListName; }
        }

        public void SetPlayListName(string name)
        {
            this._playListName = name;
        }
    }
}
