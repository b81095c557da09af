/*
 * Popup control that asks the user to choose a smartphone; its OK and Cancel buttons record the
 * answer in DialogResult and then raise Closed.
 */
using System.Windows;
using System.Windows.Controls;

using Kies.UI.Dialogs;
using Kies.MVVM;

namespace Kies.Popup
{
    public partial class SelectSmartPhone : UserControl, IPopupFrame
    {
        public SelectSmartPhone()
        {
            InitializeComponent();
        }


        #region IPopupFrame 멤버

        public event UI.Dialogs.Close Closed                         // 닫기
        {
            add { _closed += value; }
            remove { _closed -= value; }
        }
        private UI.Dialogs.Close _closed;
        public void Close()
        {
            // Close does not dispose or hide anything; it only invokes the subscribed Closed
            // delegates, if any.
            if (_closed != null)
                _closed();
        }

        public bool DialogResult                                    // DialogResult 처럼 Popup을 닫았을때 실행결과
        {
            get;
            set;
        }
        public event UI.Dialogs.SetTitle TitleChange                 // 타이틀 변경
        {
            add { _titleChange += value; }
            remove { _titleChange -= value; }
        }
        private UI.Dialogs.SetTitle _titleChange;
        public void SetTitle(string title)
        {
            // The title is passed to TitleChange subscribers, and nothing happens when none are
            // attached.
            if (_titleChange != null)
                _titleChange(title);
        }
        #endregion

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // DialogResult is set before Close so it already holds the answer when the Closed
            // handlers run.
            this.DialogResult = true;
            this.Close();
        }
        private void btnCancle_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
    }
}
