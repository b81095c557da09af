/*
 * Popup that reports its close and title changes through events and records the user's choice in
 * DialogResult. Cancel records false and closes. Install hides its own button and the first panel
 * and shows a progress control, without closing. Confirm records true without closing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Kies.UI.Dialogs;

namespace Kies.Popup
{
    public partial class DownLoadLanguagePopUp : UserControl, IPopupFrame
    {

        #region IPopupFrame Members

        public event Close Closed;

        /// <summary>
        /// Unlike ExceptionPopup.Close, this does not catch exceptions from Closed handlers, so
        /// they reach the caller.
        /// </summary>
        public void Close()
        {
            if (Closed != null)
            {
                Closed();
            }
        }

        public event SetTitle TitleChange;

        public void SetTitle(string title)
        {
            if (TitleChange != null)
            {
                TitleChange(title);
            }
        }

        #endregion

        public DownLoadLanguagePopUp()
        {
            // Required to initialize variables
            InitializeComponent();

            this.Unloaded += new RoutedEventHandler(DownLoadLanguagePopUp_Unloaded);
        }

        private void DownLoadLanguagePopUp_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// DialogResult stays false until a button handler sets it.
        /// </summary>
        public bool DialogResult
        {
            get { return _DialogResult; }
            set { _DialogResult = value; }
        }
        private bool _DialogResult;


        private void Confirm_event(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void btnInstall_Click(object sender, RoutedEventArgs e)
        {
            // sender must be the Button itself; any other sender leaves btn null, and the next
            // line then throws.
            Button btn = sender as Button;
            btn.Visibility = System.Windows.Visibility.Collapsed;
            ui_grdSet1.Visibility = System.Windows.Visibility.Collapsed;
            ui_BasicProgressControl.Visibility = System.Windows.Visibility.Visible;
        }
    }
}
