namespace Kies.Interface.Multimedia
{
    /// <summary>
    /// State of the player, also kept per row in the PlayState column of the music and video
    /// lists, where UNKNOWN (2) marks a row that has not been played.
    /// </summary>
    public enum PlayStates
    {
        Playing = 0,
        Paused = 1,
        UNKNOWN = 2,
    }

    /// <summary>
    /// PlayState column value of a photo row; photos are never played, so it matches the
    /// "not played" value 2 of the other lists.
    /// </summary>
    public enum ImgPlayState
    {
        NONE = 2,
    }
}
