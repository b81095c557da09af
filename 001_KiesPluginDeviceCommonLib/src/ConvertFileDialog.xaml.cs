/*
 * Shows a popup asking whether to convert a file, and pairs it with a view model whose Yes and No
 * commands decide the answer. Each command receives the popup control itself as its parameter. It
 * stores a bool on the control's DialogResult and then calls Close, which raises Closed for
 * whatever host subscribed. Keyboard focus moves to the Yes button once the control has loaded.
 * The view model also picks the Yes button label: when its constructor gets the add-after-convert
 * flag, it swaps the default label resource for a second one.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Kies.MVVM;
using Kies.UI.Dialogs;
using System.Windows.Automation;
using Kies.Locale.Resources;

namespace Kies.Plugin.DeviceCommonLib
{
    public partial class ConvertFileDialog : UserControl, IPopupFrame
    {
        /// <summary>
        /// Stays false unless the Yes command sets it true, so a popup closed by any other route
        /// reports false.
        /// </summary>
        private bool _DialogResult = false;

        public ConvertFileDialog()
        {
            InitializeComponent();
            // Focus is set on Loaded rather than in the constructor because a WPF element cannot
            // take keyboard focus before it is in the visual tree.
            this.Loaded += new RoutedEventHandler(ConvertFileDialog_Loaded);
        }

        private void ConvertFileDialog_Loaded(object sender, RoutedEventArgs e)
        {
            ui_buttonYes.Focus();
        }

        public event Close Closed;
        public void Close()
        {
            // Closing depends entirely on a subscriber; with no Closed handler attached this call
            // does nothing.
            if (null != Closed)
                Closed();
        }

        public bool DialogResult
        {
            get 
            { 
                return _DialogResult; 
            }
            set 
            { 
                _DialogResult = value; 
            }
        }		

        public event SetTitle TitleChange;
        public void SetTitle(string title)
        {
            if (null != TitleChange)
                TitleChange(title);
        }
    }

    public class ConvertFileDialogVM : ViewModelBase
    {
        private Visibility checkVisibility = Visibility.Hidden;
        public Visibility CheckVisibility
        {
            get
            {
                return checkVisibility;
            }
            set
            {
                checkVisibility = value;
            }
        }

        private MessageBoxResult dialogResult = MessageBoxResult.None;
        public MessageBoxResult DialogResult
        {
            get
            {
                return dialogResult;
            }
            set
            {
                dialogResult = value;
            }
        }

        private string message;
        public string Message
        {
            get
            {
                return message;
            }
        }

        private string checkContent = Res.MNU_CheckboxText;
        public string CheckContent
        {
            get
            {
                return checkContent;
            }
        }

        private Boolean _isAddAfterConvert = false;
        public bool IsAddAfterConvert
        {
            get { return _isAddAfterConvert; }
            set { _isAddAfterConvert = value; }
        }

        private string _YesButtonContent = Res.MSG_Ebook_ConvertDevicePopu;
        public string YesButtonContent
        {
            get { return _YesButtonContent; }
            set
            {
                if (_YesButtonContent != value)
                {
                    _YesButtonContent = value;
                    OnPropertyChanged("YesButtonContent");
                }
            }
        }
        /// <summary>
        /// Passes false for the flag, so the Yes button keeps its default label resource.
        /// </summary>
        public ConvertFileDialogVM(string _message) : this(_message, false) { }
        public ConvertFileDialogVM(string _message, Boolean _isAddAfterConvert)
        {
            message = _message;
            this.IsAddAfterConvert = _isAddAfterConvert;
            // The label goes through the property setter, which raises a change notification only
            // when the new resource differs from the current one.
            if (this.IsAddAfterConvert)
            {
                this.YesButtonContent = Res.MSG_Ebook_ConvertPCPopupButton;
            }
        }

        private RelayCommand _YesButtonCommand = null;
        public System.Windows.Input.ICommand YesButtonCommand
        {
            get
            {
                if (_YesButtonCommand == null)
                {
                    // Built once on first read and then reused; the can-execute delegate always
                    // returns true, so the command never disables the button.
                    _YesButtonCommand = new RelayCommand(new Action<object>(YesButtonCommand_Execute), (canexecute) => true);
                }
                return _YesButtonCommand;
            }
        }
        public void YesButtonCommand_Execute(object sender)
        {
            // The command parameter must be the dialog control itself; any other parameter,
            // including null, makes the command do nothing.
            ConvertFileDialog convertFileDialog = sender as ConvertFileDialog;
            if (convertFileDialog != null)
            {
                convertFileDialog.DialogResult = true;
                convertFileDialog.Close();
            }
        }

        private RelayCommand _NoButtonCommand = null;
        public System.Windows.Input.ICommand NoButtonCommand
        {
            get
            {
                if (_NoButtonCommand == null)
                {
                    _NoButtonCommand = new RelayCommand(new Action<object>(NoButtonCommand_Execute), (canexecute) => true);
                }
                return _NoButtonCommand;
            }
        }
        public void NoButtonCommand_Execute(object sender)
        {
            ConvertFileDialog convertFileDialog = sender as ConvertFileDialog;
            if (convertFileDialog != null)
            {
                // Reports false and closes, the same result the control would give if Yes were
                // never pressed.
                convertFileDialog.DialogResult = false;
                convertFileDialog.Close();
            }
        }
    }
}
