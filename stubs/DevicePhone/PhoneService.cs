/*
 * Stand-in for the native device service (the device-manager COM server that
 * 002_ConnectionManagerLib and 004_DeviceSearchLib describe): it does not talk to USB or Wi-Fi.
 * It watches one folder on this machine, named by the environment variable
 * KIES_STANDIN_PHONE_DIR. While the folder exists the stand-in phone is connected, but for a
 * phone that the user closed in the program and Connect has not brought back; when it
 * disappears the phone is disconnected. While a file "phone.lock" lies in the folder the phone
 * is locked; removing the file unlocks it. A folder "Card" in it that comes or goes is a memory
 * card put in or taken out.
 */
using System;
using System.Collections.Generic;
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

        /// <summary>
        /// Folders of the phones that the user closed in the program: such a phone is away, as if
        /// its folder had gone, until Connect brings it back or its folder goes and comes again.
        /// </summary>
        private static readonly HashSet<string> ClosedFolders = new HashSet<string>();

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
                if (!exists)
                    Connect(_folder);
                exists = exists && !IsClosed(_folder);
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

        /// <summary>
        /// The user closed the phone in the program: it goes at once, without Disconnected, and
        /// stays away until Connect.
        /// </summary>
        public void Close()
        {
            lock (this)
            {
                lock (ClosedFolders)
                {
                    ClosedFolders.Add(_folder);
                }
                if (_phone != null)
                {
                    _phone.Dispose();
                    _phone = null;
                }
            }
        }

        /// <summary>
        /// True while the phone of that folder (as KIES_STANDIN_PHONE_DIR names it) is closed.
        /// </summary>
        public static bool IsClosed(string folder)
        {
            lock (ClosedFolders)
            {
                return ClosedFolders.Contains(folder);
            }
        }

        /// <summary>
        /// Brings a closed phone back: the next look connects it as at start.
        /// </summary>
        public static void Connect(string folder)
        {
            lock (ClosedFolders)
            {
                ClosedFolders.Remove(folder);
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
