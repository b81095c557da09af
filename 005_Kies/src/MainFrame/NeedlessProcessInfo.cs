/*
 * One program that conflicts with Kies: the name of its process, the kind it belongs to, and the
 * running process once one is found.
 */
using System.Diagnostics;

namespace Kies.MainFrame
{
    public class NeedlessProcessInfo
    {
        public NeedlessProcessInfo(string processName, NeedlessProcessEnum needlessProcEnum)
        {
            ProcessName = processName;
            NeedlessProcEnum = needlessProcEnum;
        }

        public string ProcessName { get; private set; }

        public NeedlessProcessEnum NeedlessProcEnum { get; private set; }

        /// <summary>
        /// The running process of that name; null while none has been found.
        /// </summary>
        public Process WorkingProcess { get; set; }
    }
}
