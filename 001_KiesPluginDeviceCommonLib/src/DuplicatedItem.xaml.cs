/*
 * Code-behind for a duplicate-item popup with one button. Clicking it reports true and closes the
 * popup, and focus moves to that button on load.
 */
using System.Windows;
using System.Windows.Controls;
using Kies.MVVM;
using Kies.UI.Dialogs;

namespace Kies.Plugin.DeviceCommonLib
{
    /// <summary>
    /// DuplicatedItem.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class DuplicatedItem : UserControl, IPopupFrame
    {
        private bool _DialogResult = false;

        public DuplicatedItem()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(DuplicatedItem_Loaded);
        }

        private void DuplicatedItem_Loaded(object sender, RoutedEventArgs e)
        {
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
            // The result is set before Close so that a Closed handler sees true; closing by any
            // other route leaves it false.
            this.DialogResult = true;
            this.Close();
        }
    }
}
