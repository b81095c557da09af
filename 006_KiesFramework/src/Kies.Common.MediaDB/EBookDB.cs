// Kies.Common.MediaDB.EBookDB: the PC library of e-books. Its records live in the core database's
// "EBook" table.
using System.Data;

using Kies.Interface.Database;

namespace Kies.Common.MediaDB
{
    public class EBookDB : IEBookDB
    {
        private readonly DataTable _table;

        public EBookDB(IDBManager db)
        {
            _table = ((DBManager.DBManager)db).OpenTable("EBook");
        }
    }
}
