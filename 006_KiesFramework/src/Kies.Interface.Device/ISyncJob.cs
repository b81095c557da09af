using Kies.Interface.MainUI;

namespace Kies.Interface.Device
{
    /// <summary>
    /// A device job that carries its argument and the task that shows its progress.
    /// </summary>
    public interface ISyncJob
    {
        object Parameter { get; set; }

        ITaskProvider provider { get; set; }
    }
}
