/*
 * Kies.Common.StoreManager.StoreManager: the link to the application store, a web service whose
 * address is the registry value StoreServerURL under HKCU\Software\Quavilor\SUABnR2.0.
 */
using System;
using System.Net;

using Kies.Common.Util;
using Kies.Interface.Framework;
using Kies.Interface.StoreService;

namespace Kies.Common.StoreManager
{
    public class StoreManager : IStoreManager
    {
        private readonly IPluginHost _pluginHost;

        public StoreManager(IPluginHost host)
        {
            _pluginHost = host;
        }

        /// <summary>
        /// Asks the store about the item that a marketing page names and returns the store's
        /// answer, the item's purchase state (for example "unpaid"). Without a store address, or
        /// when the store cannot be reached, the answer is null and nothing counts as purchased.
        /// </summary>
        public object SendMessageToStorePlugin(StoreType type, AStoreMarketingWebEventArgs args)
        {
            string url = RegistryManager.GetValue(string.Empty, "StoreServerURL", string.Empty);
            if (string.IsNullOrEmpty(url))
                return null;

            string query = string.Format("{0}/{1}/purchase?nation={2}&type={3}&id={4}&region={5}",
                url.TrimEnd('/'), type, Uri.EscapeDataString(args.NationCode ?? string.Empty),
                Uri.EscapeDataString(args.Type ?? string.Empty), Uri.EscapeDataString(args.ID ?? string.Empty),
                Uri.EscapeDataString(_pluginHost.EnvironVar.Region));
            try
            {
                using (WebClient client = new WebClient())
                {
                    return client.DownloadString(query).Trim();
                }
            }
            catch (WebException)
            {
                return null;
            }
        }
    }
}
