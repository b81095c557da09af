/*
 * Names ways a device memory can be reached, such as MTP, USB, WLAN, Bluetooth or mass storage;
 * members are numbered by position from zero.
 */
namespace Kies.Interface.Device
{
    /// <summary>
    /// How a device memory is reached.
    /// </summary>
    public enum ConnectionMode
    {
        /// <summary>
        /// None is 0, so a ConnectionMode that was never set reads as None.
        /// </summary>
        None,
        MTP,
        USB,
        WLAN,
        BLUETOOTH,
        MassStorageClass,
        Storaged_MSC,
        Modem,
        Pcsuite,
        WindowsMobile,
        Inspection,
        GearIOT,
        device,
        upnp,
        usbcm,
        USBMTP,
        USBAOAP,
        UMS_MTP,
        USBACCESSARY,
        ABOVEGINGERBREADUSBACCESSARY,
        USB_MTP_ACCESSORY,
        USB_Auto,
        USB_Explorer,
        USBInMiniMode,
        WiFiInMiniMode,
        USBFileConnection,
        WirelessFileConnection,
        CONN_INTERNAL,
        CONN_MTP,
        CONN_USB,
        CONN_WIFI_P2P,
        CONN_WIFI_SOFTAP,
    }
}
