/*
 * View model for a delete-file confirmation that has a do-not-ask-again checkbox. Its Yes and No
 * commands each receive the DeleteFileDialog view as their parameter, write the user's choice into
 * the view's DialogResult and IsDoNotAskLater, and close it. Only Yes also copies the checkbox
 * state into the user-scoped DoNotAskLater setting. Both commands are created lazily on first
 * access and then reused.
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
    public class DeleteFileDialogVM : ViewModelBase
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

        public DeleteFileDialogVM(String _message)
        {
            message = _message;
        }
        #endregion

        #region "Button Command"
        public System.Windows.Input.ICommand YesButtonCommand
        {
            get
            {
                // The command is created once; its predicate returning true keeps it always
                // executable.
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
            // A parameter that is not a DeleteFileDialog fails the cast, and the command then does
            // nothing.
            DeleteFileDialog ctrl = sender as DeleteFileDialog;
            if (ctrl != null)
            {
                ctrl.DialogResult = true;
                // The value is stored on the shared Settings.Default instance, so later reads of
                // DoNotAskLater in the same run see the new value.
                Settings.Default.DoNotAskLater = IsDoNotAskLater;
                ctrl.IsDoNotAskLater = IsDoNotAskLater;
                // Close runs after both values are set, so a Closed handler reads the final state.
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
        /// <summary>
        /// No still hands the checkbox state to the view but leaves the setting alone; e.g. ticking
        /// the box and pressing No gives DialogResult false and IsDoNotAskLater true, with
        /// Settings.Default.DoNotAskLater unchanged.
        /// </summary>
        public void NoButtonCommand_Execute(Object sender)
        {
            DeleteFileDialog ctrl = sender as DeleteFileDialog;
            if (ctrl != null)
            {
                ctrl.DialogResult = false;
                ctrl.IsDoNotAskLater = IsDoNotAskLater;
                ctrl.Close();
            }
        }

        #endregion
    }
}
