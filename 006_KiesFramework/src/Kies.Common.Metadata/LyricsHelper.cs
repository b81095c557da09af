/*
 * Provides the lyrics service of the host (PluginHost.LyricsHelper), made for the user's region
 * (EnvironVar.Region). No job of the program asks it for lyrics.
 */
using Kies.Interface.Multimedia.Metadata;

namespace Kies.Common.Metadata
{
    public class LyricsHelper : ILyricsHelper
    {
        public LyricsHelper(string region)
        {
        }
    }
}
