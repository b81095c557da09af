/*
 * Plays on this PC for two entries of AllShareCenter's target list: the PC itself (IsDummy) and
 * the entry whose choice starts a new search. Playing sends the file to the program's own player;
 * the centre is told about every change of the play state.
 */
using System;
using Kies.Interface.AllShare;
using Kies.Interface.Framework;

namespace Kies.Common.AllShare
{
    public class AllShareDevice : IAllShareDevice
    {
        #region Variables & Properties
        private readonly IPluginHost _host;

        private readonly Action<AllShareDevice> _stateChanged;

        public AllShareDevice(IPluginHost host, string modelName, bool isDummy, Action<AllShareDevice> stateChanged)
        {
            _host = host;
            _stateChanged = stateChanged;
            DeviceID = modelName;
            ModelName = modelName;
            IsDummy = isDummy;
            PlayState = AllShareState.EMPTY;
        }

        public string DeviceID { get; private set; }

        public string ModelName { get; private set; }

        public bool IsDummy { get; private set; }

        public bool IsSelected { get; set; }

        public AllShareState PlayState { get; private set; }

        public string CurrentMediaPath { get; private set; }

        public TimeSpan Position
        {
            get { return _host.Player.CurrentPlayControl.Current; }
        }

        public double Volume
        {
            get { return _host.Player.Volume; }
            set { _host.Player.Volume = value; }
        }
        #endregion

        #region Methods
        public void PlayNSeek(string path, long seconds, AllShareMusicMetaData metadata)
        {
            CurrentMediaPath = path;
            _host.Player.Source = path;
            _host.Player.BasePlay();
            _host.Player.Seek(TimeSpan.FromSeconds(seconds));
            SetPlayState(AllShareState.PLAY);
        }

        public void StopMedia()
        {
            if (PlayState == AllShareState.PLAY || PlayState == AllShareState.PAUSE)
            {
                _host.Player.Stop();
            }
            SetPlayState(AllShareState.STOP);
        }

        private void SetPlayState(AllShareState state)
        {
            PlayState = state;
            _stateChanged(this);
        }
        #endregion
    }
}
