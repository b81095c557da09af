/*
 * Example device content plug-in: the host creates it from ExampleDevicePlugin.xml with (host,
 * device host) for each device that supports music; MainView lists the music via ExampleMusicVM.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using GongSolutions.Wpf.DragDrop;
using Kies.Interface.Framework;
using Kies.Locale.Resources;

namespace Kies.Plugin.ExampleDevice
{
    public class ExampleDevicePlugin : DevicePluginBase
    {
        private readonly ExampleMusicVM _viewModel;
        private readonly ContentControl _mainView;

        public ExampleDevicePlugin(IPluginHost pluginHost, IDeviceHost deviceHost)
            : base(pluginHost, deviceHost)
        {
            PluginName = Res.MNU_Music;
            _viewModel = new ExampleMusicVM(this);
            _mainView = (ContentControl)Application.LoadComponent(new Uri("/ExampleDevicePlugin;component/ExampleMusicView.xaml", UriKind.Relative));
            _mainView.DataContext = _viewModel;
            _mainView.Visibility = Visibility.Collapsed;
            // The view model's delete and save commands act on the list's selection.
            _mainView.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler((sender, e) => _viewModel.ItemSelectionChangedCommand.Execute(e)));
        }

        public override PluginCategoryEnum CategoryType
        {
            get { return PluginCategoryEnum.Device; }
        }

        /// <summary>
        /// As written in ExampleDevicePlugin.xml.
        /// </summary>
        public override int OrderInCategory
        {
            get { return 0; }
        }

        public override bool IsServiceAvailable
        {
            get { return DeviceHelper != null && DeviceHelper.CheckSupportApp(DeviceServiceEnum.PodMusicPlayer); }
        }

        public override ContentControl MainView
        {
            get { return _mainView; }
        }

        /// <summary>
        /// Lists the music the first time, unless the device host listed it from the root.
        /// </summary>
        public override void LoadPlugin()
        {
            _mainView.Visibility = Visibility.Visible;
            if (!_viewModel.IsListed)
            {
                _viewModel.InitConnectionInfo();
                _viewModel.DataLoading(false);
            }
        }

        public override void UnloadPlugin()
        {
            _mainView.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The example looks the same in every mode.
        /// </summary>
        public override void SetModeChange()
        {
        }

        /// <summary>
        /// While shown, the view model handles device changes as for the page on screen.
        /// </summary>
        public override void OnPluginTreeItemSelected(bool isSelected)
        {
            _viewModel.PluginLoaded = isSelected;
        }

        public override void DragOver(DropInfo dropInfo)
        {
            _viewModel.DragOver(dropInfo);
        }

        public override void Drop(DropInfo dropInfo)
        {
            _viewModel.Drop(dropInfo);
        }
    }
}
