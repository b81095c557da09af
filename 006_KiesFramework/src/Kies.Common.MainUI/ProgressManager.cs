/*
 * Keeps the background tasks that plug-ins register and tells the status bar about each one coming
 * and going (Registered / DeRegistered). Events are raised on the dispatcher the manager was made
 * with, because the status bar changes bound collections in its handlers. Status messages share
 * one message provider, which is registered once and then only updated.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using Kies.Interface.MainUI;

namespace Kies.Common.MainUI
{
    public class ProgressManager : IProgressManager
    {
        #region Variables & Properties
        private readonly Dispatcher _dispatcher;

        private readonly List<ITaskProvider> _taskList = new List<ITaskProvider>();

        private MessageTaskProvider _messageTask;

        private bool _isShutDown;

        public event Action<ITaskProvider> Registered;
        public event Action<ITaskProvider> DeRegistered;
        #endregion

        public ProgressManager(Dispatcher dispatcher)
        {
            _dispatcher = dispatcher;
        }

        #region Task
        /// <summary>
        /// A provider is kept once. Registering it again while it is still kept (a plug-in that
        /// reuses its provider for the next batch) announces nothing new.
        /// </summary>
        public void RegisterTask(ITaskProvider task)
        {
            if (task == null)
            {
                return;
            }

            lock (_taskList)
            {
                if (_isShutDown || _taskList.Contains(task))
                {
                    return;
                }
                _taskList.Add(task);
            }

            Raise(Registered, task);
        }

        /// <summary>
        /// A finished task is taken off the list. The status bar and the plug-in that owns the
        /// task may both deregister it; only the first call is announced.
        /// </summary>
        public void DeRegisterTask(ITaskProvider task)
        {
            if (task == null)
            {
                return;
            }

            lock (_taskList)
            {
                if (!_taskList.Remove(task))
                {
                    return;
                }
            }

            Raise(DeRegistered, task);
        }

        /// <summary>
        /// Called for a task that has already raised Aborted (the status bar calls it from its
        /// Aborted handler), so the task is not aborted again, only taken off the list.
        /// </summary>
        public void DeRegisterTaskWithAbort(ITaskProvider task)
        {
            DeRegisterTask(task);
        }

        /// <summary>
        /// The first message registers the shared message provider; later ones change its title,
        /// which raises its Updated event and brings it back to the front of the status bar.
        /// </summary>
        public void RegisterMessage(string message)
        {
            if (_messageTask == null)
            {
                _messageTask = new MessageTaskProvider(message);
                RegisterTask(_messageTask);
            }
            else
            {
                _messageTask.Title = message;
            }
        }

        /// <summary>
        /// Aborts every task still kept and takes it off the list; nothing is registered after.
        /// </summary>
        public void ShutDown()
        {
            List<ITaskProvider> tasks;
            lock (_taskList)
            {
                _isShutDown = true;
                tasks = new List<ITaskProvider>(_taskList);
            }

            foreach (ITaskProvider task in tasks)
            {
                task.Abort();
                DeRegisterTaskWithAbort(task);
            }
            _messageTask = null;
        }
        #endregion

        #region Private
        private void Raise(Action<ITaskProvider> handler, ITaskProvider task)
        {
            if (handler == null)
            {
                return;
            }

            if (_dispatcher == null || _dispatcher.CheckAccess())
            {
                handler(task);
            }
            else
            {
                _dispatcher.BeginInvoke(handler, task);
            }
        }
        #endregion
    }
}
