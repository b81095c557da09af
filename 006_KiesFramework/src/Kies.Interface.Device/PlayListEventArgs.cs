/*
 * Carries the arguments of IDeviceHelper.CreatePlayListEvent. Four strings are fixed at
 * construction, and each getter returns its string unchanged.
 */
using System;

namespace Kies.Interface.Device
{
    /// <summary>
    /// Names a playlist on the device that was created.
    /// </summary>
    public class PlayListEventArgs : EventArgs
    {
        private readonly string _playlistName;
        private readonly string _playlistPath;
        private readonly string _playlistObjectID;
        private readonly string _playlistPUOID;

        /// <summary>
        /// All four parameters are strings, so a caller that swaps two of them still compiles but
        /// gets mixed identifiers. Keep the order name, path, object ID, PUOID. Null or empty
        /// values are stored as they come.
        /// </summary>
        public PlayListEventArgs(string playlistName, string playlistPath, string playlistObjectID, string playlistPUOID)
        {
            this._playlistName = playlistName;
            this._playlistPath = playlistPath;
            this._playlistObjectID = playlistObjectID;
            this._playlistPUOID = playlistPUOID;
        }

        public string PlaylistName
        {
            get { return this._playlistName; }
        }

        public string PlaylistPath
        {
            get { return this._playlistPath; }
        }

        public string PlaylistObjectID
        {
            get { return this._playlistObjectID; }
        }

        public string PlaylistPUOID
        {
            get { return this._playlistPUOID; }
        }
    }
}
