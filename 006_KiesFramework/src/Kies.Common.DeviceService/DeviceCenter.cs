/*
 * Runs the program's device centre. On top of the phones that DeviceCenterBase follows, it watches
 * the PC's optical drives for discs put in and taken out, builds the memory menu of a device and
 * hands a locally chosen firmware file to the phones.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

using Microsoft.Win32;
using Kies.Interface.Device;
using Kies.Interface.Framework;

namespace Kies.Common.DeviceService
{
    public class DeviceCenter : DeviceCenterBase, IDeviceCenter
    {
        public delegate void CDEventhandler(string driveLetter, bool isAudioCD);

        private const int DiscPollInterval = 1000;
        private const string FUSKey = @"HKEY_CURRENT_USER\Software\QUAVILOR\FUS";
        private const string FirmwareFolder = "Firmware";

        private readonly Timer _discTimer;
        // Drives that hold a disc, with whether it is an audio CD.
        private readonly Dictionary<string, bool> _discs = new Dictionary<string, bool>();

        public event CDEventhandler OnDiscInsertedEvent;
        public event CDEventhandler OnDiscEjectedEvent;

        /// <summary>
        /// Made on the UI thread, whose dispatcher then receives the device events.
        /// </summary>
        public DeviceCenter(IPluginHost host)
            : base(host.FileFormatManager, new DispatcherSynchronizationContext())
        {
            _discTimer = new Timer(PollDiscs, null, DiscPollInterval, DiscPollInterval);
        }

        /// <summary>
        /// An audio CD shows its tracks as .cda files; a disc that cannot be read is not one. A
        /// tick that comes while the last one is still running is skipped.
        /// </summary>
        private void PollDiscs(object state)
        {
            if (!Monitor.TryEnter(_discs))
                return;
            try
            {
                List<string> drives = DriveInfo.GetDrives()
                    .Where(drive => drive.DriveType == DriveType.CDRom && drive.IsReady)
                    .Select(drive => drive.Name)
                    .ToList();

                foreach (string drive in drives.Except(_discs.Keys).ToList())
                {
                    bool isAudioCD = false;
                    try
                    {
                        isAudioCD = Directory.GetFiles(drive, "*.cda").Length > 0;
                    }
                    catch (IOException)
                    {
                    }
                    _discs.Add(drive, isAudioCD);
                    Post(() =>
                    {
                        if (OnDiscInsertedEvent != null)
                            OnDiscInsertedEvent(drive.TrimEnd('\\'), isAudioCD);
                    });
                }

                foreach (string drive in _discs.Keys.Except(drives).ToList())
                {
                    bool isAudioCD = _discs[drive];
                    _discs.Remove(drive);
                    Post(() =>
                    {
                        if (OnDiscEjectedEvent != null)
                            OnDiscEjectedEvent(drive.TrimEnd('\\'), isAudioCD);
                    });
                }
            }
            finally
            {
                Monitor.Exit(_discs);
            }
        }

        /// <summary>
        /// One item per memory of the device, named by the memory's volume name.
        /// </summary>
        public ObservableCollection<MenuItem> GetDeviceConnectionMenuItems(IDevice device, ICommand command)
        {
            ObservableCollection<MenuItem> items = new ObservableCollection<MenuItem>();
            foreach (IDeviceConnectionInfo conInfo in device.DeviceConnectionList)
            {
                items.Add(new MenuItem { Header = conInfo.DisplayVolumeName, Command = command, CommandParameter = conInfo });
            }
            return items;
        }

        /// <summary>
        /// The factory-mode shortcut leaves LocalTest="true" and the chosen file in LocalBinary
        /// under HKCU\Software\QUAVILOR\FUS. A stand-in phone installs firmware by taking the file
        /// into its Firmware folder; once handed over, the request is cleared.
        /// </summary>
        public void DofUSLocalPopUpCheckEvent()
        {
            string binary = Registry.GetValue(FUSKey, "LocalBinary", null) as string;
            if (Registry.GetValue(FUSKey, "LocalTest", null) as string != "true" || !File.Exists(binary))
                return;

            foreach (Device device in GetConnectedDeviceList())
            {
                device.Phone.Import(binary, FirmwareFolder, true);
            }
            Registry.SetValue(FUSKey, "LocalTest", "false");
        }

        public override void Dispose()
        {
            _discTimer.Dispose();
            base.Dispose();
        }
    }
}
