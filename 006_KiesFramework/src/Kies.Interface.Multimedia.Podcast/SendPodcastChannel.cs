namespace Kies.Interface.Multimedia.Podcast
{
    /// <summary>
    /// A podcast channel dragged onto a device page; the object itself is the drag data.
    /// </summary>
    public class SendPodcastChannel
    {
    }
}
