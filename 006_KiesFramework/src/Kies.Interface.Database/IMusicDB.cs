/*
 * The PC library of music.
 */

namespace Kies.Interface.Database
{
    public interface IMusicDB
    {
    }
}
