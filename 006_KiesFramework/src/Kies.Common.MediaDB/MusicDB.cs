/*
 * Holds the PC library of music, made by the host on its core database (PluginHost.MusicDB). No
 * job of the program reads or writes it.
 */
using Kies.Interface.Database;
using Kies.Interface.Multimedia.Imaging;

namespace Kies.Common.MediaDB
{
    public class MusicDB : IMusicDB
    {
        public MusicDB(IDBManager db, IImageHelper imageHelper)
        {
        }
    }
}
