/*
 * Records usage statistics (CRM) by posting each action to the usage server. The server's address
 * is the registry value CRMServerURL under HKCU\Software\Quavilor\SUABnR2.0; while it is empty
 * nothing is sent.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using System.Threading;

using Kies.Common.Util;
using Kies.Interface.Util;

namespace Kies.Common.CRMManager
{
    public class CRMManager : ICRMManager
    {
        public void AddAction(CRM_Category category, Enum action, bool flag)
        {
            AddAction(category, action, string.Empty, flag);
        }

        /// <summary>
        /// Posts the action in the background, so that a slow or missing server never holds up
        /// the caller. Every caller passes true as flag; the action is sent either way.
        /// </summary>
        public void AddAction(CRM_Category category, Enum action, string value, bool flag)
        {
            string url = RegistryManager.GetValue(string.Empty, "CRMServerURL", string.Empty);
            if (string.IsNullOrEmpty(url))
                return;

            NameValueCollection form = new NameValueCollection();
            form.Add("category", category.ToString());
            form.Add("action", action.ToString());
            form.Add("value", value);

            ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    using (WebClient client = new WebClient())
                    {
                        client.UploadValues(url, form);
                    }
                }
                catch (WebException)
                {
                    // Usage statistics are best effort; a failed post is dropped.
                }
            });
        }
    }
}
