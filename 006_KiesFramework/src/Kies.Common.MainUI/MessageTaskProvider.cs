/*
 * Carries a text in a status-bar entry instead of a running job. ProgressManager.RegisterMessage
 * keeps one of these; each new text goes into Title, whose Updated event the status bar uses to
 * bring the message back to the front.
 */
using Kies.Interface.MainUI;

namespace Kies.Common.MainUI
{
    public class MessageTaskProvider : TaskProvider
    {
        /// <summary>
        /// A message shows neither a value nor a cancel button.
        /// </summary>
        public MessageTaskProvider(string message)
        {
            Title = message;
            IsShowValue = false;
            IsShowAbortButton = false;
        }
    }
}
