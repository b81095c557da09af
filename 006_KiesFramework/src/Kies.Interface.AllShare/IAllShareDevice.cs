/*
 * An AllShare (DLNA) renderer that can play the player's media. IsDummy marks the entry of the
 * local PC.
 */
using System;

namespace Kies.Interface.AllShare
{
    public interface IAllShareDevice
    {
        string DeviceID { get; }

        string ModelName { get; }

        bool IsDummy { get; }

        bool IsSelected { get; set; }

        AllShareState PlayState { get; }

        string CurrentMediaPath { get; }

        /// <summary>
        /// Where the renderer is in the file it plays.
        /// </summary>
        TimeSpan Position { get; }

        /// <summary>
        /// The renderer's volume, from 0 to 1.
        /// </summary>
        double Volume { get; set; }

        /// <summary>
        /// Plays the file on the renderer from the given second.
        /// </summary>
        void PlayNSeek(string path, long seconds, AllShareMusicMetaData metadata);

        void StopMedia();
    }
}
