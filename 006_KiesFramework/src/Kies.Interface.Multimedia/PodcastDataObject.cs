namespace Kies.Interface.Multimedia
{
    /// <summary>
    /// Podcast data dragged between pages.
    /// </summary>
    public class PodcastDataObject
    {
        /// <summary>
        /// The DataObject format under which the podcast data is stored.
        /// </summary>
        public static string DataObjectKey
        {
            get { return typeof(PodcastDataObject).FullName; }
        }
    }
}
