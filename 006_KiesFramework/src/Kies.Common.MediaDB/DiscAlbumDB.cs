// Kies.Common.MediaDB.DiscAlbumDB: the PC library of disc albums (audio CDs). Its records live in the core database's
// "DiscAlbum" table.
using System.Data;

using Kies.Interface.Database;

namespace Kies.Common.MediaDB
{
    public class DiscAlbumDB : IDiscAlbumDB
    {
        private readonly DataTable _table;

        public DiscAlbumDB(IDBManager db)
        {
            _table = ((DBManager.DBManager)db).OpenTable("DiscAlbum");
        }
    }
}
