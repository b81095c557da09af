using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Input;

namespace Kies.Interface.Device
{
    /// <summary>
    /// Keeps the connected devices and hands out the helper that works on each.
    /// </summary>
    public interface IDeviceCenter
    {
        event DeviceEventHandler OnDeviceDisconnected;

        event DirectEventHandler OnDirectCreated;

        event DirectEventHandler OnDirectUpdated;

        event DirectEventHandler OnDirectDeleted;

        IList<IDeviceInfo> GetConnectedDeviceList();

        IDeviceHelper GetDeviceHelper(IDeviceInfo device);

        /// <summary>
        /// One menu item per memory of the device; each item runs command with the memory's
        /// IDeviceConnectionInfo as CommandParameter.
        /// </summary>
        ObservableCollection<MenuItem> GetDeviceConnectionMenuItems(IDevice device, ICommand command);

        /// <summary>
        /// Looks again for the local firmware file that the factory-mode shortcut registered and
        /// offers to install it on the connected device.
        /// </summary>
        void DofUSLocalPopUpCheckEvent();
    }
}
