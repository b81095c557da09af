/*
 * Controls the playback of files that play on a renderer of the network (Play To).
 * MediaPlayManager picks it while a renderer other than this PC is the target of AllShareCenter.
 * The file is opened here only to learn its length; the renderer is told what to play and from
 * which second. A pause stops the renderer and keeps the position, so the next play goes on from
 * there; the position is counted by the clock while the renderer plays. A renderer that stops by
 * itself has come to the end of the file. The main window knows this control by its type name.
 */
using System;
using System.Windows.Threading;
using Kies.Interface.AllShare;

namespace Kies.Common.MediaPlay
{
    public class AllSharePlayToAdaptor : MediaPlayerAdaptor
    {
        #region Variables & Properties
        private readonly IAllShareCenter _center;

        private IAllShareDevice _device;

        private TimeSpan _position;

        private DateTime _playedAt;

        private bool _isPlaying;

        public AllSharePlayToAdaptor(Dispatcher dispatcher, IAllShareCenter center)
            : base(dispatcher)
        {
            _center = center;
            _center.CurrentStateChanged += Center_CurrentStateChanged;
        }

        public override TimeSpan Current
        {
            get { return _isPlaying ? _position + (DateTime.Now - _playedAt) : _position; }
        }

        /// <summary>
        /// Kept here and handed to the renderer while it plays and at each play.
        /// </summary>
        public override double Volume
        {
            get { return base.Volume; }
            set
            {
                base.Volume = value;
                if (_isPlaying)
                {
                    _device.Volume = value;
                }
            }
        }
        #endregion

        #region Playback
        public override void Open(string path)
        {
            StopRenderer();
            _position = TimeSpan.Zero;
            base.Open(path);
        }

        /// <summary>
        /// The file goes to the target from the kept position, unless the target already plays
        /// it (the bar hands playback over that way): then the position is the target's.
        /// </summary>
        public override void Play()
        {
            _device = _center.CurrentSelectedDevice;
            _device.Volume = base.Volume;
            if (_device.CurrentMediaPath != Source || _device.PlayState != AllShareState.PLAY)
            {
                _device.PlayNSeek(Source, (long)_position.TotalSeconds, new AllShareMusicMetaData());
            }
            else
            {
                _position = _device.Position;
            }
            _playedAt = DateTime.Now;
            _isPlaying = true;
            RaisePlayed();
        }

        public override void Pause()
        {
            _position = Current;
            StopRenderer();
            RaisePaused();
        }

        public override void Stop()
        {
            StopRenderer();
            _position = TimeSpan.Zero;
            RaiseStopped();
        }

        public override void Seek(TimeSpan position)
        {
            _position = position;
            if (_isPlaying)
            {
                _device.PlayNSeek(Source, (long)position.TotalSeconds, new AllShareMusicMetaData());
                _playedAt = DateTime.Now;
            }
        }

        public override void Close()
        {
            StopRenderer();
            base.Close();
        }
        #endregion

        #region Private
        private void StopRenderer()
        {
            if (_isPlaying)
            {
                _isPlaying = false;
                _device.StopMedia();
            }
        }

        private void Center_CurrentStateChanged(AllShareState state)
        {
            if (_isPlaying && state == AllShareState.STOP && _center.CurrentSelectedDevice == _device)
            {
                _isPlaying = false;
                _position = TimeSpan.Zero;
                RaiseEnded();
            }
        }
        #endregion
    }
}
