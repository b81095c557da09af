/*
 * Code-behind for an error popup with two buttons. One click handler reports true and the other
 * reports false, and each then calls Close, which raises Closed only when the host has subscribed.
 */
using System.Windows;
using System.Windows.Controls;
using Kies.MVVM;
using Kies.UI.Dialogs;

namespace Kies.Plugin.DeviceCommonLib
{
    public partial class ErrorPopup : UserControl, IPopupFrame
    {
        private bool _DialogResult = false;

        public ErrorPopup()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ErrorPopup_Loaded);
        }

        private void ErrorPopup_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus is set on Loaded because the button cannot take keyboard focus before it is
            // shown.
            ui_btn_InformationUpdate.Focus();
        }

        public event Close Closed;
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

        public event SetTitle TitleChange;
        public void SetTitle(string title)
        {
            if (null != TitleChange)
                TitleChange(title);
        }

        private void ui_btn_InformationUpdate_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Sets false explicitly, so reusing the same control after an earlier true answer
            // still reports this choice.
            this.DialogResult = false;
            this.Close();
        }
    }
}
