/*
 * Class with no state; its constructor does nothing.
 */
using System.Windows;

namespace Kies.TrayAgent
{
    public class KiesTrayAgentManager
    {
        public KiesTrayAgentManager()
        {
        }
    }
}
