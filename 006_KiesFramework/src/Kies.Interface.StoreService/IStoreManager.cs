/*
 * Passes messages to the store plugins.
 */

namespace Kies.Interface.StoreService
{
    public interface IStoreManager
    {
        object SendMessageToStorePlugin(StoreType type, AStoreMarketingWebEventArgs args);
    }
}
