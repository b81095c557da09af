/*
 * Plays on a renderer of the network (the stand-in renderer of stubs/MediaRenderer) for its entry
 * in AllShareCenter's target list. Playing sends the file and the second to start from to the
 * renderer; the centre is told about every change of the renderer's state.
 */
using System;
using Kies.Interface.AllShare;
using MediaRenderer;

namespace Kies.Common.AllShare
{
    /// <summary>
    /// Turns one renderer found on the network into an entry of the centre's target list, reading
    /// its name, state, position and volume from the renderer on each access and passing play and
    /// stop straight to it. The entry keeps no state of its own except IsSelected. It learns of
    /// state changes only from the renderer's StateChanged event and passes each one to the
    /// centre's callback with itself as the device.
    /// </summary>
    public class RendererDevice : IAllShareDevice
    {
        #region Variables & Properties
        private readonly StandInRenderer _renderer;

        private readonly Action<IAllShareDevice> _stateChanged;

        public RendererDevice(StandInRenderer renderer, Action<IAllShareDevice> stateChanged)
        {
            _renderer = renderer;
            _stateChanged = stateChanged;
            // From here on, each renderer state change reaches the callback, which reads PlayState
            // back through this entry.
            _renderer.StateChanged += Renderer_StateChanged;
        }

        public string DeviceID
        {
            // The centre matches this folder against each search result to keep or drop the entry.
            get { return _renderer.Folder; }
        }

        public string ModelName
        {
            get { return _renderer.Name; }
        }

        public bool IsDummy
        {
            get { return false; }
        }

        public bool IsSelected { get; set; }

        public AllShareState PlayState
        {
            get
            {
                // Only Playing and Stopped have counterparts; any other renderer state reads as
                // EMPTY, so this entry never reports PAUSE.
                switch (_renderer.State)
                {
                    case RendererState.Playing:
                        return AllShareState.PLAY;
                    case RendererState.Stopped:
                        return AllShareState.STOP;
                    default:
                        return AllShareState.EMPTY;
                }
            }
        }

        public string CurrentMediaPath
        {
            get { return _renderer.MediaPath; }
        }

        public TimeSpan Position
        {
            get { return _renderer.Position; }
        }

        public double Volume
        {
            get { return _renderer.Volume; }
            set { _renderer.Volume = value; }
        }
        #endregion

        #region Methods
        public void PlayNSeek(string path, long seconds, AllShareMusicMetaData metadata)
        {
            // Seconds become a TimeSpan, e.g. 90 gives 00:01:30. The metadata is not passed on,
            // and the centre hears of the new state only through the renderer's event.
            _renderer.Play(path, TimeSpan.FromSeconds(seconds));
        }

        public void StopMedia()
        {
            _renderer.Stop();
        }

        private void Renderer_StateChanged(StandInRenderer renderer)
        {
            _stateChanged(this);
        }
        #endregion
    }
}
