/*
 * Popup content listing every task of the status bar. The host frame subscribes to Closed; the
 * close button raises it, and so does the status bar when its toggle is released or the list has
 * been empty for a while.
 */
using System.Windows;
using System.Windows.Controls;
using Kies.UI.Dialogs;

namespace Kies.MainFrame.Popup
{
    public partial class AllTaskList : UserControl, IPopupFrame
    {
        public AllTaskList()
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
            if (_titleChange != null)
                _titleChange(title);
        }
        #endregion

        private void ui_btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
