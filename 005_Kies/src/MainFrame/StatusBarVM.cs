/*
 * Keeps an observable list of task view models in step with the progress manager's registered task
 * providers, and decides which item sits at index 0, the one the status bar shows. Each
 * registration adds an item and starts a 0.2-second rotation timer. A running front item is left
 * in place, while finished items are rotated out once their tick count reaches a limit.
 * Deregistration marks the item as not running, then removes it either at once or after 15
 * seconds, using a one-shot timer per task. A popup driven by a toggle shows the same list and
 * closes 3 seconds after the list empties.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Kies.Common.MainUI;
using Kies.Interface.Framework;
using Kies.Interface.MainUI;
using Kies.Locale.Resources;
using Kies.MainFrame.Popup;
using Kies.MVVM;
using Kies.UI.Dialogs;

namespace Kies.MainFrame
{
    public class StatusBarVM : ViewModelBase
    {
        #region Variables & Consts & Properties        
        /// <summary>
        /// Period of the rotation timer. Each tick adds one to the front item's ShowOnTopCount when
        /// that item is not running.
        /// </summary>
        private readonly double TASK_SCHEDULE_INTERVAL_SEC = 0.2;
        /// <summary>
        /// Seconds before a deregistered provider is taken off the list when removal is delayed.
        /// This applies to providers with IsDelayRemoved set and to any provider that is not a
        /// TaskProvider.
        /// </summary>
        private readonly int TASK_DELAYED_SHOW_LIMIT_SEC = 15;
        /// <summary>
        /// A tick count, not a time. ShowOnTopCount is compared against it, and an item at or above
        /// it is no longer picked for the front.
        /// </summary>
        private readonly int TASK_SHOW_ON_TOP_LIMIT_TICKS = 10;

        private DispatcherTimer _Timer;

        public IPluginHost PluginHost { get; set; }

        string _ContentsInfo = String.Empty;
        public string ContentsInfo
        {
            get { return _ContentsInfo; }
            set
            {
                if (_ContentsInfo != value)
                {
                    _ContentsInfo = value;
                    OnPropertyChanged(Util.TypeHelper.GetPropertyName(() => ContentsInfo));
                }
            }
        }

        /// <summary>
        /// Created on first use at SystemIdle priority, so rotation ticks run only when the
        /// dispatcher has nothing more urgent. The same instance is stopped and restarted rather
        /// than recreated.
        /// </summary>
        private DispatcherTimer Timer
        {
            get
            {
                if(_Timer == null)
                {
                    _Timer = new DispatcherTimer(DispatcherPriority.SystemIdle);
                    _Timer.Interval = TimeSpan.FromSeconds(TASK_SCHEDULE_INTERVAL_SEC);
                    _Timer.Tick += Timer_Tick;
                }
                return _Timer;
            }
        }

        private ObservableCollection<TaskItemVM> _TaskList;
        /// <summary>
        /// List order is display order: index 0 is the task the status bar shows, and ShowOnTop
        /// reorders the list with Move.
        /// </summary>
        public ObservableCollection<TaskItemVM> TaskList
        {
            get 
            {
                if (_TaskList == null)
                {
                    _TaskList = new ObservableCollection<TaskItemVM>();
                    // The tooltip handler is attached once, when the collection is first created,
                    // and rewrites the count text after every add, remove or move.
                    _TaskList.CollectionChanged += new NotifyCollectionChangedEventHandler(_TaskList_CollectionChanged);
                }

                return _TaskList;
            }
            set
            {
                _TaskList = value;
                OnPropertyChanged(Util.TypeHelper.GetPropertyName(() => TaskList));
            }
        }

        void _TaskList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            TaskToolTip = string.Format(Res.MNU_TasksAreInProgress, TaskList.Count);
        }


        private string _TaskToolTip = "";
        public string TaskToolTip
        {
            get { return _TaskToolTip; }
            set
            {
                _TaskToolTip = value;
                OnPropertyChanged(Util.TypeHelper.GetPropertyName(() => TaskToolTip));
            }
        }

        /// <summary>
        /// Toggle state behind the all-tasks popup. ShowAllTaskListCommand_Execute reads it to
        /// decide whether to open or close the popup, and the popup's Closed handler resets it to
        /// false.
        /// </summary>
        bool _isShowCloseAllTaskChecked = false;
        public bool IsShowCloseAllTaskChecked
        {
            get
            {
                return _isShowCloseAllTaskChecked;
            }
            set
            {
                _isShowCloseAllTaskChecked = value;
                OnPropertyChanged(Util.TypeHelper.GetPropertyName(() => IsShowCloseAllTaskChecked));
            }
        }


        private RelayCommand _ShowAllTaskListCommand = null;

        public ICommand ShowAllTaskListCommand
        {
            get
            {
                if (_ShowAllTaskListCommand == null)
                    _ShowAllTaskListCommand = new RelayCommand((execute) =>
                    {
                        ShowAllTaskListCommand_Execute();

                    }, (canexecute) =>
                    {
                        return true;
                    });

                return _ShowAllTaskListCommand;
            }
        }

        AllTaskList _AllTaskList;

        /// <summary>
        /// Acts only when the toggle and the popup disagree. Checked with no popup opens one;
        /// unchecked with a popup open closes it; the other two combinations do nothing.
        /// </summary>
        public void ShowAllTaskListCommand_Execute()
        {
            if (_AllTaskList == null)
            {
                if (IsShowCloseAllTaskChecked)
                {
                    _AllTaskList = new AllTaskList
                    {
                        DataContext = new AllTaskListVM(TaskList)
                    };

                    // While the popup is open, a second CollectionChanged handler watches for the
                    // list becoming empty. Both subscriptions are undone in _AllTaskList_Closed.
                    _AllTaskList.Closed += _AllTaskList_Closed;
                    TaskList.CollectionChanged += TaskList_CollectionChanged;
                    KiesPopupFrame.Show(Application.Current.MainWindow, _AllTaskList, Res.MNU_ShowAllTasks, true, false, false, true);
                }
            }
            else
            {
                if (!IsShowCloseAllTaskChecked)
                {
                    _AllTaskList.Close();
                }
            }
        }

        /// <summary>
        /// Resets the toggle, detaches both handlers and clears the field. The null field is what
        /// lets ShowAllTaskListCommand_Execute create a fresh popup next time.
        /// </summary>
        private void _AllTaskList_Closed()
        {
            if (IsShowCloseAllTaskChecked)
            {
                IsShowCloseAllTaskChecked = false;
            }

            _AllTaskList.Closed -= _AllTaskList_Closed;
            TaskList.CollectionChanged -= TaskList_CollectionChanged;
            _AllTaskList = null;
        }

        private void TaskList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ObservableCollection<TaskItemVM> oc = sender as ObservableCollection<TaskItemVM>;
            if (oc != null)
            {
                // When the last task leaves, the handler detaches itself so it fires only once. A
                // 3-second Background timer then closes the popup, rather than closing it
                // immediately.
                if (oc.Count == 0)
                {
                    TaskList.CollectionChanged -= TaskList_CollectionChanged;
                    DispatcherTimer dt = new DispatcherTimer(DispatcherPriority.Background);
                    dt.Interval = new TimeSpan(0, 0, 3);
                    dt.Tick += dtTask_Tick;
                    dt.Start();
                }
            }
        }

        /// <summary>
        /// One-shot: stops its timer, then closes the popup if it is still open.
        /// </summary>
        void dtTask_Tick(object sender, EventArgs e)
        {
            DispatcherTimer dt = sender as DispatcherTimer;
            if (dt != null)
            {
                dt.Stop();
                dt.Tick -= dtTask_Tick;

                if (_AllTaskList != null)
                {
                    _AllTaskList.Close();
                    _AllTaskList = null;
                }
            }
        }
        #endregion

        /// <summary>
        /// PluginHost.ProgressManager must be the concrete ProgressManager here, because only that
        /// type exposes the Registered and DeRegistered events this view model subscribes to.
        /// </summary>
        public StatusBarVM(IPluginHost pluginHost)
        {
            PluginHost = pluginHost;
            ProgressManager pm = PluginHost.ProgressManager as ProgressManager;
            pm.Registered += new Action<ITaskProvider>(TaskManger_Registered);
            pm.DeRegistered += new Action<ITaskProvider>(TaskManger_DeRegistered);
        }


        #region Task
        /// <summary>
        /// A concrete TaskProvider chooses its own removal timing through IsDelayRemoved. Any other
        /// provider type is always removed after TASK_DELAYED_SHOW_LIMIT_SEC seconds.
        /// </summary>
        private void TaskManger_DeRegistered(ITaskProvider obj)
        {
            TaskProvider provider = obj as TaskProvider;

            if (provider != null)
            {
                RemoveTaskVM(provider);
            }
            else
            {
                RemoveTaskVM(obj, TASK_DELAYED_SHOW_LIMIT_SEC);
            }
        }       

        /// <summary>
        /// Message providers go through the overload that marks the item finished at once and
        /// subscribes to its updates. Every registration restarts the rotation timer if it was
        /// stopped.
        /// </summary>
        void TaskManger_Registered(ITaskProvider obj)
        {
            if (obj is MessageTaskProvider && obj != null)
            {
                AddTaskVM(obj as MessageTaskProvider);
            }
            else
            {
                AddTaskVM(obj);
            }

            StartTimer();
        }

        /// <summary>
        /// A message item is never treated as a running task. It is flagged ended, completed and
        /// not running, which hides its value and cancel button, and each later Updated from the
        /// provider brings it back to the front.
        /// </summary>
        private void AddTaskVM(MessageTaskProvider msgProvider)
        {
            TaskItemVM vm = AddTaskVM((ITaskProvider)msgProvider);
            if (vm != null)
            {
                msgProvider.Updated += new Action<ITaskProvider>(MessageTask_Updated);
                vm.IsTaskEnded = true;
                vm.IsTaskCompleted = true;
                vm.IsRunning = false;
                ShowOnTop(msgProvider);
            }
        }

        /// <summary>
        /// Returns null for a null provider so callers can skip follow-up setup. The new item is
        /// appended at the end, and only ShowOnTop moves items forward.
        /// </summary>
        private TaskItemVM AddTaskVM(ITaskProvider provider)
        {
            if (provider != null)
            {
                TaskItemVM vm = new TaskItemVM(provider);
                vm.Aborted += task_Aborted;
                vm.Completed += task_Completed;
                TaskList.Add(vm);
                return vm;
            }
            return null;
        }

        private void StartTimer()
        {
            if (!Timer.IsEnabled)
            {
                Timer.Start();
            }
        }

        /// <summary>
        /// Resetting ShowOnTopCount to 0 makes the message eligible for the front again, since
        /// rotation skips items at or above the limit.
        /// </summary>
        private void MessageTask_Updated(ITaskProvider obj)
        {
            MessageTaskProvider msgTask = obj as MessageTaskProvider;
            if (msgTask != null)
            {
                TaskItemVM vm = TaskList.FirstOrDefault((p) =>
                {
                    return p.Provider.Equals(msgTask);
                });

                if (vm != null)
                {
                    vm.ShowOnTopCount = 0;
                    ShowOnTop(vm);
                }
            }
        }

        /// <summary>
        /// Pins the progress bar at 100 for tasks that finish below it. It then detaches both item
        /// handlers and asks the manager to deregister the provider.
        /// </summary>
        private void task_Completed(TaskItemVM obj)
        {
            if (obj.TaskProgressValue < 100)
                obj.TaskProgressValue = 100;

            obj.Aborted -= task_Aborted;
            obj.Completed -= task_Completed;

            PluginHost.ProgressManager.DeRegisterTask(obj.Provider);
        }

        /// <summary>
        /// Only Aborted is detached here; the Completed handler stays until RemoveTaskFromUI. If
        /// the manager is not the concrete ProgressManager, nothing is deregistered.
        /// </summary>
        private void task_Aborted(TaskItemVM obj)
        {
            obj.Aborted -= task_Aborted;

            ProgressManager pm = PluginHost.ProgressManager as ProgressManager;
            if (pm != null)
                pm.DeRegisterTaskWithAbort(obj.Provider);
        }

        /// <summary>
        /// The item is marked not running before removal in both branches. That lets rotation move
        /// another task to the front while this one waits out its delay.
        /// </summary>
        private void RemoveTaskVM(TaskProvider provider)
        {
            RefreshTopItem(provider);

            if (provider.IsDelayRemoved)
            {
                RemoveTaskVM(provider, TASK_DELAYED_SHOW_LIMIT_SEC);
            }

            else
            {
                RemoveTaskFromUI(provider);
            }
        }

        /// <summary>
        /// Each delayed removal gets its own Background timer carrying the provider in Tag, so
        /// several removals can be pending at once. The delay is in whole seconds and is 15 in
        /// every call.
        /// </summary>
        private void RemoveTaskVM(ITaskProvider provider, int delay)
        {
            RefreshTopItem(provider);

            DispatcherTimer dt = new DispatcherTimer(DispatcherPriority.Background);
            dt.Interval = new TimeSpan(0, 0, delay);
            dt.Tick += dt_Tick;
            dt.Tag = provider;
            dt.Start();
        }

        /// <summary>
        /// Matches items by provider equality. If no item matches, nothing changes and the timer is
        /// not restarted.
        /// </summary>
        private void RefreshTopItem(ITaskProvider provider)
        {
            TaskItemVM vm = TaskList.FirstOrDefault((p) =>
            {
                return provider.Equals(p.Provider);
            });

            if (vm != null)
            {
                vm.IsRunning = false;
                StartTimer();
            }
        }

        /// <summary>
        /// Walks the list from the end and stops at the first item whose provider matches,
        /// unhooking its handlers before disposing it. A provider with no matching item leaves the
        /// list unchanged.
        /// </summary>
        private void RemoveTaskFromUI(ITaskProvider provider)
        {
            for (int i = TaskList.Count - 1; i >= 0; i--)
            {
                if (i < TaskList.Count)
                {
                    TaskItemVM item = TaskList[i];

                    if (item.Provider.Equals(provider))
                    {
                        // Removing a handler that was never added does nothing for C# events, so
                        // this line is also fine for providers that are not message providers.
                        provider.Updated -= MessageTask_Updated;
                        item.Aborted -= task_Aborted;
                        item.Completed -= task_Completed;
                        TaskList.Remove(item);
                        item.Dispose();
                        item = null;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// One-shot: stops and unhooks itself before removing the provider held in Tag, then clears
        /// Tag so the timer no longer holds the provider.
        /// </summary>
        private void dt_Tick(object sender, EventArgs e)
        {
            DispatcherTimer dt = sender as DispatcherTimer;

            if (dt != null)
            {
                dt.Stop();
                dt.Tick -= dt_Tick;

                ITaskProvider provider = dt.Tag as ITaskProvider;

                if (provider != null)
                {
                    RemoveTaskFromUI(provider);
                }
                dt.Tag = null;
            }
        }

        /// <summary>
        /// Rotation step. With one item or none there is nothing to rotate, so the timer stops
        /// until StartTimer runs again.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            DispatcherTimer dt = sender as DispatcherTimer;

            if (dt != null)
            {
                if (TaskList.Count > 1)
                {
                    TaskItemVM vFirst = TaskList.FirstOrDefault();
                    if (vFirst != null)
                    {
                        // A running task at the front keeps its place, and rotation waits until it
                        // stops running.
                        if (vFirst.IsRunning)
                        {
                            return;
                        }

                        if (!vFirst.IsRunning || vFirst.Provider is MessageTaskProvider)
                        {
                            vFirst.ShowOnTopCount++;
                        }

                        // Below the limit, the front item stays on top. At or above the limit,
                        // another item under the limit is sought, preferring items that are not
                        // message tasks.
                        if (vFirst.ShowOnTopCount < TASK_SHOW_ON_TOP_LIMIT_TICKS)
                        {
                            ShowOnTop(vFirst);
                        }
                        else
                        {
                            if (!vFirst.IsRunning)
                            {
                                TaskItemVM vm = TaskList.FirstOrDefault((p) =>
                                    {
                                        return p.ShowOnTopCount < TASK_SHOW_ON_TOP_LIMIT_TICKS && !(p.Provider is MessageTaskProvider);
                                    });

                                if (vm != null)
                                {
                                    ShowOnTop(vm);
                                }
                                else
                                {
                                    // Falls back to message items once every other item has used
                                    // up its turns. If no item is under the limit, the order stays
                                    // as it is.
                                    vm = TaskList.FirstOrDefault((p) =>
                                    {
                                        return p.ShowOnTopCount < TASK_SHOW_ON_TOP_LIMIT_TICKS;
                                    });

                                    if (vm != null)
                                    {
                                        ShowOnTop(vm);
                                    }
                                }
                            }                            
                        }
                    }
                }
                else
                {
                    dt.Stop();
                }
            }
        }
        
        /// <summary>
        /// Looks up the item for a provider; a provider with no item is ignored.
        /// </summary>
        private void ShowOnTop(ITaskProvider provider)
        {
            if (TaskList != null)
            {
                TaskItemVM vm = TaskList.FirstOrDefault((p) =>
                {
                    return p.Provider.Equals(provider);
                });

                if (vm != null)
                {
                    ShowOnTop(vm);
                }                
            }
        }

        /// <summary>
        /// Runs synchronously on the application dispatcher at Background priority, so the caller
        /// waits until the move is done.
        /// </summary>
        private void ShowOnTop(TaskItemVM vm)
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
            {
                TaskItemVM mvfirst = TaskList.FirstOrDefault();
                //현재 강조중인 Task가 없으면 - idle인 상태 일경우 
                if (mvfirst != null && mvfirst != vm && !mvfirst.IsRunning)
                {
                    // An idle front item that is being displaced gets its count set to the limit,
                    // so rotation does not pick it again.
                    mvfirst.ShowOnTopCount = TASK_SHOW_ON_TOP_LIMIT_TICKS;
                }

                try
                {
                    // If vm is no longer in the list, IndexOf returns -1 and Move throws. The
                    // catch then leaves the order unchanged.
                    int index = TaskList.IndexOf(vm);
                    if (index < TaskList.Count)
                    {
                        TaskList.Move(index, 0);
                    }                    
                }
                
                catch(Exception)
                {

                }


            }));
        }
        #endregion
    }
}
