/*
 * Lists connection types as explicit codes 0 through 15, each used once. They are not bits:
 * BLUETOOTH (1) combined with IRDA (2) gives 3, which is UMS. Members appear out of numeric order,
 * so the explicit numbers, not positions, define each value.
 */
namespace ConnectionManagerLib
{
    public enum tagCONNECTIONTYPE
    {
        CONNECTION_TYPE_BLUETOOTH = 1,
        CONNECTION_TYPE_IRDA = 2,
        CONNECTION_TYPE_MANUAL_BT = 6,
        CONNECTION_TYPE_MANUAL_SERIAL = 10,
        CONNECTION_TYPE_MANUAL_USB = 5,
        CONNECTION_TYPE_MODEM = 0,
        CONNECTION_TYPE_MTP = 4,
        CONNECTION_TYPE_NET = 13,
        CONNECTION_TYPE_NETWORK = 8,
        CONNECTION_TYPE_SERIAL = 9,
        CONNECTION_TYPE_UMS = 3,
        CONNECTION_TYPE_UMS_MMDA = 7,
        CONNECTION_TYPE_VIRTUAL_UMS = 12,
        CONNECTION_TYPE_VIRTUAL_UMS_MMDA = 11,
        CONNECTION_TYPE_WIFI = 14,
        CONNECTION_TYPE_WPD = 15
    }
}
