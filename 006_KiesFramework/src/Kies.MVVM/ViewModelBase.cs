/*
 * Base of every view model: property change notification for bindings, a display name, and
 * disposal that derived view models extend through Dispose(bool) or OnDispose.
 */
using System;
using System.ComponentModel;

namespace Kies.MVVM
{
    public abstract class ViewModelBase : INotifyPropertyChanged, IDisposable
    {
        private string _displayName;

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual string DisplayName
        {
            get { return _displayName; }
            set
            {
                _displayName = value;
                OnPropertyChanged("DisplayName");
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// OnDispose runs only for an explicit Dispose, never from a finalizer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                OnDispose();
            }
        }

        /// <summary>
        /// Drops the binding subscribers, so a disposed view model keeps no view alive.
        /// </summary>
        protected virtual void OnDispose()
        {
            PropertyChanged = null;
        }
    }
}
