/*
 * Finds the AllShare (DLNA) renderers on the network and keeps the one that plays the player's
 * media.
 */
using System.Collections.Generic;

namespace Kies.Interface.AllShare
{
    public interface IAllShareCenter
    {
        event OnDeviceListChangedEvent DeviceChanged;

        event OnDeviceListClearEvent DeviceListCleared;

        event OnCurrentSelectedDeviceChangedEvent CurrentSelectionChanged;

        event OnCurrentStateChangedEvent CurrentStateChanged;

        bool IsInitialized { get; }

        bool IsContainDevice { get; }

        IEnumerable<IAllShareDevice> ConnectedDeviceList { get; }

        IAllShareDevice CurrentSelectedDevice { get; set; }

        void ResearchAllShareDevices();
    }
}
