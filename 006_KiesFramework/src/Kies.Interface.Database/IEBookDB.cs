/*
 * The PC library of e-books.
 */

namespace Kies.Interface.Database
{
    public interface IEBookDB
    {
    }
}
