/*
 * Tests of the status bar's task items (Kies.MainFrame.TaskItemVM): how an item follows its task
 * provider. StatusBarVM itself holds the WPF popup type, so it does not load under Mono.
 */
using System.Collections.Generic;
using Kies.Common.MainUI;
using Kies.Interface.MainUI;
using Kies.MainFrame;
using Xunit;

namespace Kies.Tests
{
    public class StatusBarTests
    {
        [Fact]
        public void ItemFollowsTheProviderUntilTheTaskCompletes()
        {
            TaskProvider task = new TaskProvider { Title = "Copy", Max = 10, Current = 2 };
            TaskItemVM item = new TaskItemVM(task);
            List<TaskItemVM> completed = new List<TaskItemVM>();
            item.Completed += completed.Add;

            // An item made for a task under way starts at the task's progress.
            Assert.Equal(2, item.TaskProgressValue);
            task.Current = 4;

            Assert.Equal(4, item.TaskProgressValue);
            Assert.Equal(10, item.MaxPosition);

            // The finished item hides its value and cancel button and no longer follows the task.
            task.Complete();
            task.Current = 7;

            Assert.Equal(new[] { item }, completed);
            Assert.True(item.IsTaskCompleted);
            Assert.False(item.IsShowValue);
            Assert.False(item.IsShowCancelButton);
            Assert.Equal(4, item.TaskProgressValue);
        }

        [Fact]
        public void CancelAbortsTheTaskAndALaterCompletionKeepsItCancelled()
        {
            TaskProvider task = new TaskProvider { Title = "Copy" };
            TaskItemVM item = new TaskItemVM(task);
            List<TaskItemVM> aborted = new List<TaskItemVM>();
            item.Aborted += aborted.Add;
            List<TaskItemVM> completed = new List<TaskItemVM>();
            item.Completed += completed.Add;

            item.TaskCancelCommand_Execute();
            task.Complete();

            Assert.Equal(new[] { item }, aborted);
            Assert.True(item.IsTaskCanceled);
            Assert.False(item.IsTaskCompleted);
        }

        [Fact]
        public void MessageTextChangesAfterTheItemHasEnded()
        {
            MessageTaskProvider message = new MessageTaskProvider("first");
            TaskItemVM item = new TaskItemVM(message);
            item.IsTaskEnded = true;

            message.Title = "second";

            Assert.Equal("second", item.TaskStatus);
        }
    }
}
