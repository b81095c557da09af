/*
 * Stand-in for the native device service (the device-manager COM server that
 * 002_ConnectionManagerLib and 004_DeviceSearchLib describe): it does not talk to USB or Wi-Fi.
 * It watches one folder on this machine, named by the environment variable
 * KIES_STANDIN_PHONE_DIR. While the folder exists the stand-in phone is connected; when it
 * disappears the phone is disconnected. While a file "phone.lock" lies in the folder the phone
 * is locked; removing the file unlocks it. A folder "Card" in it that comes or goes is a memory
 * card put in or taken out.
 */
using System;
using System.IO;
using System.Threading;

namespace DevicePhone
{
    public class PhoneService : IDisposable
    {
        /// <summary>
        /// Environment variable that names the folder holding the stand-in phone's storage.
        /// </summary>
        public const string FolderVariable = "KIES_STANDIN_PHONE_DIR";

        private const int PollInterval = 500;

        private readonly string _folder;
        private readonly Timer _timer;
        private StandInPhone _phone;
        private bool _isLocked;
        private bool _hasCard;
        private bool _disposed;

        public event Action<StandInPhone> Connected;
        public event Action<StandInPhone> Disconnected;
        public event Action<StandInPhone> Unlocked;
        public event Action<StandInPhone> CardInserted;
        public event Action<StandInPhone> CardRemoved;

        /// <summary>
        /// Watches the folder named by KIES_STANDIN_PHONE_DIR. Without the setting no phone ever
        /// connects. The first look comes one interval after creation, so the caller can subscribe
        /// first and a phone that is already there is still reported.
        /// </summary>
        public PhoneService()
        {
            _folder = Environment.GetEnvironmentVariable(FolderVariable);
            _timer = new Timer(Poll, null, Timeout.Infinite, Timeout.Infinite);
            _timer.Change(PollInterval, Timeout.Infinite);
        }

        private void Poll(object state)
        {
            lock (this)
            {
                if (_disposed)
                    return;

                bool exists = !string.IsNullOrEmpty(_folder) && Directory.Exists(_folder);
                if (exists && _phone == null)
                {
                    _phone = new StandInPhone(_folder);
                    _isLocked = _phone.IsLocked;
                    _hasCard = _phone.HasCard;
                    if (Connected != null)
                        Connected(_phone);
                }
                else if (!exists && _phone != null)
                {
                    StandInPhone phone = _phone;
                    _phone = null;
                    phone.Dispose();
                    if (Disconnected != null)
                        Disconnected(phone);
                }
                else if (_phone != null && _isLocked != _phone.IsLocked)
                {
                    _isLocked = !_isLocked;
                    if (!_isLocked && Unlocked != null)
                        Unlocked(_phone);
                }

                if (_phone != null && _hasCard != _phone.HasCard)
                {
                    _hasCard = !_hasCard;
                    Action<StandInPhone> handler = _hasCard ? CardInserted : CardRemoved;
                    if (handler != null)
                        handler(_phone);
                }

                // One-shot rescheduling keeps two polls from overlapping.
                _timer.Change(PollInterval, Timeout.Infinite);
            }
        }

        public void Dispose()
        {
            lock (this)
            {
                _disposed = true;
                _timer.Dispose();
                if (_phone != null)
                {
                    _phone.Dispose();
                    _phone = null;
                }
            }
        }
    }
}
