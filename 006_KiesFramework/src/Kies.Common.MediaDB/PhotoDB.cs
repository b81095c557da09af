// Kies.Common.MediaDB.PhotoDB: the PC library of photos. Its records live in the core database's
// "Photo" table. It keeps the image helper it is made with.
using System.Data;

using Kies.Interface.Database;
using Kies.Interface.Multimedia.Imaging;

namespace Kies.Common.MediaDB
{
    public class PhotoDB : IPhotoDB
    {
        private readonly DataTable _table;
        private readonly IImageHelper _imageHelper;

        public PhotoDB(IDBManager db, IImageHelper imageHelper)
        {
            _table = ((DBManager.DBManager)db).OpenTable("Photo");
            _imageHelper = imageHelper;
        }
    }
}
