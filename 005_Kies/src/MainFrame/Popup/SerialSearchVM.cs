/*
 * View model for a popup that lists devices and lets the user pick one to connect. The view binds
 * to its commands and properties. The Find command hides its button and raises OnFindDevice.
 * Search results arrive through OnSerialSearch_Event and are appended to SearchListItems. The view
 * reports the selection through ListBox_SelectionChanged, which decides EnableConnectButton, and
 * the Connect command raises OnConnectDevice with the chosen item's HWID. Both outgoing events are
 * posted on the application dispatcher rather than raised inline.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

using Kies.MVVM;
using Kies.Interface.Device;

namespace Kies.MainFrame.Popup
{
	class SerialSearchVM : ViewModelBase
    {
        /// <summary>
        /// Backing delegate for OnFindDevice; the explicit add/remove accessors let the command
        /// handlers invoke this field directly.
        /// </summary>
        private System.EventHandler OnFindDeviceHandler;
        public event System.EventHandler OnFindDevice
        {
            add { OnFindDeviceHandler += value; }
            remove { OnFindDeviceHandler -= value; }
        }

        /// <summary>
        /// Backing delegate for OnConnectDevice, raised with the selected item's HWID.
        /// </summary>
        private System.EventHandler<SerialSearchEventArgs> OnConnectDeviceHandler;
        public event System.EventHandler<SerialSearchEventArgs> OnConnectDevice
        {
            add { OnConnectDeviceHandler += value; }
            remove { OnConnectDeviceHandler -= value; }
        }

        /// <summary>
        /// Created on the first read of SearchListItems and null until then.
        /// </summary>
        private ObservableCollection<SerialDeviceItem> _deviceItems = null;
		
        private bool _enableConnectButton = false;

        /// <summary>
        /// Starts visible; FindButtonClickCommandExecute collapses it, and no method in this class
        /// makes it visible again.
        /// </summary>
        private Visibility _findBtnVisibilty = Visibility.Visible;
        public Visibility FindBtnVisibility
        {
            get
            {
                return _findBtnVisibilty;
            }
            set
            {
                _findBtnVisibilty = value;
                OnPropertyChanged("FindBtnVisibility");
            }
        }
		
        /// <summary>
        /// IDLE until Find is pressed, SEARCHING until the search reports its end, then IDLE again;
        /// CONNECTING once Connect is pressed for a device.
        /// </summary>
        private SearchState _searchState = SearchState.IDLE;
        public SearchState SearchState
        {
            get
            {
                return _searchState;
            }
            set
            {
                _searchState = value;
                OnPropertyChanged("SearchState");
            }
        }

        /// <summary>
        /// Bound to the Connect button's enabled state; only ListBox_SelectionChanged sets it, and
        /// only to true when an item in MTP state is selected.
        /// </summary>
        public bool EnableConnectButton
        {
            get
            {
                return _enableConnectButton;
            }
            set
            {
                _enableConnectButton = value;
                OnPropertyChanged("EnableConnectButton");
            }
        }

        /// <summary>
        /// Created lazily once and reused; it can always execute, and its handler does nothing.
        /// </summary>
        private RelayCommand _LoadedCommand;
        public ICommand LoadedCommand
        {
            get
            {
                if (_LoadedCommand == null)
                {
                    _LoadedCommand =
                        new RelayCommand(
                            param => this.Loaded_CommandExecute(param),
                            canexecute => { return true; });
                }
                return _LoadedCommand;
            }
        }
		
		private void Loaded_CommandExecute(object sender)
		{
		}

        /// <summary>
        /// Picks the phone image for a connection state: the download state gets phone_01, every
        /// other state gets phone_02. Any exception while building the image is caught, and the
        /// method returns null.
        /// </summary>
        private System.Windows.Media.Imaging.BitmapImage GetDeviceIcon(DeviceSearchLib.SEARCHEDCONNECTIONSTATE con_state)
        {
            BitmapImage deviceicon = null;
            try
            {
                if (con_state == DeviceSearchLib.SEARCHEDCONNECTIONSTATE.SEARCHED_CONNECTION_STATE_DOWNLOAD)
                {
                    deviceicon = new BitmapImage(new Uri("pack://application:,,,/Kies.Theme;Component/Images/Device/phone_01.png", UriKind.Absolute));
                }
                else
                {
                    deviceicon = new BitmapImage(new Uri("pack://application:,,,/Kies.Theme;Component/Images/Device/phone_02.png", UriKind.Absolute)); ;
                }
            }
            catch(Exception e)
            {
                e.ToString();
            }
            return deviceicon;
        }

        /// <summary>
        /// Creates the collection on first access so that bindings and OnSerialSearch_Event share
        /// the same instance.
        /// </summary>
        public ObservableCollection<SerialDeviceItem> SearchListItems
        {
            get
            {
                if (_deviceItems == null)
                {
                    _deviceItems = new ObservableCollection<SerialDeviceItem>();
                }
                return _deviceItems;
            }
        }

        private RelayCommand _cancel_Command;
        public ICommand Cancel_Command
        {
            get
            {
                if (_cancel_Command == null)
                {
                    _cancel_Command =
                        new RelayCommand(
                            param => this.Cancel_Command_Execute(param),
                            canexecute => { return true; });
                }
                return _cancel_Command;
            }
        }

        /// <summary>
        /// The command parameter is expected to be the SerialSearch window itself; any other value,
        /// including null, is ignored and nothing closes.
        /// </summary>
        private void Cancel_Command_Execute(object sender)
        {
            SerialSearch serialsearch = sender as SerialSearch;
            if (serialsearch != null)
            {
                serialsearch.Close();
            }
        }

        private RelayCommand _findButtonClickCommand;
        public ICommand FindButtonClickCommand
        {
            get
            {
                if (_findButtonClickCommand == null)
                {
                    _findButtonClickCommand =
                        new RelayCommand(
                            param => this.FindButtonClickCommandExecute(param),
                            canexecute => { return true; });
                }
                return _findButtonClickCommand;
            }
        }


        /// <summary>
        /// Collapses the Find button first, then posts the event at ContextIdle priority, which
        /// runs after pending layout and render work, so the button disappears before the search
        /// handler starts.
        /// </summary>
        private void FindButtonClickCommandExecute(object sender)
        {
            FindBtnVisibility = Visibility.Collapsed;
            SearchState = SearchState.SEARCHING;
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
            {
                OnFindDeviceHandler(this, null);
            }));
        }

        private RelayCommand _connectButtonClickCommand;
        public ICommand ConnectButtonClickCommand
        {
            get
            {
                if (_connectButtonClickCommand == null)
                {
                    _connectButtonClickCommand =
                        new RelayCommand(
                            param => this.ConnectButtonClickCommandExecute(param),
                            canexecute => { return true; });
                }
                return _connectButtonClickCommand;
            }
        }


        /// <summary>
        /// Only items with a non-empty HWID raise the event; the args carry that HWID and an empty
        /// state string and are posted at ContextIdle, like the find event.
        /// </summary>
        private void ConnectButtonClickCommandExecute(object sender)
        {            
            SerialDeviceItem item = sender as SerialDeviceItem;
            if (item != null && !String.IsNullOrEmpty(item.HWID))
            {
                SerialSearchEventArgs args = new SerialSearchEventArgs(item.HWID,String.Empty);
                SearchState = SearchState.CONNECTING;
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
                {
                    OnConnectDeviceHandler(this, args);
                }));
            }
        }

        /// <summary>
        /// The parameter is the newly selected item or null. Every item is deselected first so at
        /// most one stays marked. The connect button is then enabled only if the selected item's
        /// ConnectState is MTP, and disabled for any other state or when nothing is selected.
        /// </summary>
        public void ListBox_SelectionChanged(object sender)
        {
            SerialDeviceItem item = sender as SerialDeviceItem;
            foreach (SerialDeviceItem deviceitem in _deviceItems)
            {
                deviceitem.IsSelected = false;
            }
            if (item != null)
            {
                item.IsSelected = true;
                if (item.ConnectState == DeviceSearchLib.SEARCHEDCONNECTIONSTATE.SEARCHED_CONNECTION_STATE_MTP)
                {
                    EnableConnectButton = true;
                }
                else
                {
                    EnableConnectButton = false;
                }
            }
            else
            {
                EnableConnectButton = false;
            }
        }

        /// <summary>
        /// Only events whose state is exactly "ITEM" add a row. The hwid field packs a display name
        /// and a hardware ID separated by a pipe: "Phone A|ABC123" gives DisplayName "Phone A" and
        /// HWID "ABC123", and anything after a second pipe is dropped. Duplicates are not checked,
        /// so a device reported twice is listed twice.
        /// </summary>
        public void OnSerialSearch_Event(object sender, SerialSearchEventArgs args)
        {            
            if (args.state != null && args.state == "ITEM")
            {
                String[] device_info = args.hwid.Split('|');
                SerialDeviceItem deviceitem = new SerialDeviceItem();
                deviceitem.DisplayName = device_info[0];
                deviceitem.HWID = device_info[1];
                this.SearchListItems.Add(deviceitem);
            }
        }
    }
}
