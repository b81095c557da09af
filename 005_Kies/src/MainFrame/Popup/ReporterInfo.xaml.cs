/*
 * Window whose single button closes it with DialogResult true; setting DialogResult works only
 * when the window was opened with ShowDialog.
 */
using System.Windows;
using System.Windows.Controls;

namespace Kies.MainFrame.Popup
{
    /// <summary>
    /// Interaction logic for ReporterInfo.xaml
    /// </summary>
    public partial class ReporterInfo : Window
    {
        public ReporterInfo()
        {
            InitializeComponent();
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            this.Close();
        }
    }
}
