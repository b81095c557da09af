/*
 * Serves as the player that plug-ins and the media bar drive (PluginHost.Player). It plays through
 * the MediaPlayManager it is made with, moves through the play list (in order or shuffled, with
 * repeat of one item or of the list, going where the manager says), keeps the texts, buttons, mute
 * and volume the bar shows, and hands the video view to the bar. The play events come from the
 * play control in use, so their sender tells music from video.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using Kies.Common.MediaPlay;
using Kies.Common.MediaPlay.Video;
using Kies.Interface.Framework;
using Kies.Interface.Multimedia;
using Kies.Interface.Multimedia.MediaPlay;
using Kies.ServiceManager;

namespace Kies.Common.MainUI
{
    public class PlayerControl : IPlayerControl, IVideoPlayerUISupport, IDisposable
    {
        #region Variables & Properties
        private readonly MediaPlayManager _manager;

        private readonly DispatcherTimer _progressTimer;

        private VideoFullScreenView _videoFullScreenView;

        private FrameworkElement _videoScreenView;

        private Visibility _videoViewVisibility = Visibility.Collapsed;

        private string _displayMessageMain = string.Empty;

        private string _displayMessageSub = string.Empty;

        private bool _isEnablePrevButton;

        private bool _isEnableNextButton;

        private RepeatTypeEnum _repeatType = RepeatTypeEnum.None;

        private PlayOrderTypeEnum _playOrderType = PlayOrderTypeEnum.Sequential;

        public IPlugin OwnerPlugin { get; set; }

        public IMediaPlayControl CurrentPlayControl
        {
            get { return _manager.CurrentPlayControl; }
        }

        public PlayStates CurrentPlayState
        {
            get { return _manager.State; }
        }

        public bool IsPlaying
        {
            get { return _manager.IsPlaying; }
        }

        public EMediaType MediaType
        {
            get { return _manager.MediaType; }
        }

        public TimeSpan Current
        {
            get { return _manager.CurrentPlayControl != null ? _manager.CurrentPlayControl.Current : TimeSpan.Zero; }
        }

        public TimeSpan Total
        {
            get { return _manager.CurrentPlayControl != null ? _manager.CurrentPlayControl.Total : TimeSpan.Zero; }
        }

        /// <summary>
        /// Setting a file opens it stopped and shows its name; null closes what is open.
        /// </summary>
        public string Source
        {
            get { return _manager.Source; }
            set
            {
                if (value == null)
                {
                    _manager.Close();
                    return;
                }

                _manager.Open(value);
                DisplayMessageMain = System.IO.Path.GetFileNameWithoutExtension(value);
                UpdateNavigationButtons();
                if (IsRefreshrequired != null)
                {
                    IsRefreshrequired(this, true);
                }
            }
        }

        public IPlaylistProvider PlayListProvider
        {
            get { return _manager.PlayList; }
            set
            {
                _manager.PlayList = value;
                UpdateNavigationButtons();
                if (PlayListProviderChanged != null)
                {
                    PlayListProviderChanged(this);
                }
            }
        }

        public string DisplayMessageMain
        {
            get { return _displayMessageMain; }
            set
            {
                _displayMessageMain = value;
                if (DisplayMessageMainChanged != null)
                {
                    DisplayMessageMainChanged(this, value);
                }
            }
        }

        public string DisplayMessageSub
        {
            get { return _displayMessageSub; }
            set
            {
                _displayMessageSub = value;
                if (DisplayMessageSubChanged != null)
                {
                    DisplayMessageSubChanged(this, value);
                }
            }
        }

        public RepeatTypeEnum RepeatType
        {
            get { return _repeatType; }
            set
            {
                if (_repeatType != value)
                {
                    _repeatType = value;
                    UpdateNavigationButtons();
                    if (RepeatTypeChanged != null)
                    {
                        RepeatTypeChanged(this, value);
                    }
                }
            }
        }

        public PlayOrderTypeEnum PlayOrderType
        {
            get { return _playOrderType; }
            set
            {
                _playOrderType = value;
                UpdateNavigationButtons();
            }
        }

        public bool IsMute
        {
            get { return _manager.IsMuted; }
            set
            {
                if (_manager.IsMuted != value)
                {
                    _manager.IsMuted = value;
                    if (MuteStatusChanged != null)
                    {
                        MuteStatusChanged(this, value);
                    }
                }
            }
        }

        public double Volume
        {
            get { return _manager.Volume; }
            set
            {
                if (_manager.Volume != value)
                {
                    _manager.Volume = value;
                    if (VolumeChanged != null)
                    {
                        VolumeChanged(this, value);
                    }
                }
            }
        }

        /// <summary>
        /// Set by the player whenever the list, the item, the order or the repeat changes; the bar
        /// may switch it off.
        /// </summary>
        public bool IsEnablePrevButton
        {
            get { return _isEnablePrevButton; }
            set { _isEnablePrevButton = value; }
        }

        public bool IsEnableNextButton
        {
            get { return _isEnableNextButton; }
            set { _isEnableNextButton = value; }
        }

        public bool EnablePlayPauseButton
        {
            get { return Source != null || (PlayListProvider != null && PlayListProvider.Total > 0); }
        }

        public bool IsEnableRepeatButton
        {
            get { return Source != null || PlayListProvider != null; }
        }

        public bool IsEnablePlayTypeButton
        {
            get { return PlayListProvider != null && PlayListProvider.Total > 1; }
        }

        /// <summary>
        /// The element in the main window that shows the video; it is shown and hidden with
        /// VideoViewVisibility.
        /// </summary>
        public FrameworkElement VideoScreenView
        {
            get { return _videoScreenView; }
            set
            {
                _videoScreenView = value;
                if (_videoScreenView != null)
                {
                    _videoScreenView.Visibility = _videoViewVisibility;
                }
            }
        }

        public Visibility VideoViewVisibility
        {
            get { return _videoViewVisibility; }
            set
            {
                _videoViewVisibility = value;
                if (_videoScreenView != null)
                {
                    _videoScreenView.Visibility = value;
                }
            }
        }

        /// <summary>
        /// Made on first use, painting the frames of the manager's video player.
        /// </summary>
        public IVideoPlayerUI VideoFullScreenView
        {
            get
            {
                if (_videoFullScreenView == null)
                {
                    _videoFullScreenView = new VideoFullScreenView();
                    _videoFullScreenView.SetVideoPlayer(_manager.VideoPlayer);
                }
                return _videoFullScreenView;
            }
        }
        #endregion

        #region Events
        public event Action<IMediaPlayControl> Played
        {
            add { _manager.Played += value; }
            remove { _manager.Played -= value; }
        }

        public event Action<IMediaPlayControl> PlayStarted
        {
            add { _manager.PlayStarted += value; }
            remove { _manager.PlayStarted -= value; }
        }

        public event Action<IMediaPlayControl> Paused
        {
            add { _manager.Paused += value; }
            remove { _manager.Paused -= value; }
        }

        public event Action<IMediaPlayControl> Stopped
        {
            add { _manager.Stopped += value; }
            remove { _manager.Stopped -= value; }
        }

        public event Action<IMediaPlayControl> Ended
        {
            add { _manager.Ended += value; }
            remove { _manager.Ended -= value; }
        }

        public event Action<IMediaPlayControl> Closed
        {
            add { _manager.Closed += value; }
            remove { _manager.Closed -= value; }
        }

        public event Action<IMediaPlayControl, Exception> Failed
        {
            add { _manager.Failed += value; }
            remove { _manager.Failed -= value; }
        }

        public event Action<IMediaPlayControl> ProgressUpdated;
        public event Action<IMediaPlayControl, double> VolumeChanged;

        public event Action<IPlayListControl, string> CurrentItemPlayed;
        public event Action<IPlayListControl, string> NextItemPlayed;
        public event Action<IPlayListControl, string> PrevItemPlayed;
        public event Action<IPlayListControl, int, string> SpecificItemPlayed;
        public event Action<IPlayListControl> PlayListProviderChanged;

        public event Action<IPlayerControl, string> DisplayMessageMainChanged;
        public event Action<IPlayerControl, string> DisplayMessageSubChanged;
        public event Action<IPlayerControl, bool> MuteStatusChanged;
        public event Action<IPlayerControl, bool> IsRefreshrequired;
        public event Action<IPlayerControl, RepeatTypeEnum> RepeatTypeChanged;
        #endregion

        public PlayerControl(IPlayManager manager)
        {
            _manager = (MediaPlayManager)manager;
            _manager.Ended += Manager_Ended;

            // The bar's time and slider follow the playing file twice a second.
            _progressTimer = new DispatcherTimer(DispatcherPriority.Background, _manager.Dispatcher);
            _progressTimer.Interval = TimeSpan.FromMilliseconds(500);
            _progressTimer.Tick += ProgressTimer_Tick;
            _progressTimer.Start();
        }

        #region Playback
        /// <summary>
        /// Plays the open file, or first opens the play list's current item when nothing is open.
        /// </summary>
        public void Play()
        {
            InvokePlayButtonEvent();
            BasePlay();
        }

        /// <summary>
        /// Starts the open file as it is, without looking at the play list. Its name is shown
        /// again when the bar cleared it at the file's end or when the manager opened the file
        /// again in another play control (music handed back from a renderer).
        /// </summary>
        public void BasePlay()
        {
            _manager.Play();
            if (Source != null && string.IsNullOrEmpty(DisplayMessageMain))
            {
                DisplayMessageMain = System.IO.Path.GetFileNameWithoutExtension(Source);
            }
        }

        /// <summary>
        /// The play button with nothing open takes the play list's current item.
        /// </summary>
        public void InvokePlayButtonEvent()
        {
            if (Source == null && PlayListProvider != null && PlayListProvider.Total > 0)
            {
                Source = PlayListProvider.Current;
            }
        }

        public void Pause()
        {
            _manager.Pause();
        }

        public void Stop()
        {
            _manager.Stop();
        }

        public void Close()
        {
            _manager.Close();
        }

        public void CloseHandle()
        {
            _manager.CloseHandle();
        }

        /// <summary>
        /// Opens the current file again, stopped, as a handover to another renderer needs. Its
        /// name is shown again, since closing the play control it leaves clears the texts.
        /// </summary>
        public void Open()
        {
            if (Source != null)
            {
                Source = Source;
            }
        }

        public void Seek(TimeSpan position)
        {
            _manager.Seek(position);
        }

        public void ResetMediaPlayControl()
        {
            _manager.Reset();
            UpdateNavigationButtons();
        }
        #endregion

        #region Play list
        /// <summary>
        /// Whether the list goes on after the current item: there are more items, the list
        /// repeats, or the order is shuffled.
        /// </summary>
        public bool IsNextPlayItem()
        {
            PlaylistProviderBase list = PlayListProvider as PlaylistProviderBase;
            return list != null && _manager.HasNextIndex(list.CurrentIndex, list.Total, _repeatType, _playOrderType);
        }

        public void PlayNext()
        {
            PlaylistProviderBase list = PlayListProvider as PlaylistProviderBase;
            if (!IsNextPlayItem())
            {
                return;
            }

            int index = _manager.NextIndex(list.CurrentIndex, list.Total, _repeatType, _playOrderType);
            if (_playOrderType == PlayOrderTypeEnum.Suffle)
            {
                PlayItem(list, index, SpecificItemPlayed);
                return;
            }

            PlayItem(list, index, NextItemPlayed);
        }

        /// <summary>
        /// The first item goes back to the last only when the list repeats.
        /// </summary>
        public void PlayPrev()
        {
            PlaylistProviderBase list = PlayListProvider as PlaylistProviderBase;
            int index = (list != null) ? _manager.PrevIndex(list.CurrentIndex, list.Total, _repeatType) : -1;
            if (index < 0)
            {
                return;
            }

            PlayItem(list, index, PrevItemPlayed);
        }

        private void PlayItem(PlaylistProviderBase list, int index, Action<IPlayListControl, string> itemPlayed)
        {
            list.CurrentIndex = index;
            Source = list.Current;
            BasePlay();
            if (itemPlayed != null)
            {
                itemPlayed(this, list.Current);
            }
        }

        private void PlayItem(PlaylistProviderBase list, int index, Action<IPlayListControl, int, string> itemPlayed)
        {
            list.CurrentIndex = index;
            Source = list.Current;
            BasePlay();
            if (itemPlayed != null)
            {
                itemPlayed(this, index, list.Current);
            }
        }

        /// <summary>
        /// At the end of a file: the same file again when one item repeats, else the next item
        /// when the list goes on, else a stop, so that the bar clears its play state. This runs
        /// after every listener has seen the end, so the media bar still sees the ended item in
        /// its own Ended handler.
        /// </summary>
        private void Manager_Ended(IMediaPlayControl control)
        {
            _manager.Dispatcher.BeginInvoke((Action)PlayAfterEnd);
        }

        private void PlayAfterEnd()
        {
            if (_repeatType == RepeatTypeEnum.OneSong)
            {
                BasePlay();
                if (CurrentItemPlayed != null)
                {
                    CurrentItemPlayed(this, Source);
                }
            }
            else if (IsNextPlayItem())
            {
                PlayNext();
            }
            else
            {
                Stop();
            }
        }

        private void UpdateNavigationButtons()
        {
            PlaylistProviderBase list = PlayListProvider as PlaylistProviderBase;
            _isEnableNextButton = IsNextPlayItem();
            _isEnablePrevButton = list != null && _manager.PrevIndex(list.CurrentIndex, list.Total, _repeatType) >= 0;
        }
        #endregion

        #region Private
        private void ProgressTimer_Tick(object sender, EventArgs e)
        {
            if (_manager.State == PlayStates.Playing && ProgressUpdated != null)
            {
                ProgressUpdated(_manager.CurrentPlayControl);
            }
        }

        public void Dispose()
        {
            _progressTimer.Stop();
            _progressTimer.Tick -= ProgressTimer_Tick;
            _manager.Ended -= Manager_Ended;
            _manager.Reset();
        }
        #endregion
    }
}
