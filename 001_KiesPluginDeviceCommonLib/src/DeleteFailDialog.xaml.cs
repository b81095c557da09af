/*
 * Shows a popup that reports a failed delete, and pairs it with a view model whose single Confirm
 * command hands the user's choice back to the control. The view model holds the message, a
 * checkbox caption and a do-not-ask-later flag. When Confirm runs with the control as its
 * parameter, it sets the control's DialogResult to true, copies the flag onto the control and
 * calls Close. Close raises Closed for the host. Callers read both values from the control once
 * Closed fires. Focus moves to the OK button after loading.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Kies.UI.Dialogs;
using Kies.MVVM;
using System.Windows.Automation;
using Kies.Locale.Resources;

namespace Kies.Plugin.DeviceCommonLib
{
    /// <summary>
    /// DeleteFailDialog.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class DeleteFailDialog : UserControl, IPopupFrame
    {
        private bool _DialogResult = false;
        /// <summary>
        /// Starts false; only the Confirm command copies the view model's checkbox state into it.
        /// </summary>
        private bool _IsDoNotAskLater = false;

        public DeleteFailDialog()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(DeleteFailDialog_Loaded);
        }

        private void DeleteFailDialog_Loaded(object sender, RoutedEventArgs e)
        {
            ui_buttonOK.Focus();
        }

        public event Close Closed;
        /// <summary>
        /// Does nothing when no Closed handler is attached.
        /// </summary>
        public void Close()
        {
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

        public bool IsDoNotAskLater
        {
            get
            {
                return _IsDoNotAskLater;
            }
            set
            {
                _IsDoNotAskLater = value;
            }
        }

        public event SetTitle TitleChange;
        public void SetTitle(string title)
        {
            if (null != TitleChange)
                TitleChange(title);
        }
    }

    public class DeleteFailDialogVM : ViewModelBase
    {
        /// <summary>
        /// Holds the checkbox state; it reaches the control only when Confirm runs.
        /// </summary>
        private bool isDoNotAskLater = false;
        public bool IsDoNotAskLater
        {
            get
            {
                return isDoNotAskLater;
            }
            set
            {
                isDoNotAskLater = value;
            }
        }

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

        /// <summary>
        /// The message is fixed here, because Message has no setter.
        /// </summary>
        public DeleteFailDialogVM(string _message)
        {
            message = _message;
        }

        private RelayCommand _ConfirmButtonCommand = null;
        public System.Windows.Input.ICommand ConfirmButtonCommand
        {
            get
            {
                if (_ConfirmButtonCommand == null)
                {
                    _ConfirmButtonCommand = new RelayCommand(new Action<object>(ConfirmButtonCommand_Execute), (canexecute) => true);
                }
                return _ConfirmButtonCommand;
            }
        }
        public void ConfirmButtonCommand_Execute(object sender)
        {
            // Any parameter that is not a DeleteFailDialog makes the command a no-op and leaves
            // the control's values untouched.
            DeleteFailDialog deleteFailDialog = sender as DeleteFailDialog;
            if (deleteFailDialog != null)
            {
                deleteFailDialog.DialogResult = true;
                // Copied before Close so that a Closed handler can already read the user's choice.
                deleteFailDialog.IsDoNotAskLater = IsDoNotAskLater;
                deleteFailDialog.Close();
            }
        }
    }
}
