/*
 * Holds the PC library of videos, made by the host on its core database (PluginHost.VideoDB). No
 * job of the program reads or writes it.
 */
using Kies.Interface.Database;
using Kies.Interface.Multimedia.Imaging;

namespace Kies.Common.MediaDB
{
    public class VideoDB : IVideoDB
    {
        public VideoDB(IDBManager db, IImageHelper imageHelper)
        {
        }
    }
}
