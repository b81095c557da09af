/*
 * Code-behind for an information popup that also implements the X-button interface. As soon as it
 * loads, it asks its frame to disable the X button and moves focus to Cancel. Its Close sets
 * DialogResult to true before raising Closed, so whenever a host handler is attached, every close
 * reports true.
 */
using System.Windows;
using System.Windows.Controls;
using Kies.MVVM;
using Kies.UI.Dialogs;

namespace Kies.Plugin.DeviceCommonLib
{
    /// <summary>
    /// ReadytoPlayInfo.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ReadytoPlayInfo : UserControl, IPopupFrame, IPopupFrameXButton
    {
        private bool _DialogResult = false;

        public ReadytoPlayInfo()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ReadytoPlayInfo_Loaded);
        }

        private void ReadytoPlayInfo_Loaded(object sender, RoutedEventArgs e)
        {
            // Raised on Loaded; it takes effect only if an XButtonEnabled handler is attached by
            // then.
            this.SetXButtonEnable(false);

            ui_btn_Cancel.Focus();
        }

        public event Close Closed;
        public void Close()
        {
            if (null != Closed)
            {
                this.DialogResult = true;
                Closed();
            }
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

        public event SetXButtonEnable XButtonEnabled;
        public void SetXButtonEnable(bool isEnabled)
        {
            if (null != XButtonEnabled)
                XButtonEnabled(isEnabled);
        }

        private void ui_btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Close overwrites this false with true when a Closed handler exists; the false
            // survives only when no handler is attached.
            this.DialogResult = false;
            this.Close();
        }
    }
}
