/*
 * Code-behind for a delete confirmation popup. It stores the user's answer and a do-not-ask-later
 * flag, both starting false and set by outside code before Close runs. It lets its host close it
 * or change its title through events. Focus moves to the Yes button once the control has loaded.
 */
using System.Windows;
using System.Windows.Controls;
using Kies.UI.Dialogs;
using Kies.MVVM;
using System.Windows.Automation;
using Kies.Locale.Resources;

namespace Kies.Plugin.DeviceCommonLib
{
    public partial class DeleteFileDialog : UserControl, IPopupFrame
    {
        private bool _DialogResult = false;
        private bool _IsDoNotAskLater = false;

        public DeleteFileDialog()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(DeleteFileDialog_Loaded);
        }

        private void DeleteFileDialog_Loaded(object sender, RoutedEventArgs e)
        {
            ui_buttonYes.Focus();
        }

        public event Close Closed;
        public void Close()
        {
            // With no Closed subscriber this call does nothing, so the host must attach a handler
            // for the popup to close.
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
}
