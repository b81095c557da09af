/*
 * Holds one playlist entry's ID and MemPosition strings, both set by the constructor and writable
 * afterwards.
 */
namespace Kies.Plugin.DeviceCommonLib
{
    public class PlayListItem
    {
        public string ID { get; set; }
        public string MemPosition { get; set; }

        public PlayListItem(string id, string memPosition)
        {
            this.ID = id;
            this.MemPosition = memPosition;
        }
    }
}
