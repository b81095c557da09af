/*
 * The stores that IStoreManager passes messages to.
 */

namespace Kies.Interface.StoreService
{
    public enum StoreType
    {
        AStore
    }
}
