/*
 * The PC library of videos.
 */

namespace Kies.Interface.Database
{
    public interface IVideoDB
    {
    }
}
