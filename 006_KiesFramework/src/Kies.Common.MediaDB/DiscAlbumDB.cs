/*
 * Holds the PC library of disc albums (audio CDs), made by the host on its core database
 * (PluginHost.DiscAlbumDB). No job of the program reads or writes it.
 */
using Kies.Interface.Database;

namespace Kies.Common.MediaDB
{
    public class DiscAlbumDB : IDiscAlbumDB
    {
        public DiscAlbumDB(IDBManager db)
        {
        }
    }
}
