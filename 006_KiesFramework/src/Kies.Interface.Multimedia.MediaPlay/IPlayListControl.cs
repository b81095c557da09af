using System;

namespace Kies.Interface.Multimedia.MediaPlay
{
    /// <summary>
    /// Moves through a playlist; each event gives the source that is now played.
    /// </summary>
    public interface IPlayListControl
    {
        event Action<IPlayListControl> PlayListProviderChanged;

        event Action<IPlayListControl, string> CurrentItemPlayed;

        event Action<IPlayListControl, string> NextItemPlayed;

        event Action<IPlayListControl, string> PrevItemPlayed;

        /// <summary>
        /// Gives the index and the source of the item played.
        /// </summary>
        event Action<IPlayListControl, int, string> SpecificItemPlayed;
    }
}
