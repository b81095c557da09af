namespace Kies.Interface.Multimedia.MediaPlay
{
    /// <summary>
    /// Chooses the play control for a source; the host's player is built on it.
    /// </summary>
    public interface IPlayManager
    {
    }
}
