/*
 * States and events of the AllShare (DLNA) renderers: the playback state of a renderer, how the
 * renderer list changed, and the callbacks of IAllShareCenter.
 */

namespace Kies.Interface.AllShare
{
    /// <summary>
    /// INVALID is a renderer that cannot be used; EMPTY has no media loaded.
    /// </summary>
    public enum AllShareState
    {
        INVALID,
        EMPTY,
        STOP,
        PLAY,
        PAUSE
    }

    public enum DeviceChangedType
    {
        ADDED,
        REMOVED
    }

    public delegate void OnDeviceConnectionEvent(IAllShareDevice device);

    public delegate void OnDeviceListChangedEvent(DeviceChangedType type, IAllShareDevice device);

    public delegate void OnDeviceListClearEvent();

    public delegate void OnCurrentSelectedDeviceChangedEvent(IAllShareDevice oldDevice, IAllShareDevice newDevice);

    public delegate void OnCurrentStateChangedEvent(AllShareState state);
}
