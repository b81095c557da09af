namespace Kies.Interface.Multimedia
{
    /// <summary>
    /// The host's video encoder.
    /// </summary>
    public interface IVideoEncoder
    {
    }
}
