/*
 * Passes a store's messages (the marketing page's event that RemotingObj receives) to that store's
 * plug-in, the one loaded in the host's sidebar tree, and hands back the plug-in's answer.
 */
using Kies.Interface.Framework;
using Kies.Interface.StoreService;

namespace Kies.Common.StoreManager
{
    public class StoreManager : IStoreManager
    {
        /// <summary>
        /// The plug-in of the one store type, AStore, as the host names it when it opens the store
        /// at start.
        /// </summary>
        private const string AStorePluginName = "Kies.Plugin.AStore.AStorePlugin";

        private readonly IPluginHost _pluginHost;

        public StoreManager(IPluginHost host)
        {
            _pluginHost = host;
        }

        /// <summary>
        /// Hands the message to the store plug-in's OnReceivePluginMessage and returns its answer,
        /// whether the plug-in took the message; false when no such plug-in is loaded.
        /// </summary>
        public object SendMessageToStorePlugin(StoreType type, AStoreMarketingWebEventArgs args)
        {
            return _pluginHost.SendPluginMessage(PluginCategoryEnum.STORE, AStorePluginName, args);
        }
    }
}
