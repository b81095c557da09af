/*
 * Tests of Kies.Common.MainUI.ProgressManager: the task list behind the status bar.
 */
using System.Collections.Generic;
using System.Windows.Threading;
using Kies.Common.MainUI;
using Kies.Interface.MainUI;
using Xunit;

namespace Kies.Tests
{
    /// <summary>
    /// Checks that the progress manager announces a task only once when it is registered or
    /// deregistered, keeps a single message task that it updates in place, and aborts and
    /// deregisters its tasks on shut-down. Each test builds a manager on the test thread's
    /// dispatcher and subscribes each event with a list's Add method, so every raised event leaves
    /// one entry in order. The assertions then compare those lists, which shows both missing and
    /// repeated events.
    /// </summary>
    public class ProgressManagerTests
    {
        [Fact]
        public void RegisterTaskRaisesRegisteredOnceAndKeepsTheTask()
        {
            // Dispatcher.CurrentDispatcher creates a dispatcher for the test thread if it has
            // none, so the manager can be built without a running UI.
            ProgressManager manager = new ProgressManager(Dispatcher.CurrentDispatcher);
            List<ITaskProvider> registered = new List<ITaskProvider>();
            List<ITaskProvider> deRegistered = new List<ITaskProvider>();
            manager.Registered += registered.Add;
            manager.DeRegistered += deRegistered.Add;
            TaskProvider task = new TaskProvider();

            manager.RegisterTask(task);
            // Registering the same instance again must not raise Registered again. A second event
            // would put a second entry in the list checked below.
            manager.RegisterTask(task);

            Assert.Equal(new ITaskProvider[] { task }, registered);

            // The task is kept: deregistering it is announced, once.
            manager.DeRegisterTask(task);
            manager.DeRegisterTask(task);

            Assert.Equal(new ITaskProvider[] { task }, deRegistered);
        }

        [Fact]
        public void RegisterMessageRegistersOneMessageAndUpdatesIt()
        {
            ProgressManager manager = new ProgressManager(Dispatcher.CurrentDispatcher);
            List<ITaskProvider> registered = new List<ITaskProvider>();
            manager.Registered += registered.Add;

            manager.RegisterMessage("first");
            List<ITaskProvider> updated = new List<ITaskProvider>();
            // The Updated handler is attached only after the first message is registered, so only
            // the second RegisterMessage call can add an entry.
            registered[0].Updated += updated.Add;
            // The second message is expected to retitle the existing message provider and raise
            // Updated. It should not register a new provider.
            manager.RegisterMessage("second");

            Assert.Single(registered);
            Assert.IsType<MessageTaskProvider>(registered[0]);
            Assert.Equal("second", registered[0].Title);
            Assert.Single(updated);
        }

        [Fact]
        public void ShutDownAbortsAndDeRegistersTheTasks()
        {
            ProgressManager manager = new ProgressManager(Dispatcher.CurrentDispatcher);
            List<ITaskProvider> deRegistered = new List<ITaskProvider>();
            manager.DeRegistered += deRegistered.Add;
            TaskProvider task = new TaskProvider();
            List<ITaskProvider> aborted = new List<ITaskProvider>();
            task.Aborted += aborted.Add;
            manager.RegisterTask(task);

            manager.ShutDown();

            // NotEmpty only requires that the task was aborted. It does not fix how many Aborted
            // events are raised.
            Assert.NotEmpty(aborted);
            Assert.Equal(new ITaskProvider[] { task }, deRegistered);
        }
    }
}
