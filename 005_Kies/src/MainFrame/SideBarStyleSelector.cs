/*
 * Chooses a sidebar item's style by its view model type, checked in order: categories, then device
 * hosts, then playlists, with PluginStyle for anything else.
 */
using System.Windows;
using System.Windows.Controls;
using Kies.MainFrame;
using Kies.Interface.Framework;

namespace Kies.MainFrame
{
    public class SideBarStyleSelector : StyleSelector
    {
        public Style CategoryStyle { get; set; }
        public Style DeviceStyle { get; set; }
        public Style PluginStyle { get; set; }
        public Style PlaylistStyle { get; set; }
        public Style DeviceGuideViewStyle { get; set; }

        public override Style SelectStyle(object item, System.Windows.DependencyObject container)
        {
            if (item is PluginCategoryVM)
            {
                return CategoryStyle;
            }
            // A device host whose plugin is an IDeviceHost without a DeviceHelper gets the
            // guide-view style; any other device host, including one whose plugin is not an
            // IDeviceHost, gets DeviceStyle.
            if (item is DeviceHostVM)
            {
                if (((DeviceHostVM)item).Plugin is IDeviceHost && ((DeviceHostVM)item).Plugin as IDeviceHost != null && ((DeviceHostVM)item).Plugin as IDeviceHost != null && ((DeviceHostVM)item).Plugin as IDeviceHost != null && ((IDeviceHost)((DeviceHostVM)item).Plugin).DeviceHelper == null)
                {
                    return DeviceGuideViewStyle;
                }
                else
                {
                    return DeviceStyle;
                }
            }
            if (item is PluginPlaylistVM)
            {
                return PlaylistStyle;
            }
            // Fallback for every unmatched item, including null.
            return PluginStyle;
        }
    }
}
