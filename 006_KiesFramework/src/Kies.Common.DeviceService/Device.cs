/*
 * Stands for a connected stand-in phone as the pages see it. What the phone says about itself
 * comes from its phone.ini (see stubs/DevicePhone); what it does not say is taken from its folder.
 * What the device service reports of it (its kind, how it is connected, whether it is a
 * placeholder) comes from the phone. Its memories are the phone's folder and, while the card is
 * in, the card folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using DevicePhone;
using Kies.Common.DeviceServiceLib.Interface.DeviceManagement;
using Kies.Interface.Device;
using IDevice = Kies.Interface.Device.IDevice;
using IManagedDevice = Kies.Common.DeviceServiceLib.Interface.DeviceManagement.IDevice;

namespace Kies.Common.DeviceService
{
    public class Device : IDevice, IManagedDevice
    {
        // The device's own format names ("_MP3"), one a format; the host strips the '_' and
        // finds the rest in the name of the file's EMediaType, as the file pickers take it for
        // an extension.
        private const string DefaultMusicFormats = "_MP3,_WMA,_WAV,_FLAC,_M4A,_3GA";
        private const string DefaultPhotoFormats = "_JPG,_JPEG,_BMP,_PNG,_GIF";
        private const string DefaultVideoFormats = "_MP4,_M4V,_3GP,_AVI,_WMV,_ASF,_MKV";

        private readonly StandInPhone _phone;
        private readonly Dictionary<string, string> _info;
        private readonly List<IDeviceConnectionInfo> _deviceConnectionList = new List<IDeviceConnectionInfo>();
        private readonly MusicInfo _musicInfo = new MusicInfo();
        private readonly PhotoInfo _photoInfo = new PhotoInfo();
        private readonly VideoInfo _videoInfo = new VideoInfo();
        private readonly PhoneInfoHelper _phoneInfoHelper;
        private bool _isUsedPhoneinfo;
        private DeviceOperation[] _workingOperations = new DeviceOperation[0];

        public event EventHandler AddableConnectionEvent;

        /// <summary>
        /// Raised by Close, when the user ends the connection from the program.
        /// </summary>
        public event Action<Device> Closed;

        public Device(DeviceHelper helper, StandInPhone phone)
        {
            Helper = helper;
            _phone = phone;
            _info = phone.Info;
            _phoneInfoHelper = new PhoneInfoHelper(_info);
            _deviceConnectionList.Add(new DeviceConnectionInfo(this, phone, _info, phone.Root, VolumeInfo.Internal));
            if (phone.HasCard)
                AddCard();

            AddFormats("MusicFormats", DefaultMusicFormats, format => _musicInfo.FormatInfos.Add(new MusicFormatInfo { formatType = format }));
            AddFormats("PhotoFormats", DefaultPhotoFormats, format => _photoInfo.FormatInfos.Add(new PhotoFormatInfo { formatType = format }));
            AddFormats("VideoFormats", DefaultVideoFormats, format => _videoInfo.FormatInfos.Add(new VideoFormatInfo { formatType = format }));
            _videoInfo.videoTrasferOption = GetInfo("VideoTransferOption", string.Empty);
        }

        /// <summary>
        /// A format list given in phone.ini ("MusicFormats=.mp3,.wma", no spaces) is kept whole,
        /// as a comma list; without one, each default format is a single token.
        /// </summary>
        private void AddFormats(string key, string defaultFormats, Action<string> add)
        {
            string formats;
            if (_info.TryGetValue(key, out formats))
            {
                _isUsedPhoneinfo = true;
                add(formats);
            }
            else
            {
                foreach (string format in defaultFormats.Split(','))
                {
                    add(format);
                }
            }
        }

        private string GetInfo(string key, string defaultValue)
        {
            string value;
            return _info.TryGetValue(key, out value) ? value : defaultValue;
        }

        public DeviceHelper Helper { get; private set; }

        public StandInPhone Phone
        {
            get { return _phone; }
        }

        /// <summary>
        /// The phone's internal memory, its folder.
        /// </summary>
        public DeviceConnectionInfo Memory
        {
            get { return (DeviceConnectionInfo)_deviceConnectionList[0]; }
        }

        /// <summary>
        /// The memory that holds a phone path: the card for a path in the card folder while the
        /// card is in, the internal memory otherwise.
        /// </summary>
        public DeviceConnectionInfo GetMemory(string path)
        {
            lock (_deviceConnectionList)
            {
                return _deviceConnectionList.Cast<DeviceConnectionInfo>().LastOrDefault(memory => memory.Contains(path)) ?? Memory;
            }
        }

        #region Card

        /// <summary>
        /// The card was put in: it becomes the phone's external memory.
        /// </summary>
        internal void AddCard()
        {
            lock (_deviceConnectionList)
            {
                _deviceConnectionList.Add(new DeviceConnectionInfo(this, _phone, _info, _phone.CardRoot, VolumeInfo.External));
            }
            if (AddableConnectionEvent != null)
                AddableConnectionEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// The card was taken out: its memory goes and tells the pages so. When no page listens to
        /// the card (one that was in at connect), the change of memories tells them instead.
        /// </summary>
        internal void RemoveCard()
        {
            DeviceConnectionInfo card;
            lock (_deviceConnectionList)
            {
                card = _deviceConnectionList.Cast<DeviceConnectionInfo>().FirstOrDefault(memory => memory.VolumeInfo == VolumeInfo.External);
                _deviceConnectionList.Remove(card);
            }
            bool heard = card != null && card.RaiseRemoved();
            if (!heard && AddableConnectionEvent != null)
                AddableConnectionEvent(this, EventArgs.Empty);
        }

        #endregion

        #region Properties

        public string ModelName
        {
            get { return GetInfo("ModelName", Path.GetFileName(_phone.Root)); }
        }

        public string Platform
        {
            get { return GetInfo("Platform", string.Empty); }
        }

        /// <summary>
        /// A new name is the phone's for as long as it stays connected.
        /// </summary>
        public string DisplayName
        {
            get { return GetInfo("DisplayName", ModelName); }
            set { _info["DisplayName"] = value; }
        }

        public string PhoneNumber
        {
            get { return GetInfo("PhoneNumber", string.Empty); }
        }

        /// <summary>
        /// Serves as the device's ID in the device media database; without one in phone.ini the
        /// phone's folder identifies it.
        /// </summary>
        public string IMEI
        {
            get { return GetInfo("IMEI", _phone.Root); }
        }

        public string Operator
        {
            get { return GetInfo("Operator", string.Empty); }
        }

        public string DCAProgID
        {
            get { return GetInfo("DCAProgID", string.Empty); }
        }

        public DeviceType Type
        {
            get { return (DeviceType)Enum.Parse(typeof(DeviceType), _phone.Type); }
        }

        public DeviceConnectMode DeviceConnectionMode
        {
            get { return (DeviceConnectMode)Enum.Parse(typeof(DeviceConnectMode), _phone.DeviceConnectionMode); }
        }

        public List<IDeviceConnectionInfo> DeviceConnectionList
        {
            get { return _deviceConnectionList; }
        }

        public bool IsDummyDevice
        {
            get { return _phone.IsDummyDevice; }
        }

        public bool IsForeignClassic
        {
            get { return _phone.IsForeignClassic; }
        }

        public MusicInfo MusicInfo
        {
            get { return _musicInfo; }
        }

        public PhotoInfo PhotoInfo
        {
            get { return _photoInfo; }
        }

        public VideoInfo VideoInfo
        {
            get { return _videoInfo; }
        }

        public PhoneInfoHelper PhoneInfoHelper
        {
            get { return _phoneInfoHelper; }
        }

        public bool IsUsedPhoneinfo()
        {
            return _isUsedPhoneinfo;
        }

        /// <summary>
        /// A profile value is the phone.ini key "section.id", for example "Contents.131105=2.1".
        /// </summary>
        public string GetPropertyValueFromProfile(string section, int id)
        {
            return GetInfo(section + "." + id, string.Empty);
        }

        #endregion

        #region Working state

        /// <summary>
        /// The operations of the helper's running job; empty while it is idle.
        /// </summary>
        public DeviceOperation[] WorkingOperations
        {
            set { _workingOperations = value; }
        }

        public bool CheckWorking(DeviceOperation operation)
        {
            return _workingOperations.Contains(operation);
        }

        #endregion

        public void Close(DisconnectionOrigin origin)
        {
            Helper.CancelOperations();
            if (Closed != null)
                Closed(this);
        }
    }
}
