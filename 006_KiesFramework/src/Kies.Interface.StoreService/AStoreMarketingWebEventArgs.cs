/*
 * A request from a marketing web page to open the application store: the nation code and the
 * type and ID of what to show.
 */
using System;

namespace Kies.Interface.StoreService
{
    public class AStoreMarketingWebEventArgs : EventArgs
    {
        public AStoreMarketingWebEventArgs(string nationCode, string type, string id)
        {
            NationCode = nationCode;
            Type = type;
            ID = id;
        }

        public string NationCode { get; private set; }

        public string Type { get; private set; }

        public string ID { get; private set; }
    }
}
