using System;

namespace Kies.Interface.Device
{
    /// <summary>
    /// Names an item inserted into a device playlist.
    /// </summary>
    public class PlayListItemEventArgs : EventArgs
    {
        private readonly string _itemName;
        private readonly string _itemPath;

        /// <summary>
        /// On MTP devices itemPath may start with "[PUOID]" and the object id.
        /// </summary>
        public PlayListItemEventArgs(string itemName, string itemPath)
        {
            this._itemName = itemName;
            this._itemPath = itemPath;
        }

        public string ItemName
        {
            get { return this._itemName; }
        }

        public string ItemPath
        {
            get { return this._itemPath; }
        }
    }
}
