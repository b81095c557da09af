/*
 * The core database of the PC library; the media databases are made on it.
 */

namespace Kies.Interface.Database
{
    public interface IDBManager
    {
    }
}
