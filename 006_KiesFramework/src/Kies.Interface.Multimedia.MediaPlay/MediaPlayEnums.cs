namespace Kies.Interface.Multimedia.MediaPlay
{
    /// <summary>
    /// PlayState column value of a music or video row, the same column as PlayStates: PLAYING is 0
    /// like PlayStates.Playing, STOP is 1 like PlayStates.Paused. A row in either state holds its
    /// file open, so it is closed before the file is deleted.
    /// </summary>
    public enum PlayerState
    {
        PLAYING = 0,
        STOP = 1,
    }

    public enum PlayOrderTypeEnum
    {
        Sequential,
        Suffle,
    }

    public enum RepeatTypeEnum
    {
        None,
        OneSong,
        All,
    }
}
