// Kies.Common.MediaDB.VideoDB: the PC library of videos. Its records live in the core database's
// "Video" table. It keeps the image helper it is made with.
using System.Data;

using Kies.Interface.Database;
using Kies.Interface.Multimedia.Imaging;

namespace Kies.Common.MediaDB
{
    public class VideoDB : IVideoDB
    {
        private readonly DataTable _table;
        private readonly IImageHelper _imageHelper;

        public VideoDB(IDBManager db, IImageHelper imageHelper)
        {
            _table = ((DBManager.DBManager)db).OpenTable("Video");
            _imageHelper = imageHelper;
        }
    }
}
