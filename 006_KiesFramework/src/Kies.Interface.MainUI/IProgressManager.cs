/*
 * Keeps the background tasks and messages that the status bar shows.
 */

namespace Kies.Interface.MainUI
{
    public interface IProgressManager
    {
        void RegisterTask(ITaskProvider task);

        void DeRegisterTask(ITaskProvider task);

        void RegisterMessage(string message);
    }
}
