/*
 * Stand-in for a network media renderer (a TV or speaker on the network that the media bar can
 * play to). It is one folder that RendererNetwork finds; the folder's name is the renderer's
 * name. It plays the file it is sent with this machine's own player (WPF's MediaPlayer), from
 * the position it is told, and reports every change of its state. The player is made on the
 * thread of the first play, whose dispatcher then carries the player's events.
 */
using System;
using System.IO;
using System.Windows.Media;

namespace MediaRenderer
{
    /// <summary>
    /// Empty: nothing was sent yet; Playing: a file plays; Stopped: it was stopped or came to
    /// its end.
    /// </summary>
    public enum RendererState
    {
        Empty,
        Playing,
        Stopped
    }

    public class StandInRenderer
    {
        private MediaPlayer _player;

        private TimeSpan _startPosition;

        private DateTime _startedAt;

        private double _volume = 0.5;

        public StandInRenderer(string folder)
        {
            Folder = folder;
            Name = Path.GetFileName(folder);
            State = RendererState.Empty;
        }

        public event Action<StandInRenderer> StateChanged;

        /// <summary>
        /// Tells the renderer apart from the others on the network.
        /// </summary>
        public string Folder { get; private set; }

        public string Name { get; private set; }

        public RendererState State { get; private set; }

        /// <summary>
        /// The file last sent, or null before the first.
        /// </summary>
        public string MediaPath { get; private set; }

        /// <summary>
        /// Where the file plays, counted by the clock from the position it was sent with.
        /// </summary>
        public TimeSpan Position
        {
            get { return State == RendererState.Playing ? _startPosition + (DateTime.Now - _startedAt) : TimeSpan.Zero; }
        }

        /// <summary>
        /// How loud it plays, from 0 to 1; kept for the files sent later.
        /// </summary>
        public double Volume
        {
            get { return _volume; }
            set
            {
                _volume = value;
                if (_player != null)
                {
                    _player.Volume = value;
                }
            }
        }

        /// <summary>
        /// Plays the file from the given position; what played before is dropped.
        /// </summary>
        public void Play(string path, TimeSpan position)
        {
            if (_player == null)
            {
                _player = new MediaPlayer();
                _player.MediaOpened += Player_MediaOpened;
                _player.MediaEnded += Player_MediaEnded;
                _player.MediaFailed += Player_MediaFailed;
                _player.Volume = _volume;
            }

            _startPosition = position;
            _startedAt = DateTime.Now;
            _player.Open(new Uri(path, UriKind.Absolute));
            _player.Play();
            MediaPath = path;
            SetState(RendererState.Playing);
        }

        public void Stop()
        {
            if (_player != null)
            {
                _player.Stop();
                _player.Close();
            }
            SetState(RendererState.Stopped);
        }

        private void Player_MediaOpened(object sender, EventArgs e)
        {
            _player.Position = _startPosition;
        }

        private void Player_MediaEnded(object sender, EventArgs e)
        {
            SetState(RendererState.Stopped);
        }

        private void Player_MediaFailed(object sender, ExceptionEventArgs e)
        {
            SetState(RendererState.Stopped);
        }

        private void SetState(RendererState state)
        {
            State = state;
            if (StateChanged != null)
            {
                StateChanged(this);
            }
        }
    }
}
