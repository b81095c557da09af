/*
 * A request of the automated test (BAT) plugin to another plugin, sent as a plugin message.
 */

namespace Kies.Interface.Framework
{
    public class ActionRequest
    {
        /// <summary>
        /// Identifies the request; the answering ActionResponse carries the same ID.
        /// </summary>
        public string ActionID { get; set; }
    }
}
