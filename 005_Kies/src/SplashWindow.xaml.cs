/*
 * Splash window kept above other windows and centered in the desktop work area using its Width and
 * Height, which InitializeComponent must have set before the position is computed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Kies
{
    /// <summary>
    /// SplashWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SplashWindow : Window
    {
        public SplashWindow()
        {
            InitializeComponent();
            Left = SystemParameters.WorkArea.Width / 2 - this.Width / 2;
            Top = SystemParameters.WorkArea.Height / 2 - this.Height / 2;
            this.Topmost = true;
        }
    }
}
