/*
 * Holds the PC library of e-books, made by the host on its core database (PluginHost.EBookDB). No
 * job of the program reads or writes it.
 */
using Kies.Interface.Database;

namespace Kies.Common.MediaDB
{
    public class EBookDB : IEBookDB
    {
        public EBookDB(IDBManager db)
        {
        }
    }
}
