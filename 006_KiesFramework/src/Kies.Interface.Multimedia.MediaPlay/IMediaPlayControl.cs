using System;

namespace Kies.Interface.Multimedia.MediaPlay
{
    /// <summary>
    /// Plays one media source and reports what happens to it.
    /// </summary>
    public interface IMediaPlayControl
    {
        event Action<IMediaPlayControl> PlayStarted;

        event Action<IMediaPlayControl> Played;

        event Action<IMediaPlayControl> Paused;

        event Action<IMediaPlayControl> Stopped;

        event Action<IMediaPlayControl> Ended;

        event Action<IMediaPlayControl> Closed;

        event Action<IMediaPlayControl, Exception> Failed;

        TimeSpan Current { get; }

        TimeSpan Total { get; }

        double Volume { get; set; }

        void Close();

        /// <summary>
        /// Releases the file being played, so that it can be deleted.
        /// </summary>
        void CloseHandle();
    }
}
