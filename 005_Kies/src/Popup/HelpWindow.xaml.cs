using System;
using System.Windows;
using System.Windows.Input;

namespace Kies.Popup
{
    public partial class HelpWindow : Window
    {
        public HelpWindow(string language, string region)
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(HelpWindow_Loaded);
            this.SizeChanged += new SizeChangedEventHandler(HelpWindow_SizeChanged);
            Topmost = false;
           // Language and region are inserted into the query string as given, without escaping.
           // The help server is the setting HelpServerURL; the window needs an address, so the
           // original server stays the default.
           string url = string.Format("{0}/help/kies20.jsp?lang={1}&region={2}",
               Kies.Common.Util.RegistryManager.GetValue(string.Empty, "HelpServerURL", "http://helpserver.example"), language, region);
            ui_webBrowser.Source = new Uri(url);
        }

        void HelpWindow_Loaded(object sender, RoutedEventArgs e)
        {
            ui_btnConfirm.Focus();
        }

        /// <summary>
        /// Keeps the layout grid the same size as the window whenever it is resized.
        /// </summary>
        void HelpWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ui_gdMainLayout.Width = e.NewSize.Width;
            ui_gdMainLayout.Height = e.NewSize.Height;
        }

        private void ui_grdTitle_MouseMove(object sender, MouseEventArgs e)
        {
            // DragMove is only valid while the left button is down; the InvalidOperationException
            // it can throw otherwise is ignored.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                try
                {
                    this.DragMove();
                }
                catch (InvalidOperationException)
                {
                }
            }
        }

        private void ui_btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
