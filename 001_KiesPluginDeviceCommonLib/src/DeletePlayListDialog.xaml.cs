/*
 * Pairs a delete-playlist confirmation popup with its view model. The DeletePlayListDialog view
 * focuses its Yes button once loaded, reports to its host through the Closed and TitleChange
 * events, and carries the outcome in DialogResult and IsDoNotAskLater. DeletePlayListDialogVM
 * provides the message, the checkbox text, and Yes and No commands. Each command takes the view as
 * its parameter, sets the view's result and closes it. Yes also stores the checkbox state in the
 * DoNotAskLaterPlayList user setting and saves it, so the choice outlasts the current run.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Kies.UI.Dialogs;
using Kies.Plugin.DeviceCommonLib.Properties;
using Kies.Locale.Resources;
using Kies.MVVM;

namespace Kies.Plugin.DeviceCommonLib
{
    /// <summary>
    /// Interaction logic for DeletePlayListDialog.xaml
    /// </summary>
    public partial class DeletePlayListDialog : System.Windows.Controls.UserControl, IPopupFrame
    {
        public DeletePlayListDialog()
        {
            InitializeComponent();
            // Focus waits for Loaded, because the button cannot take keyboard focus before the
            // control is in a loaded visual tree.
            Loaded += new RoutedEventHandler(DeletePlayListDialog_Loaded);
        }

        void DeletePlayListDialog_Loaded(object sender, RoutedEventArgs e)
        {
            ui_buttonYes.Focus();
        }

        public event Close Closed;

        public void Close()
        {
            // If no host has subscribed, Closed is null and Close has no effect.
            if (Closed != null)
            {
                Closed();
            }
        }

        public bool DialogResult
        {
            get;
            set;
        }

        public bool IsDoNotAskLater { get; set; }
        public event SetTitle TitleChange;

        /// <summary>
        /// This lets content change the popup caption; like Close, it does nothing until the host
        /// subscribes to TitleChange.
        /// </summary>
        public void SetTitle(string title)
        {
            if (TitleChange != null)
            {
                TitleChange(title);
            }
        }
    }

    public class DeletePlayListDialogVM : ViewModelBase
    {
        #region Declaration
        private string message;
        #endregion

        #region Buttons
        private RelayCommand _YesButtonCommand; 
        private RelayCommand _NoButtonCommand;
        #endregion

        #region Accessor
        private bool isDoNotAskLater;
        private string checkContent = Res.MNU_CheckboxText;
        private Visibility checkVisibility;
        private MessageBoxResult dialogResult;
        #endregion

        #region Property
        public bool IsDoNotAskLater { get => isDoNotAskLater; set => isDoNotAskLater = value; }
        public Visibility CheckVisibility { get => checkVisibility; set => checkVisibility = value; }
        public MessageBoxResult DialogResult { get => dialogResult; set => dialogResult = value; }
        #endregion

        #region Property [Text,Image, Common]
        #region Text
        public string Message
        {
            get
            {
                return message;
            }
        }
        public string CheckContent
        {
            get
            {
                return checkContent;
            }
        }

        #endregion
        #endregion

        #region Constructor

        /// <summary>
        /// Only the message is taken; CheckVisibility keeps its default, Visibility.Visible (enum
        /// value 0), so the checkbox shows.
        /// </summary>
        public DeletePlayListDialogVM(String _message)
        {
            message = _message;
        }
        #endregion

        #region "Button Command"
        public System.Windows.Input.ICommand YesButtonCommand
        {
            get
            {
                if (_YesButtonCommand == null)
                    _YesButtonCommand = new RelayCommand(
                       param => this.YesButtonCommand_Execute(param),
                       param => true
                       );
                return _YesButtonCommand;
            }
        }
        public void YesButtonCommand_Execute(Object sender)
        {
            // Any parameter other than the dialog view fails the cast, and the command does
            // nothing.
            DeletePlayListDialog ctrl = sender as DeletePlayListDialog;
            if (ctrl != null)
            {
                ctrl.DialogResult = true;
                Settings.Default.DoNotAskLaterPlayList = IsDoNotAskLater;
                // Save runs right after the assignment, so the user-scoped value is written to the
                // user's settings store and not just held in memory.
                Settings.Default.Save();
                ctrl.IsDoNotAskLater = IsDoNotAskLater;
                // The view is closed only after its result fields are set, so the host reads final
                // values.
                ctrl.Close();
            }
        }

        public System.Windows.Input.ICommand NoButtonCommand
        {

            get
            {
                if (_NoButtonCommand == null)
                    _NoButtonCommand = new RelayCommand(
                       param => this.NoButtonCommand_Execute(param),
                       param => true
                       );
                return _NoButtonCommand;
            }
        }
        public void NoButtonCommand_Execute(Object sender)
        {
            DeletePlayListDialog ctrl = sender as DeletePlayListDialog;
            if (ctrl != null)
            {
                ctrl.DialogResult = false;
                // The checkbox state goes back to the view even on No, but the saved playlist
                // setting is not touched.
                ctrl.IsDoNotAskLater = IsDoNotAskLater;
                ctrl.Close();
            }
        }

        #endregion
    }
}
