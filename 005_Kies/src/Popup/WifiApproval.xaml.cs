/*
 * Wi-Fi approval popup content whose only behavior is moving keyboard focus to its button once
 * loaded, so Enter or Space acts on it at once.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Kies.Popup
{
    /// <summary>
    /// WifiApproval.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class WifiApproval : UserControl
    {
        public WifiApproval()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(WifiApproval_Loaded);
        }

        void WifiApproval_Loaded(object sender, RoutedEventArgs e)
        {
            this.ui_btn.Focus();
        }
    }
}
