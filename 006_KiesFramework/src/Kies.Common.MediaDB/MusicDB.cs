// Kies.Common.MediaDB.MusicDB: the PC library of music. Its records live in the core database's
// "Music" table. It keeps the image helper it is made with.
using System.Data;

using Kies.Interface.Database;
using Kies.Interface.Multimedia.Imaging;

namespace Kies.Common.MediaDB
{
    public class MusicDB : IMusicDB
    {
        private readonly DataTable _table;
        private readonly IImageHelper _imageHelper;

        public MusicDB(IDBManager db, IImageHelper imageHelper)
        {
            _table = ((DBManager.DBManager)db).OpenTable("Music");
            _imageHelper = imageHelper;
        }
    }
}
