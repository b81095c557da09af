// Kies.Common.MediaDB.PodcastDB: the PC library of podcasts. Its records live in the core database's
// "Podcast" table.
using System.Data;

using Kies.Interface.Database;

namespace Kies.Common.MediaDB
{
    public class PodcastDB : IPodcastDB
    {
        private readonly DataTable _table;

        public PodcastDB(IDBManager db)
        {
            _table = ((DBManager.DBManager)db).OpenTable("Podcast");
        }
    }
}
