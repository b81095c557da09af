/*
 * Holds the PC library of podcasts, made by the host on its core database (PluginHost.PodcastDB).
 * No job of the program reads or writes it.
 */
using Kies.Interface.Database;

namespace Kies.Common.MediaDB
{
    public class PodcastDB : IPodcastDB
    {
        public PodcastDB(IDBManager db)
        {
        }
    }
}
