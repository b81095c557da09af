/*
 * Tests of the device centre's phone events (Kies.Common.DeviceService.DeviceCenterBase, the part
 * of DeviceCenter that loads without WPF) over the stand-in phone of stubs/DevicePhone, and of
 * what the pages read from the phone's device helper: the formats the host accepts, the key a
 * file event carries, the report of a failed delete and the card's coming and going.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Threading;
using DevicePhone;
using Kies.Common.DeviceService;
using Kies.Common.Metadata;
using Kies.Interface.Device;
using Kies.Interface.MainUI;
using Kies.Interface.Multimedia;
using Kies.MainFrame;
using Xunit;

namespace Kies.Tests
{
    public class DeviceCenterTests : IDisposable
    {
        private const int WaitTime = 5000;

        private readonly string _folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly DeviceCenterBase _center;
        private readonly ManualResetEvent _connected = new ManualResetEvent(false);
        private IDeviceHelper _helper;

        public DeviceCenterTests()
        {
            Directory.CreateDirectory(_folder);
            File.WriteAllText(Path.Combine(_folder, StandInPhone.InfoFileName), "ModelName=GT-TEST");
            Environment.SetEnvironmentVariable(PhoneService.FolderVariable, _folder);

            // Without a context the centre raises its events on the device service's thread.
            _center = new DeviceCenterBase(new FileFormat(), null);
            _center.OnDeviceConnected += helper =>
            {
                _helper = helper;
                _connected.Set();
            };
        }

        public void Dispose()
        {
            _center.Dispose();
            _connected.Dispose();
            if (Directory.Exists(_folder))
                Directory.Delete(_folder, true);
        }

        [Fact]
        public void PhoneFolderRaisesConnectAndItsRemovalDisconnect()
        {
            using (ManualResetEvent disconnected = new ManualResetEvent(false))
            {
                IDeviceHelper disconnectedHelper = null;
                _center.OnDeviceDisconnected += helper =>
                {
                    disconnectedHelper = helper;
                    disconnected.Set();
                };

                Assert.True(_connected.WaitOne(WaitTime));
                Assert.Equal("GT-TEST", _helper.Device.ModelName);
                Assert.Same(_helper, _center.GetDeviceHelper(Assert.Single(_center.GetConnectedDeviceList())));

                Directory.Delete(_folder, true);

                Assert.True(disconnected.WaitOne(WaitTime));
                Assert.Same(_helper, disconnectedHelper);
                Assert.Empty(_center.GetConnectedDeviceList());
            }
        }

        [Fact]
        public void HostAcceptsThePhonesMusicAndPhotoFormats()
        {
            Assert.True(_connected.WaitOne(WaitTime));
            // The host's constructor needs the WPF application; the format check uses none of it.
            KiesPluginHost host = (KiesPluginHost)FormatterServices.GetUninitializedObject(typeof(KiesPluginHost));

            foreach (string file in new[] { "a.mp3", "a.wma", "a.wav", "a.flac", "a.jpg", "a.jpeg", "a.bmp", "a.png", "a.gif" })
            {
                EMediaType type;
                Assert.True(host.CheckSupportedMediaType(_helper, file, out type), file);
            }
        }

        [Fact]
        public void DeletedFileEventCarriesTheListedKey()
        {
            Directory.CreateDirectory(Path.Combine(_folder, "Music"));
            File.WriteAllText(Path.Combine(_folder, "Music", "a.mp3"), "a");
            Assert.True(_connected.WaitOne(WaitTime));
            IDeviceConnectionInfo memory = _helper.Device.DeviceConnectionList[0];

            FileInfo_ listed = null;
            using (ManualResetEvent loaded = new ManualResetEvent(false))
            {
                _helper.ListAllFiles(memory, EContentsType.Music, info =>
                {
                    if (info.Status == CallStatus.Progress)
                        listed = info.FileInfo;
                    else if (info.Status == CallStatus.LOAD_COMPLETED)
                        loaded.Set();
                    return true;
                });
                Assert.True(loaded.WaitOne(WaitTime));
            }

            using (ManualResetEvent deleted = new ManualResetEvent(false))
            using (ManualResetEvent fileEvent = new ManualResetEvent(false))
            {
                FileServiceEventArgs direct = null;
                FileServiceEventArgs service = null;
                _center.OnDirectDeleted += (sender, e) =>
                {
                    direct = e;
                    deleted.Set();
                };
                _helper.FileEvent += (sender, e) =>
                {
                    service = e;
                    fileEvent.Set();
                };

                File.Delete(listed.Path);

                // The page finds the row by PUOID and memory, or by path and memory.
                Assert.True(deleted.WaitOne(WaitTime));
                Assert.Equal(listed.PUOID, direct.FileInfo.PUOID);
                Assert.Same(memory, direct.FileInfo.ConInfo);
                Assert.True(fileEvent.WaitOne(WaitTime));
                Assert.Equal(EventMode.Delete, service.EventMode);
                Assert.Equal(listed.Path, service.FileInfo.Path);
                Assert.Same(memory, service.FileInfo.ConInfo);
            }
        }

        [Fact]
        public void FailedDeleteIsReportedForRetry()
        {
            Assert.True(_connected.WaitOne(WaitTime));
            IDeviceConnectionInfo memory = _helper.Device.DeviceConnectionList[0];
            ITaskProvider provider = new TaskProvider();
            provider.Max = 1;
            List<CallbackInfo> reports = new List<CallbackInfo>();

            using (ManualResetEvent ended = new ManualResetEvent(false))
            {
                // A file of the system's that no one may delete.
                _helper.Delete(memory, "/proc/version", provider, info =>
                {
                    reports.Add(info);
                    if (info.Status == CallStatus.LOAD_COMPLETED)
                        ended.Set();
                    return true;
                });
                Assert.True(ended.WaitOne(WaitTime));
            }

            // The page retries a file whose end comes with its file, its task and an error other
            // than None, WRONG_PATH and PROHIBIT (which it takes for removed).
            CallbackInfo end = reports[reports.Count - 1];
            Assert.Equal("/proc/version", end.FileInfo.Path);
            Assert.Same(provider, end.Provider);
            Assert.DoesNotContain(end.Error, new[] { CallError.None, CallError.WRONG_PATH, CallError.PROHIBIT });
        }

        [Fact]
        public void CardFolderComingAndGoingAddsAndRemovesTheExternalMemory()
        {
            Assert.True(_connected.WaitOne(WaitTime));
            IDevice device = _helper.Device;

            using (ManualResetEvent added = new ManualResetEvent(false))
            using (ManualResetEvent removed = new ManualResetEvent(false))
            {
                device.AddableConnectionEvent += (sender, e) => added.Set();
                Directory.CreateDirectory(Path.Combine(_folder, StandInPhone.CardFolderName));

                Assert.True(added.WaitOne(WaitTime));
                IDeviceConnectionInfo card = device.DeviceConnectionList[1];
                Assert.Equal(VolumeInfo.External, card.VolumeInfo);
                Assert.True(_helper.IsDriveReady(card));

                DeviceConnectionErrorCode? code = null;
                card.OpenStateEvent += (sender, e) =>
                {
                    code = e.ErrorCode;
                    removed.Set();
                };
                Directory.Delete(Path.Combine(_folder, StandInPhone.CardFolderName));

                Assert.True(removed.WaitOne(WaitTime));
                Assert.Equal(DeviceConnectionErrorCode.InternalDiskRemoval, code);
                Assert.Single(device.DeviceConnectionList);
                long total = 1;
                long free = 1;
                _helper.GetMemorySize(card, ref total, ref free);
                Assert.Equal(0, total);

                // No page listens to a card that was in at connect: its going is told as a change
                // of memories.
                added.Reset();
                Directory.CreateDirectory(Path.Combine(_folder, StandInPhone.CardFolderName));
                Assert.True(added.WaitOne(WaitTime));
                added.Reset();
                Directory.Delete(Path.Combine(_folder, StandInPhone.CardFolderName));
                Assert.True(added.WaitOne(WaitTime));
            }
        }
    }
}
