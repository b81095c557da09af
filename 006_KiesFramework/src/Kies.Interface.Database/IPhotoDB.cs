/*
 * The PC library of photos.
 */

namespace Kies.Interface.Database
{
    public interface IPhotoDB
    {
    }
}
