/*
 * The answer to an automated test (BAT) request, sent back through IPluginHost.SendBATResult.
 */

namespace Kies.Interface.Framework
{
    public class ActionResponse
    {
        /// <summary>
        /// The parameter exists from the start, so callers fill it in right after construction.
        /// </summary>
        public ActionResponse()
        {
            Parameter = new ActionParameter();
        }

        public string ActionID { get; set; }

        public ActionParameter Parameter { get; private set; }
    }
}
