/*
 * The albums of optical discs.
 */

namespace Kies.Interface.Database
{
    public interface IDiscAlbumDB
    {
    }
}
