/*
 * Popup content with no behavior of its own: the constructor only loads its XAML layout, an empty
 * grid.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Kies.Popup
{
    /// <summary>
    /// WifiUSBConversion.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class WifiUSBConversion : UserControl
    {
        public WifiUSBConversion()
        {
            InitializeComponent();
        }
    }
}
