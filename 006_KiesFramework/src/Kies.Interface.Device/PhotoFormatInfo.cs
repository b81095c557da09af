namespace Kies.Interface.Device
{
    /// <summary>
    /// One photo format the device plays. When IDevice.IsUsedPhoneinfo() is true formatType is a
    /// comma list such as ".jpg,.png"; otherwise it is a single token.
    /// </summary>
    public class PhotoFormatInfo
    {
        public string formatType;
    }
}
