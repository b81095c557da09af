/*
 * One background task as the status bar shows it: a title, a progress range and how to show it.
 * Updated is raised when any of these change, Completed and Aborted when the task ends.
 */
using System;

namespace Kies.Interface.MainUI
{
    public interface ITaskProvider
    {
        event Action<ITaskProvider> Updated;

        event Action<ITaskProvider> Completed;

        event Action<ITaskProvider> Aborted;

        string Title { get; set; }

        int Min { get; set; }

        int Max { get; set; }

        int Current { get; set; }

        bool IsIndeterminate { get; }

        bool IsShowValue { get; set; }

        bool IsShowAbortButton { get; set; }

        string UnitFormat { get; set; }

        void Complete();

        void Abort();
    }
}
