namespace DeviceSearchLib
{
    /// <summary>
    /// Media type reported for each device found, the first argument of SearchDeviceEvent. The
    /// values come from the native component and no code names one, so none is declared; a value
    /// still passes through as its number.
    /// </summary>
    public enum SEARCHEDMEDIATYPE
    {
    }
}
