/*
 * Exposed by reference to other processes or app domains, since it derives from
 * MarshalByRefObject. Remote callers can use it to ask the application to shut down normally or to
 * forward a store marketing event to the store plug-in and get its answer. Both methods move onto
 * the UI dispatcher with a synchronous Invoke, so the remote caller waits until the work on the UI
 * thread finishes.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using Kies.Interface.Framework;

namespace Kies
{
    class RemotingObj : MarshalByRefObject
    {
        public RemotingObj()
        {
        }

        public void NormalTermination()
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                IPluginHost pluginHost = ((App)Application.Current).PluginHost;
                pluginHost.NormalTerminate();
            }));
        }

        /// <summary>
        /// Value names under the marketing-web registry key below: type and id are read into the
        /// event, and all three are cleared after reading.
        /// </summary>
        private readonly string _ASTORE_REGKEY_NATION = "nation";
        private readonly string _ASTORE_REGKEY_TYPE = "type";
        private readonly string _ASTORE_REGKEY_ID = "id";
        private readonly string _ASTORE_REGISTRY_MARKETINGWEB = @"HKEY_CURRENT_USER\SOFTWARE\JavaSoft\Prefs\appket\ms";

        /// <summary>
        /// Reads type and id from the current user's key and treats any read failure as empty;
        /// GetValue yields null when the key is absent. It then clears all three values before
        /// sending, so a later call sees empty values unless something writes them again. Errors
        /// while clearing are ignored, and nothing is sent when the plugin host is null. Returns
        /// the store plug-in's answer, null when nothing was sent.
        /// </summary>
        public object SendAStoreEvent(string nationCode)
        {
            return Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Func<object>(() =>
            {
                IPluginHost pluginHost = ((App)Application.Current).PluginHost;
                if (pluginHost != null)
                {
                    string strMarketingWebType = string.Empty;
                    string strMarketingWebID = string.Empty;
                    try
                    {
                        strMarketingWebType = Microsoft.Win32.Registry.GetValue(_ASTORE_REGISTRY_MARKETINGWEB, _ASTORE_REGKEY_TYPE, string.Empty) as string;
                        strMarketingWebID = Microsoft.Win32.Registry.GetValue(_ASTORE_REGISTRY_MARKETINGWEB, _ASTORE_REGKEY_ID, string.Empty) as string;
                    }
                    catch
                    {
                        strMarketingWebType = string.Empty;
                        strMarketingWebID = string.Empty;
                    }
                    Kies.Interface.StoreService.AStoreMarketingWebEventArgs args = new Kies.Interface.StoreService.AStoreMarketingWebEventArgs(nationCode, strMarketingWebType, strMarketingWebID);

                    try
                    {
                        Microsoft.Win32.Registry.SetValue(_ASTORE_REGISTRY_MARKETINGWEB, _ASTORE_REGKEY_NATION, string.Empty);
                        Microsoft.Win32.Registry.SetValue(_ASTORE_REGISTRY_MARKETINGWEB, _ASTORE_REGKEY_TYPE, string.Empty);
                        Microsoft.Win32.Registry.SetValue(_ASTORE_REGISTRY_MARKETINGWEB, _ASTORE_REGKEY_ID, string.Empty);
                    }
                    catch
                    {
                    }

                    return pluginHost.StoreManager.SendMessageToStorePlugin(Kies.Interface.StoreService.StoreType.AStore, args);
                }
                return null;
            }));
        }
    }
}
