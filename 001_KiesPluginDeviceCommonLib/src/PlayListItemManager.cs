/*
 * Keeps one playlist's name, object ID and PUOID together with its items and two status flags; the
 * BAT callback creates one for each newly created playlist.
 */
namespace Kies.Plugin.DeviceCommonLib
{
    using System.Collections.Generic;
    public class PlayListItemManager
    {
        private IList<PlayListItem> _iteminPlaylist;
        public string PlaylistName { get; set; }
        public string PlaylistObjectID { get; set; }
        public string PlaylistPUOID { get; set; }
        public bool IsNeedUpdate { get; set; }
        public bool IsHaveItem { get; set; }

        public IList<PlayListItem> iteminPlaylist
        {
            get
            {
                // Created on first read, so the list is never null and callers fill it through
                // this getter.
                if (_iteminPlaylist == null)
                    _iteminPlaylist = new List<PlayListItem>();
                return _iteminPlaylist;
            }
        }

        public PlayListItemManager(string playlistName, string playlistObjectID, string playlistPUOID)
        {
            this.PlaylistName = playlistName;
            this.PlaylistObjectID = playlistObjectID;
            this.PlaylistPUOID = playlistPUOID;
            // A new manager starts marked for update and with no items.
            this.IsNeedUpdate = true;
            this.IsHaveItem = false;
        }

    }
}
