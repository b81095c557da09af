namespace Kies.Interface.Device
{
    /// <summary>
    /// One music format the device plays. When IDevice.IsUsedPhoneinfo() is true formatType is a
    /// comma list such as ".mp3,.wma"; otherwise it is a single token.
    /// </summary>
    public class MusicFormatInfo
    {
        public string formatType;
    }
}
