// Kies.Common.Metadata.LyricsHelper: the lyrics service of the host, made for the user's region
// (EnvironVar.Region), which decides the lyrics source.
using Kies.Interface.Multimedia.Metadata;

namespace Kies.Common.Metadata
{
    public class LyricsHelper : ILyricsHelper
    {
        private readonly string _region;

        public LyricsHelper(string region)
        {
            _region = region;
        }
    }
}
