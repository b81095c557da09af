using System;
using System.Windows;
using Kies.Interface.Framework;

namespace Kies.Interface.Multimedia.MediaPlay
{
    /// <summary>
    /// The host's player: plays Source with the play control that suits it (CurrentPlayControl)
    /// and moves through PlayListProvider.
    /// </summary>
    public interface IPlayerControl : IMediaPlayControl, IPlayListControl
    {
        event Action<IPlayerControl, string> DisplayMessageMainChanged;

        event Action<IPlayerControl, string> DisplayMessageSubChanged;

        event Action<IPlayerControl, bool> MuteStatusChanged;

        event Action<IPlayerControl, RepeatTypeEnum> RepeatTypeChanged;

        event Action<IPlayerControl, bool> IsRefreshrequired;

        IPlugin OwnerPlugin { get; set; }

        string Source { get; set; }

        EMediaType MediaType { get; }

        IPlaylistProvider PlayListProvider { get; set; }

        IMediaPlayControl CurrentPlayControl { get; }

        PlayStates CurrentPlayState { get; }

        bool IsPlaying { get; }

        bool IsMute { get; set; }

        RepeatTypeEnum RepeatType { get; set; }

        PlayOrderTypeEnum PlayOrderType { get; set; }

        string DisplayMessageMain { get; set; }

        string DisplayMessageSub { get; set; }

        bool EnablePlayPauseButton { get; }

        bool IsEnablePrevButton { get; set; }

        bool IsEnableNextButton { get; set; }

        bool IsEnableRepeatButton { get; }

        bool IsEnablePlayTypeButton { get; }

        FrameworkElement VideoScreenView { get; set; }

        Visibility VideoViewVisibility { get; set; }

        void Open();

        void Play();

        /// <summary>
        /// Plays through the current play control as it stands, for example after a network
        /// renderer has already been handed Source and a seek position.
        /// </summary>
        void BasePlay();

        void Pause();

        void Stop();

        void Seek(TimeSpan position);

        void PlayNext();

        void PlayPrev();

        bool IsNextPlayItem();

        void ResetMediaPlayControl();
    }
}
