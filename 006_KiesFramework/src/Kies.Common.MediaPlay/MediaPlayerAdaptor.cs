/*
 * Controls the playback of local files through WPF's own player
 * (System.Windows.Media.MediaPlayer). The player lives on the dispatcher the adaptor is made with;
 * calls from other threads are run there. Every event names the adaptor itself as its sender, and
 * the main window tells music from video playback by the adaptor's type name (BassPlayerAdaptor,
 * Video.VideoPlayerAdaptor). AllSharePlayToAdaptor plays on a renderer of the network instead,
 * keeping only the opening of the file here.
 */
using System;
using System.Windows.Media;
using System.Windows.Threading;
using Kies.Interface.Multimedia.MediaPlay;

namespace Kies.Common.MediaPlay
{
    public abstract class MediaPlayerAdaptor : IMediaPlayControl
    {
        #region Variables & Properties
        private readonly Dispatcher _dispatcher;

        private MediaPlayer _player;

        public event Action<IMediaPlayControl> Played;
        public event Action<IMediaPlayControl> PlayStarted;
        public event Action<IMediaPlayControl> Paused;
        public event Action<IMediaPlayControl> Stopped;
        public event Action<IMediaPlayControl> Ended;
        public event Action<IMediaPlayControl> Closed;
        public event Action<IMediaPlayControl, Exception> Failed;

        /// <summary>
        /// The file that is open, or null when nothing is.
        /// </summary>
        public string Source { get; protected set; }

        /// <summary>
        /// For the video view, which draws this player's frames.
        /// </summary>
        protected MediaPlayer Player
        {
            get { return _player; }
        }

        public virtual TimeSpan Current
        {
            get { return Invoke(() => _player.Position); }
        }

        /// <summary>
        /// Zero until the open file has been read far enough to know its length.
        /// </summary>
        public TimeSpan Total
        {
            get { return Invoke(() => _player.NaturalDuration.HasTimeSpan ? _player.NaturalDuration.TimeSpan : TimeSpan.Zero); }
        }

        public virtual double Volume
        {
            get { return Invoke(() => _player.Volume); }
            set { Invoke(() => _player.Volume = value); }
        }

        public bool IsMuted
        {
            get { return Invoke(() => _player.IsMuted); }
            set { Invoke(() => _player.IsMuted = value); }
        }
        #endregion

        protected MediaPlayerAdaptor(Dispatcher dispatcher)
        {
            _dispatcher = dispatcher;
            Invoke(() =>
            {
                _player = new MediaPlayer();
                _player.MediaOpened += Player_MediaOpened;
                _player.MediaEnded += Player_MediaEnded;
                _player.MediaFailed += Player_MediaFailed;
                return _player;
            });
        }

        #region Playback
        /// <summary>
        /// Loads the file without starting it.
        /// </summary>
        public virtual void Open(string path)
        {
            Invoke(() =>
            {
                _player.Open(new Uri(path, UriKind.RelativeOrAbsolute));
                return path;
            });
            Source = path;
        }

        public virtual void Play()
        {
            Invoke(() =>
            {
                _player.Play();
                return true;
            });
            Raise(Played);
        }

        public virtual void Pause()
        {
            Invoke(() =>
            {
                _player.Pause();
                return true;
            });
            Raise(Paused);
        }

        /// <summary>
        /// Stops and rewinds; the file stays open.
        /// </summary>
        public virtual void Stop()
        {
            Invoke(() =>
            {
                _player.Stop();
                return true;
            });
            Raise(Stopped);
        }

        public virtual void Seek(TimeSpan position)
        {
            Invoke(() => _player.Position = position);
        }

        public virtual void Close()
        {
            CloseHandle();
            Source = null;
            Raise(Closed);
        }

        /// <summary>
        /// Lets go of the file (so that it can be deleted) without telling the listeners.
        /// </summary>
        public void CloseHandle()
        {
            Invoke(() =>
            {
                _player.Close();
                return true;
            });
        }
        #endregion

        #region Private
        private void Player_MediaOpened(object sender, EventArgs e)
        {
            Raise(PlayStarted);
        }

        private void Player_MediaEnded(object sender, EventArgs e)
        {
            // Rewound, so that the next Play starts the file over.
            _player.Stop();
            Raise(Ended);
        }

        private void Player_MediaFailed(object sender, ExceptionEventArgs e)
        {
            if (Failed != null)
            {
                Failed(this, e.ErrorException);
            }
        }

        private T Invoke<T>(Func<T> action)
        {
            if (_dispatcher.CheckAccess())
            {
                return action();
            }
            return _dispatcher.Invoke(action);
        }

        protected void RaisePlayed()
        {
            Raise(Played);
        }

        protected void RaisePaused()
        {
            Raise(Paused);
        }

        protected void RaiseStopped()
        {
            Raise(Stopped);
        }

        protected void RaiseEnded()
        {
            Raise(Ended);
        }

        private void Raise(Action<IMediaPlayControl> handler)
        {
            if (handler != null)
            {
                handler(this);
            }
        }
        #endregion
    }
}
