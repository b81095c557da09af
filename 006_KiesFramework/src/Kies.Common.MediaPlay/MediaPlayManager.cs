/*
 * Drives the playback behind the player bar. It keeps the play list and the play state, says where
 * the list goes next (by the repeat and the order), picks the play control for each file (while a
 * renderer of the network is the Play-To target, the play-to adaptor; otherwise by its media type:
 * video files go to the video adaptor, everything else to the music adaptor) and passes the
 * control's events on, after noting the state they mean.
 */
using System;
using System.Windows.Threading;
using Kies.Common.MediaPlay.Video;
using Kies.Interface.AllShare;
using Kies.Interface.Framework;
using Kies.Interface.Multimedia;
using Kies.Interface.Multimedia.MediaPlay;

namespace Kies.Common.MediaPlay
{
    public class MediaPlayManager : IPlayManager
    {
        #region Variables & Properties
        private readonly Dispatcher _dispatcher;

        private readonly IPluginHost _host;

        private readonly Random _random = new Random();

        private BassPlayerAdaptor _musicPlayer;

        private VideoPlayerAdaptor _videoPlayer;

        private AllSharePlayToAdaptor _playToPlayer;

        private MediaPlayerAdaptor _current;

        private double _volume = 0.5;

        private bool _isMuted;

        public event Action<IMediaPlayControl> Played;
        public event Action<IMediaPlayControl> PlayStarted;
        public event Action<IMediaPlayControl> Paused;
        public event Action<IMediaPlayControl> Stopped;
        public event Action<IMediaPlayControl> Ended;
        public event Action<IMediaPlayControl> Closed;
        public event Action<IMediaPlayControl, Exception> Failed;

        public Dispatcher Dispatcher
        {
            get { return _dispatcher; }
        }

        /// <summary>
        /// Made on first use; the video view paints its frames.
        /// </summary>
        public VideoPlayerAdaptor VideoPlayer
        {
            get
            {
                if (_videoPlayer == null)
                {
                    _videoPlayer = new VideoPlayerAdaptor(_dispatcher);
                    Hook(_videoPlayer);
                }
                return _videoPlayer;
            }
        }

        private BassPlayerAdaptor MusicPlayer
        {
            get
            {
                if (_musicPlayer == null)
                {
                    _musicPlayer = new BassPlayerAdaptor(_dispatcher);
                    Hook(_musicPlayer);
                }
                return _musicPlayer;
            }
        }

        private AllSharePlayToAdaptor PlayToPlayer
        {
            get
            {
                if (_playToPlayer == null)
                {
                    _playToPlayer = new AllSharePlayToAdaptor(_dispatcher, _host.AllShareCenter);
                    Hook(_playToPlayer);
                }
                return _playToPlayer;
            }
        }

        /// <summary>
        /// The control of the open file; null before the first file and after Reset.
        /// </summary>
        public MediaPlayerAdaptor CurrentPlayControl
        {
            get { return _current; }
        }

        public string Source
        {
            get { return _current != null ? _current.Source : null; }
        }

        public EMediaType MediaType { get; private set; }

        public PlayStates State { get; private set; }

        /// <summary>
        /// Playing or paused: a file is under way.
        /// </summary>
        public bool IsPlaying
        {
            get { return State == PlayStates.Playing || State == PlayStates.Paused; }
        }

        public IPlaylistProvider PlayList { get; set; }

        /// <summary>
        /// Kept here and given to every control that opens a file, so music and video share it.
        /// </summary>
        public double Volume
        {
            get { return _volume; }
            set
            {
                _volume = value;
                if (_current != null)
                {
                    _current.Volume = value;
                }
            }
        }

        public bool IsMuted
        {
            get { return _isMuted; }
            set
            {
                _isMuted = value;
                if (_current != null)
                {
                    _current.IsMuted = value;
                }
            }
        }
        #endregion

        public MediaPlayManager(Dispatcher dispatcher, IPluginHost host)
        {
            _dispatcher = dispatcher;
            _host = host;
            State = PlayStates.UNKNOWN;
            MediaType = EMediaType.Unknown;
        }

        #region Playback
        /// <summary>
        /// Opens the file stopped, in the control for the Play-To target or its media type. A
        /// control left for another is closed first.
        /// </summary>
        public void Open(string path)
        {
            EMediaType type = _host.FileFormatManager.RetrieveFileMediaType(path);
            MediaPlayerAdaptor control = ControlFor(type);

            if (_current != null && _current != control && _current.Source != null)
            {
                _current.Close();
            }

            _current = control;
            MediaType = type;
            State = PlayStates.UNKNOWN;
            _current.Volume = _volume;
            _current.IsMuted = _isMuted;
            _current.Open(path);
        }

        /// <summary>
        /// A file opened for another Play-To target than the current one is opened again for it
        /// first.
        /// </summary>
        public void Play()
        {
            if (_current != null && _current.Source != null)
            {
                if (ControlFor(MediaType) != _current)
                {
                    Open(_current.Source);
                }
                _current.Play();
            }
        }

        public void Pause()
        {
            if (_current != null && State == PlayStates.Playing)
            {
                _current.Pause();
            }
        }

        public void Stop()
        {
            if (_current != null && _current.Source != null)
            {
                _current.Stop();
            }
        }

        public void Seek(TimeSpan position)
        {
            if (_current != null)
            {
                _current.Seek(position);
            }
        }

        public void Close()
        {
            if (_current != null && _current.Source != null)
            {
                _current.Close();
            }
        }

        public void CloseHandle()
        {
            if (_current != null)
            {
                _current.CloseHandle();
            }
        }

        /// <summary>
        /// Closes the open file and forgets its control; the next file picks a control again.
        /// </summary>
        public void Reset()
        {
            Close();
            _current = null;
            MediaType = EMediaType.Unknown;
        }
        #endregion

        #region Play list
        /// <summary>
        /// Whether a list of total items goes on after item current: there are more items, the
        /// list repeats, or the order is shuffled.
        /// </summary>
        public bool HasNextIndex(int current, int total, RepeatTypeEnum repeat, PlayOrderTypeEnum order)
        {
            return total > 0
                && (current < total - 1 || repeat == RepeatTypeEnum.All || (order == PlayOrderTypeEnum.Suffle && total > 1));
        }

        /// <summary>
        /// The item played after item current: any item when shuffled, else the next one, or the
        /// first after the last; -1 when the list ends there.
        /// </summary>
        public int NextIndex(int current, int total, RepeatTypeEnum repeat, PlayOrderTypeEnum order)
        {
            if (!HasNextIndex(current, total, repeat, order))
            {
                return -1;
            }

            if (order == PlayOrderTypeEnum.Suffle)
            {
                return _random.Next(total);
            }
            return (current < total - 1) ? current + 1 : 0;
        }

        /// <summary>
        /// The item played before item current; the first item goes back to the last only when
        /// the list repeats, else -1.
        /// </summary>
        public int PrevIndex(int current, int total, RepeatTypeEnum repeat)
        {
            if (total == 0 || (current == 0 && repeat != RepeatTypeEnum.All))
            {
                return -1;
            }
            return (current > 0) ? current - 1 : total - 1;
        }
        #endregion

        #region Private
        private MediaPlayerAdaptor ControlFor(EMediaType type)
        {
            IAllShareDevice target = _host.AllShareCenter.CurrentSelectedDevice;
            if (target != null && !target.IsDummy)
            {
                return PlayToPlayer;
            }
            return ((type & EMediaType.Video) == EMediaType.Video) ? (MediaPlayerAdaptor)VideoPlayer : MusicPlayer;
        }

        private void Hook(MediaPlayerAdaptor control)
        {
            control.Played += Control_Played;
            control.Paused += Control_Paused;
            control.Stopped += Control_Stopped;
            control.Ended += Control_Ended;
            control.Closed += Control_Closed;
            control.PlayStarted += Control_PlayStarted;
            control.Failed += Control_Failed;
        }

        private void Control_Played(IMediaPlayControl control)
        {
            OnStateEvent(control, PlayStates.Playing, Played);
        }

        private void Control_Paused(IMediaPlayControl control)
        {
            OnStateEvent(control, PlayStates.Paused, Paused);
        }

        private void Control_Stopped(IMediaPlayControl control)
        {
            OnStateEvent(control, PlayStates.UNKNOWN, Stopped);
        }

        private void Control_Ended(IMediaPlayControl control)
        {
            OnStateEvent(control, PlayStates.UNKNOWN, Ended);
        }

        private void Control_Closed(IMediaPlayControl control)
        {
            OnStateEvent(control, PlayStates.UNKNOWN, Closed);
        }

        private void Control_PlayStarted(IMediaPlayControl control)
        {
            OnStateEvent(control, State, PlayStarted);
        }

        private void Control_Failed(IMediaPlayControl control, Exception e)
        {
            State = PlayStates.UNKNOWN;
            if (Failed != null)
            {
                Failed(control, e);
            }
        }

        private void OnStateEvent(IMediaPlayControl control, PlayStates state, Action<IMediaPlayControl> handler)
        {
            State = state;
            if (handler != null)
            {
                handler(control);
            }
        }
        #endregion
    }
}
