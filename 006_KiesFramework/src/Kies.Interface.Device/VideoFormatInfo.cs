namespace Kies.Interface.Device
{
    /// <summary>
    /// One video format the device plays. When IDevice.IsUsedPhoneinfo() is true formatType is a
    /// comma list such as ".mp4,.3gp"; otherwise it is a single token.
    /// </summary>
    public class VideoFormatInfo
    {
        public string formatType;
    }
}
