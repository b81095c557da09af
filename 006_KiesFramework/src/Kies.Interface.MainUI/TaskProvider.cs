/*
 * A background task that a plugin reports to the status bar. Each change of its title, range or
 * display raises Updated; Complete and Abort end it. A completed task stays on the status bar for
 * a while before it is removed (IsDelayRemoved), an aborted one is removed at once.
 */
using System;

namespace Kies.Interface.MainUI
{
    public class TaskProvider : ITaskProvider
    {
        #region Variables & Properties
        private string _title;
        private int _min;
        private int _max = 100;
        private int _current;
        private bool _isShowValue = true;
        private bool _isShowAbortButton = true;
        private string _unitFormat = "%";

        public event Action<ITaskProvider> Updated;
        public event Action<ITaskProvider> Completed;
        public event Action<ITaskProvider> Aborted;

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                OnUpdated();
            }
        }

        public int Min
        {
            get { return _min; }
            set
            {
                _min = value;
                OnUpdated();
            }
        }

        public int Max
        {
            get { return _max; }
            set
            {
                _max = value;
                OnUpdated();
            }
        }

        public int Current
        {
            get { return _current; }
            set
            {
                _current = value;
                OnUpdated();
            }
        }

        /// <summary>
        /// Without a range to fill, the progress cannot be measured.
        /// </summary>
        public bool IsIndeterminate
        {
            get { return _max <= _min; }
        }

        public bool IsShowValue
        {
            get { return _isShowValue; }
            set
            {
                _isShowValue = value;
                OnUpdated();
            }
        }

        public bool IsShowAbortButton
        {
            get { return _isShowAbortButton; }
            set
            {
                _isShowAbortButton = value;
                OnUpdated();
            }
        }

        public string UnitFormat
        {
            get { return _unitFormat; }
            set
            {
                _unitFormat = value;
                OnUpdated();
            }
        }

        /// <summary>
        /// True once the task has completed, so the status bar shows the finished task for a while.
        /// </summary>
        public bool IsDelayRemoved { get; private set; }
        #endregion

        #region Methods
        public void Complete()
        {
            IsDelayRemoved = true;

            Action<ITaskProvider> handler = Completed;
            if (handler != null)
            {
                handler(this);
            }
        }

        public void Abort()
        {
            IsDelayRemoved = false;

            Action<ITaskProvider> handler = Aborted;
            if (handler != null)
            {
                handler(this);
            }
        }

        private void OnUpdated()
        {
            Action<ITaskProvider> handler = Updated;
            if (handler != null)
            {
                handler(this);
            }
        }
        #endregion
    }
}
