/*
 * Wraps one task provider for display. It copies the provider's title, range, progress and display
 * options when the item is built, and again on each Updated event until the task has ended. The
 * provider's Completed and Aborted events become this item's own Completed and Aborted events,
 * which the status bar uses to deregister the task. IsRunning and ShowOnTopCount hold state for
 * the status bar's front-item rotation rather than for binding. Dispose detaches all three
 * provider handlers and drops the provider.
 */
using System;
using System.Windows.Input;
using Kies.Interface.MainUI;
using Kies.MVVM;

namespace Kies.MainFrame
{
    public class TaskItemVM : ViewModelBase
    {
        #region Consts & Properties

        private bool _IsShowCancelButton = true;
        public bool IsShowCancelButton
        {
            get
            {
                return _IsShowCancelButton;
            }
            set
            {
                if (_IsShowCancelButton != value)
                {
                    _IsShowCancelButton = value;
                    OnPropertyChanged(Util.TypeHelper.GetPropertyName(() => IsShowCancelButton));
                }
            }
        }
        
        /// <summary>
        /// Set to true in the constructor. The status bar clears it when the task ends or is
        /// deregistered, and a running item at the front is never rotated away.
        /// </summary>
        internal bool IsRunning
        {
            get;
            set;
        }

        /// <summary>
        /// Counts the rotation ticks this item has spent at the front. It is compared with the
        /// status bar's limit and reset to 0 when a message provider updates.
        /// </summary>
        internal int ShowOnTopCount
        {
            get;
            set;
        }

        ITaskProvider _provider;
        public ITaskProvider Provider
        {
            get 
            {
                return _provider;
            }
            private set
            {
                _provider = value;
            }
        }


        private string _TaskStatus = "";
        public string TaskStatus
        {
            get { return _TaskStatus; }
            set
            {
                if (_TaskStatus != value)
                {
                    _TaskStatus = value;
                    OnPropertyChanged(Util.TypeHelper.GetPropertyName(() => TaskStatus));
                }
            }
        }

        private double _TaskProgressValue = 0F;
        public double TaskProgressValue
        {
            get { return _TaskProgressValue; }
            set
            {
                if (_TaskProgressValue != value)
                {
                    _TaskProgressValue = value;
                    OnPropertyChanged(Util.TypeHelper.GetPropertyName(() => TaskProgressValue));
                }
            }
        }

        private double _MinPosition = 0F;
        public double MinPosition
        {
            get { return _MinPosition; }
            set
            {
                if (_MinPosition != value)
                {
                    _MinPosition = value;
                    OnPropertyChanged(Util.TypeHelper.GetPropertyName(() => MinPosition));
                }
            }
        }

        private double _MaxPosition = 100F;

        public double MaxPosition
        {
            get { return _MaxPosition; }
            set
            {
                if (_MaxPosition != value)
                {
                    _MaxPosition = value;
                    OnPropertyChanged(Util.TypeHelper.GetPropertyName(() => MaxPosition));
                }
            }
        }

        private bool _IsTaskEnded;

        public bool IsTaskEnded
        {
            get { return _IsTaskEnded; }
            set
            {
                if (_IsTaskEnded != value)
                {
                    _IsTaskEnded = value;
                    OnPropertyChanged(Util.TypeHelper.GetPropertyName(() => IsTaskEnded));
                    // Ending a task hides the value, its unit and the cancel button in one step;
                    // setting it back to false shows all three again.
                    IsShowValueUnit = IsShowValue = IsShowCancelButton = !value;
                }
            }
        }
        
        private bool _IsIndeterminate;

        public bool IsIndeterminate
        {
            get { return _IsIndeterminate; }
            set
            {
                if (_IsIndeterminate != value)
                {
                    _IsIndeterminate = value;
                    OnPropertyChanged(Util.TypeHelper.GetPropertyName(() => IsIndeterminate));
                    // Indeterminate progress hides the number and unit. Because this setter
                    // overwrites IsShowValue, order matters: the constructor applies
                    // provider.IsShowValue first, so with IsShowValue true and IsIndeterminate
                    // true the value ends up hidden.
                    IsShowValue = IsShowValueUnit = !value;
                }
            }
        }

        private string _ValueUnit = "%";

        public string ValueUnit
        {
            get { return _ValueUnit; }
            set
            {
                if (_ValueUnit != value)
                {
                    _ValueUnit = value;
                    OnPropertyChanged(Util.TypeHelper.GetPropertyName(() => ValueUnit));
                }
            }
        }

        private bool _IsShowValue = true;

        public bool IsShowValue
        {
            get { return _IsShowValue; }
            set
            {
                if (_IsShowValue != value)
                {
                    _IsShowValue = value;
                    OnPropertyChanged(Util.TypeHelper.GetPropertyName(() => IsShowValue));
                }
            }
        }

        private bool _IsShowValueUnit = true;

        public bool IsShowValueUnit
        {
            get { return _IsShowValueUnit; }
            set
            {
                if (_IsShowValueUnit != value)
                {
                    _IsShowValueUnit = value;
                    OnPropertyChanged(Util.TypeHelper.GetPropertyName(() => IsShowValueUnit));
                }
            }
        }

        private bool _IsTaskCompleted;

        public bool IsTaskCompleted
        {
            get { return _IsTaskCompleted; }
            set
            {
                // Once IsTaskCanceled is true, writes are ignored, and the item keeps its
                // cancelled look even if completion arrives later.
                if (_IsTaskCompleted != value && !_IsTaskCanceled)
                {
                    _IsTaskCompleted = value;
                    OnPropertyChanged(Util.TypeHelper.GetPropertyName(() => IsTaskCompleted));
                }
            }
        }

        private bool _IsTaskCanceled;

        public bool IsTaskCanceled
        {
            get { return _IsTaskCanceled; }
            set
            {
                if (_IsTaskCanceled != value)
                {
                    _IsTaskCanceled = value;
                    OnPropertyChanged(Util.TypeHelper.GetPropertyName(() => IsTaskCanceled));
                }
            }
        }

        private RelayCommand _TaskCancelCommand = null;
        public ICommand TaskCancelCommand
        {
            get
            {
                if (_TaskCancelCommand == null)
                    _TaskCancelCommand = new RelayCommand((execute) =>
                    {
                        TaskCancelCommand_Execute();

                    }, (canexecute) =>
                    {
                        return true;
                    });

                return _TaskCancelCommand;
            }
        }
        /// <summary>
        /// Only asks the provider to abort. The item's own state changes through Provider_Aborted,
        /// if the provider raises Aborted.
        /// </summary>
        public void TaskCancelCommand_Execute()
        {
            Provider.Abort();
        }
        #endregion

        #region Events, Handlers
        public event Action<TaskItemVM> Aborted;
        public event Action<TaskItemVM> Completed;

        /// <summary>
        /// Does nothing unless something listens to Aborted and Provider is still set. It unhooks
        /// itself, shows the provider's final title, marks the item ended and then cancelled, and
        /// finally raises Aborted.
        /// </summary>
        private void Provider_Aborted(ITaskProvider obj)
        {
            if (Aborted != null && Provider != null)
            {
                Provider.Aborted -= Provider_Aborted;
                TaskStatus = obj.Title;

                IsTaskEnded = true;
                IsTaskCanceled = true;
                                                
                Aborted(this);
            }
        }

        /// <summary>
        /// Handled only when a Completed listener exists; otherwise the handler stays attached and
        /// nothing changes. IsTaskCompleted is set after IsTaskEnded and is ignored if the task was
        /// already cancelled.
        /// </summary>
        private void Provider_Completed(ITaskProvider obj)
        {
            if (Completed != null)
            {
                Provider.Completed -= Provider_Completed;
                TaskStatus = obj.Title;                
                IsTaskEnded = true;
                IsTaskCompleted = true;

                Completed(this);
            }
        }

        /// <summary>
        /// Message providers get their title refreshed even after the item has ended, which is how
        /// their text changes after registration marks them ended. Other providers stop updating
        /// once ended.
        /// </summary>
        private void Provider_Updated(ITaskProvider obj)
        {
            if(obj is Common.MainUI.MessageTaskProvider)
            {
                TaskStatus = obj.Title;
            }
            if (!IsTaskEnded)
            {
                TaskProgressValue = obj.Current;
                TaskStatus = obj.Title;
                MinPosition = obj.Min;
                MaxPosition = obj.Max;                                
                IsShowCancelButton = obj.IsShowAbortButton;
                IsShowValue = obj.IsShowValue;
                IsIndeterminate = obj.IsIndeterminate;
                ValueUnit = obj.UnitFormat;
            }
        }

        /// <summary>
        /// Detaches all three provider handlers so the provider's events no longer reach this item,
        /// then clears Provider. Provider is null afterwards, so the item must not be used again.
        /// </summary>
        protected override void OnDispose()
        {
 	        base.OnDispose();
            Provider.Updated -= Provider_Updated;
            Provider.Completed -= Provider_Completed;
            Provider.Aborted -= Provider_Aborted;
            Provider = null;
        }
        #endregion

        /// <summary>
        /// The provider must be non-null. Handlers are attached before the initial values are
        /// copied, and IsRunning starts true so the new item can stay at the front until it ends.
        /// </summary>
        public TaskItemVM(ITaskProvider provider)
        {
            Provider = provider;

            Provider.Updated += Provider_Updated;
            Provider.Completed += Provider_Completed;
            Provider.Aborted += Provider_Aborted;

            MinPosition = provider.Min;
            MaxPosition = provider.Max;
            TaskProgressValue = provider.Current;
            TaskStatus = provider.Title;
            IsShowCancelButton = provider.IsShowAbortButton;
            IsShowValue = provider.IsShowValue;
            IsIndeterminate = provider.IsIndeterminate;
            ValueUnit = provider.UnitFormat;
            IsRunning = true;
        }
    }
}
