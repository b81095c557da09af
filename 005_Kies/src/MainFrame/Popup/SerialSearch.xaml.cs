/*
 * Popup control that lists serial devices and passes each selection change to its SerialSearchVM
 * data context, together with the item type those list entries use. The popup itself only
 * implements IPopupFrame: Close and SetTitle invoke the subscribed delegates and do nothing when
 * none are attached. SerialDeviceItem raises a property change for its icon, selection and
 * connection state, so bound list rows refresh when these are set.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

using Kies.UI.Dialogs;
using Kies.MVVM;


namespace Kies.MainFrame.Popup
{
    public partial class SerialSearch : UserControl, IPopupFrame
    {
        public SerialSearch()
        {
            InitializeComponent();
        }

        #region IPopupFrame 멤버

        public event UI.Dialogs.Close Closed    // 닫기
        {
            add { _closed += value; }
            remove { _closed -= value; }
        }
        private UI.Dialogs.Close _closed;
        public void Close()
        {
            // Closing here only raises Closed, and any exception from a handler propagates to the
            // caller.
            if (_closed != null)
                _closed();
        }

        public bool DialogResult                // DialogResult 처럼 Popup을 닫았을때 실행결과
        {
            get;
            set;
        }
        public event UI.Dialogs.SetTitle TitleChange    // 타이틀 변경
        {
            add { _titleChange += value; }
            remove { _titleChange -= value; }
        }
        private UI.Dialogs.SetTitle _titleChange;
        public void SetTitle(string title)
        {
            if (_titleChange != null)
                _titleChange(title);
        }
        #endregion

        /// <summary>
        /// Hands the newly selected device (or null) to the view model, which decides whether it
        /// can be connected.
        /// </summary>
        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SerialSearchVM vm = this.DataContext as SerialSearchVM;
            // If the data context is not a SerialSearchVM, the selection change is ignored.
            if (vm != null)
            {
                vm.ListBox_SelectionChanged(lsv_One.SelectedItem);
            }
        }
    }
    public class SerialDeviceItem : ViewModelBase
    {
        private bool _isSelected;
        private DeviceSearchLib.SEARCHEDCONNECTIONSTATE _connectState;
        private BitmapImage _iCon;

        /// <summary>
        /// HWID raises no change notification, so bindings see only the value present when they
        /// first read it.
        /// </summary>
        private string _HWID = string.Empty;
        public string HWID
        {
            get { return _HWID; }
            set { _HWID = value; }
        }

        public BitmapImage ICon
        {
            get { return this._iCon; }
            set 
            {
                this._iCon = value;
                OnPropertyChanged("ICon");
            }
        }

        public bool IsSelected
        {
            get { return this._isSelected; }
            set
            {
                // The notification is raised on every set, even when the value is unchanged.
                this._isSelected = value;
                this.OnPropertyChanged("IsSelected");
            }
        }

        public DeviceSearchLib.SEARCHEDCONNECTIONSTATE ConnectState
        {
            get { return this._connectState; }
            set
            {
                this._connectState = value;
                this.OnPropertyChanged("ConnectState");
            }
        }
    }
}
