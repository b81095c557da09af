/*
 * Popup body that offers an install. The user's choice is recorded in DialogResult, and the host
 * is asked to close the popup through the Closed event.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Kies.UI.Dialogs;

namespace Kies.Popup
{
    public partial class AirMessageInstallPopup : UserControl, IPopupFrame
    {
        public AirMessageInstallPopup()
        {
            InitializeComponent();            
        }

        #region IPopupFrame 멤버

        public event Kies.UI.Dialogs.Close Closed;
       
        /// <summary>
        /// Close and SetTitle raise their events without a null check, so the host must subscribe
        /// to Closed and TitleChange before either method is called.
        /// </summary>
        public void Close()
        {
            Closed();
        }

        public event Kies.UI.Dialogs.SetTitle TitleChange;

        public void SetTitle(string title)
        {
            TitleChange(title);
        }

        bool _DialogResult;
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

        #endregion

        private void ui_btnInstall_Click(object sender, RoutedEventArgs e)
        {
            // DialogResult is set before Close, so the host already sees the final choice when
            // Closed fires.
            this.DialogResult = true;
            this.Close();
        }

        private void ui_btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
    }
}
