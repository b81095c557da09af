/*
 * Shows a confirmation popup about DRM files and records the user's answer. The DRMFileDialog view
 * is a popup frame. It focuses its Yes button once loaded, raises Closed and TitleChange to its
 * host, and keeps the outcome in DialogResult and IsDoNotAskLater. DRMFileDialogVM supplies the
 * message and checkbox text, and it hides the checkbox when built with IsAllDRM true. It exposes
 * one Yes command that takes the view itself as its parameter. That command sets the view's
 * result, copies the checkbox state while the checkbox is shown, and then closes the view.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Kies.UI.Dialogs;
using Kies.Plugin.DeviceCommonLib.Properties;
using Kies.Locale.Resources;
using Kies.MVVM;
using Kies.Interface.Framework;


namespace Kies.Plugin.DeviceCommonLib
{
    #region View
    public partial class DRMFileDialog : System.Windows.Controls.UserControl, IPopupFrame
    {

        public DRMFileDialog()
        {
            InitializeComponent();
            // Focus is given on Loaded rather than in the constructor, because a WPF element can
            // only take focus once it is part of a loaded visual tree.
            Loaded += new RoutedEventHandler(DRMFileDialog_Loaded);
        }

        void DRMFileDialog_Loaded(object sender, RoutedEventArgs e)
        {
            ui_buttonYes.Focus();
        }

        public event Close Closed;

        public void Close()
        {
            // With no subscriber the event is null and Close does nothing, so the host must
            // subscribe to Closed before the dialog can be dismissed.
            if (Closed != null)
            {
                Closed();
            }
        }

        /// <summary>
        /// The view model sets this to true before Close; it stays false, the bool default, unless
        /// the Yes command ran.
        /// </summary>
        public bool DialogResult
        {
            get;
            set;
        }

        public bool IsDoNotAskLater { get; set; }
        public event SetTitle TitleChange;

        public void SetTitle(string title)
        {
            if (TitleChange != null)
            {
                TitleChange(title);
            }
        }
    }
    #endregion

    #region VM
    public class DRMFileDialogVM : ViewModelBase
    {
        #region Declaration
        private string message;
        #endregion

        #region Buttons
        private RelayCommand _YesButtonCommand; 
        #endregion

        #region Temp Variable
        private IPluginHost pluginHost;
        #endregion

        #region Accessor
        private bool isDoNotAskLater;
        private string checkContent = Res.MNU_CheckboxText;
        private Visibility checkVisibility;
        private MessageBoxResult dialogResult;
        #endregion

        #region Property
        public bool IsDoNotAskLater { get => isDoNotAskLater; set => isDoNotAskLater = value; }
        public bool IsAllDRM { get; set; }
        public IPluginHost PluginHost { get => pluginHost; set => pluginHost = value; }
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

        public DRMFileDialogVM(IPluginHost pluginHost, String _message, bool IsAllDRM)
        {
            message = _message;
            this.IsAllDRM = IsAllDRM;
            PluginHost = pluginHost;

            // With IsAllDRM true the checkbox is collapsed, and the Yes command then leaves the
            // DoNotAskLaterDRM value untouched.
            if (IsAllDRM)
                CheckVisibility = Visibility.Collapsed;
            else
                CheckVisibility = Visibility.Visible;
        }
        #endregion

        #region "Button Command"
        public System.Windows.Input.ICommand YesButtonCommand
        {
            get
            {
                // The command is built on first access and reused; its can-execute predicate
                // always returns true, so the command never disables the button.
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
            // The parameter must be the dialog view; any other value fails the cast, and the
            // method does nothing.
            DRMFileDialog ctrl = sender as DRMFileDialog;
            if (ctrl != null)
            {
                ctrl.DialogResult = true;
                if (!IsAllDRM)
                {
                    PluginHost.EnvironVar.DoNotAskLaterDRM = IsDoNotAskLater;
                    ctrl.IsDoNotAskLater = IsDoNotAskLater;
                }
                // Close comes last so that a Closed handler already sees the final DialogResult
                // and IsDoNotAskLater.
                ctrl.Close();
            }
        }

        #endregion
    } 
    #endregion
}
