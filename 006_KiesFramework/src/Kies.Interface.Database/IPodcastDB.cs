/*
 * The PC library of podcasts.
 */

namespace Kies.Interface.Database
{
    public interface IPodcastDB
    {
    }
}
