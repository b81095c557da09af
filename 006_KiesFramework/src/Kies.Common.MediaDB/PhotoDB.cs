/*
 * Holds the PC library of photos, made by the host on its core database (PluginHost.PhotoDB). No
 * job of the program reads or writes it.
 */
using Kies.Interface.Database;
using Kies.Interface.Multimedia.Imaging;

namespace Kies.Common.MediaDB
{
    public class PhotoDB : IPhotoDB
    {
        public PhotoDB(IDBManager db, IImageHelper imageHelper)
        {
        }
    }
}
