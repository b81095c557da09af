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
using DeviceSearchLib;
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
    /// <summary>
    /// Each test gets a new temp folder that PhoneService is pointed at through an environment
    /// variable, and a DeviceCenterBase that sees the folder as a phone named GT-TEST. Handlers
    /// copy their arguments into fields and set a ManualResetEvent, and the tests wait on these,
    /// since the centre raises its events on another thread.
    /// </summary>
    public class DeviceCenterTests : IDisposable
    {
        /// <summary>
        /// Milliseconds per wait, so a missing event fails its assertion rather than hanging the
        /// run.
        /// </summary>
        private const int WaitTime = 5000;

        /// <summary>
        /// A random name keeps each test's phone folder apart from the others.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly DeviceCenterBase _center;
        private readonly ManualResetEvent _connected = new ManualResetEvent(false);
        private readonly ManualResetEvent _disconnected = new ManualResetEvent(false);
        private readonly ManualResetEvent _loaded = new ManualResetEvent(false);
        private readonly ManualResetEvent _deleted = new ManualResetEvent(false);
        private readonly ManualResetEvent _updated = new ManualResetEvent(false);
        private readonly ManualResetEvent _fileEvent = new ManualResetEvent(false);
        private readonly ManualResetEvent _added = new ManualResetEvent(false);
        private readonly ManualResetEvent _removed = new ManualResetEvent(false);
        private readonly ManualResetEvent _searched = new ManualResetEvent(false);
        /// <summary>
        /// Every report of the helper jobs, in arrival order; a test that runs a second job clears
        /// it first.
        /// </summary>
        private readonly List<CallbackInfo> _reports = new List<CallbackInfo>();
        private IDeviceHelper _helper;
        private IDeviceHelper _disconnectedHelper;
        private FileServiceEventArgs _direct;
        private FileServiceEventArgs _service;
        private string _updatedPath;
        /// <summary>
        /// Nullable, so a code never raised stays null.
        /// </summary>
        private DeviceConnectionErrorCode? _code;
        private SEARCHEDCONNECTIONSTATE _searchedState;
        private string _searchedName;
        private string _searchedAddress;

        public DeviceCenterTests()
        {
            Directory.CreateDirectory(_folder);
            // The info file is in place before the variable is set and the centre built, so the
            // connected phone already has its model name.
            File.WriteAllText(Path.Combine(_folder, StandInPhone.InfoFileName), "ModelName=GT-TEST");
            Environment.SetEnvironmentVariable(PhoneService.FolderVariable, _folder);

            // Without a context the centre raises its events on the device service's thread.
            _center = new DeviceCenterBase(new FileFormat(), null);
            // Subscribed here, at once after construction, so no test misses the connect; the
            // other handlers are added by the tests that need them.
            _center.OnDeviceConnected += Center_OnDeviceConnected;
        }

        public void Dispose()
        {
            _center.Dispose();
            _connected.Dispose();
            _disconnected.Dispose();
            _loaded.Dispose();
            _deleted.Dispose();
            _updated.Dispose();
            _fileEvent.Dispose();
            _added.Dispose();
            _removed.Dispose();
            _searched.Dispose();
            // The disconnect test removes the folder itself, hence the check.
            if (Directory.Exists(_folder))
                Directory.Delete(_folder, true);
        }

        private void Center_OnDeviceConnected(IDeviceHelper helper)
        {
            _helper = helper;
            _connected.Set();
        }

        private void Center_OnDeviceDisconnected(IDeviceHelper helper)
        {
            _disconnectedHelper = helper;
            _disconnected.Set();
        }

        private void Center_OnDirectDeleted(object sender, FileServiceEventArgs e)
        {
            _direct = e;
            _deleted.Set();
        }

        private void Center_OnDirectUpdated(object sender, FileServiceEventArgs e)
        {
            // Only the update for the file the test named counts; updates of any other path leave
            // _updated unset.
            if (e.FileInfo.Path == _updatedPath)
            {
                _direct = e;
                _updated.Set();
            }
        }

        private void Helper_FileEvent(object sender, FileServiceEventArgs e)
        {
            _service = e;
            _fileEvent.Set();
        }

        private void Device_AddableConnectionEvent(object sender, EventArgs e)
        {
            _added.Set();
        }

        private void Card_OpenStateEvent(object sender, DeviceConnectionEventArgs e)
        {
            _code = e.ErrorCode;
            _removed.Set();
        }

        /// <summary>
        /// Keeps every report of a helper's job; its end is LOAD_COMPLETED.
        /// </summary>
        private bool FileReported(CallbackInfo info)
        {
            _reports.Add(info);
            if (info.Status == CallStatus.LOAD_COMPLETED)
                _loaded.Set();
            return true;
        }

        private void Search_SearchDeviceEvent(SEARCHEDMEDIATYPE mediaType, SEARCHEDDEVICETYPE deviceType, SEARCHEDCONNECTIONSTATE state,
            SEARCHEDBTPAIRINGSTATE pairing, string name, string address, int g, int h)
        {
            // Each report overwrites these fields; _searched stays set from the first, and the
            // tests read whatever was written last.
            _searchedState = state;
            _searchedName = name;
            _searchedAddress = address;
            _searched.Set();
        }

        /// <summary>
        /// Searches as File -> Connected Devices does, with a new search each time.
        /// </summary>
        private void Search()
        {
            DeviceSearchServer.DeviceSearch search = new DeviceSearchServer.DeviceSearch();
            search.SearchDeviceEvent += Search_SearchDeviceEvent;
            // Reset before searching, so a set left from an earlier search cannot pass the wait at
            // once.
            _searched.Reset();
            search.SearchDevice();
            Assert.True(_searched.WaitOne(WaitTime));
        }

        [Fact]
        public void PhoneFolderRaisesConnectAndItsRemovalDisconnect()
        {
            _center.OnDeviceDisconnected += Center_OnDeviceDisconnected;

            Assert.True(_connected.WaitOne(WaitTime));
            Assert.Equal("GT-TEST", _helper.Device.ModelName);
            // One device is connected, and looking it up gives back the very helper the connect
            // event carried.
            Assert.Same(_helper, _center.GetDeviceHelper(Assert.Single(_center.GetConnectedDeviceList())));

            // Removing the phone's folder is what disconnects it.
            Directory.Delete(_folder, true);

            Assert.True(_disconnected.WaitOne(WaitTime));
            // The disconnect carries the same helper that the connect gave.
            Assert.Same(_helper, _disconnectedHelper);
            Assert.Empty(_center.GetConnectedDeviceList());
        }

        [Fact]
        public void HostAcceptsThePhonesMusicAndPhotoFormats()
        {
            Assert.True(_connected.WaitOne(WaitTime));
            // The host's constructor needs the WPF application; the format check uses none of it.
            KiesPluginHost host = (KiesPluginHost)FormatterServices.GetUninitializedObject(typeof(KiesPluginHost));

            // The file name is the assert message, so a failure names the extension that was
            // refused.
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
            // Created before waiting on the connect, so the file is already there when the phone
            // is listed.
            File.WriteAllText(Path.Combine(_folder, "Music", "a.mp3"), "a");
            Assert.True(_connected.WaitOne(WaitTime));
            // Index 0 is the phone's own memory; a card, when present, is index 1, as the card
            // tests show.
            IDeviceConnectionInfo memory = _helper.Device.DeviceConnectionList[0];

            _helper.ListAllFiles(memory, EContentsType.Music, FileReported);
            Assert.True(_loaded.WaitOne(WaitTime));
            // The only listed file; its PUOID and path are what the deletion events must carry.
            FileInfo_ listed = _reports[0].FileInfo;

            // Subscribed after the listing, so only the deletion can set _deleted and _fileEvent.
            _center.OnDirectDeleted += Center_OnDirectDeleted;
            _helper.FileEvent += Helper_FileEvent;

            // The file is removed directly, not through the helper.
            File.Delete(listed.Path);

            // The page finds the row by PUOID and memory, or by path and memory.
            Assert.True(_deleted.WaitOne(WaitTime));
            Assert.Equal(listed.PUOID, _direct.FileInfo.PUOID);
            Assert.Same(memory, _direct.FileInfo.ConInfo);
            // The helper's own FileEvent reports the same deletion, by path and memory, as
            // EventMode.Delete.
            Assert.True(_fileEvent.WaitOne(WaitTime));
            Assert.Equal(EventMode.Delete, _service.EventMode);
            Assert.Equal(listed.Path, _service.FileInfo.Path);
            Assert.Same(memory, _service.FileInfo.ConInfo);
        }

        [Fact]
        public void FailedDeleteIsReportedForRetry()
        {
            Assert.True(_connected.WaitOne(WaitTime));
            IDeviceConnectionInfo memory = _helper.Device.DeviceConnectionList[0];
            ITaskProvider provider = new TaskProvider();
            provider.Max = 1;

            // A file of the system's that no one may delete.
            _helper.Delete(memory, "/proc/version", provider, FileReported);
            Assert.True(_loaded.WaitOne(WaitTime));

            // The page retries a file whose end comes with its file, its task and an error other
            // than None, WRONG_PATH and PROHIBIT (which it takes for removed).
            CallbackInfo end = _reports[_reports.Count - 1];
            // The last report is the job's end, and it names the file the delete was asked for.
            Assert.Equal("/proc/version", end.FileInfo.Path);
            Assert.Same(provider, end.Provider);
            Assert.DoesNotContain(end.Error, new[] { CallError.None, CallError.WRONG_PATH, CallError.PROHIBIT });
        }

        [Fact]
        public void CardFolderComingAndGoingAddsAndRemovesTheExternalMemory()
        {
            Assert.True(_connected.WaitOne(WaitTime));
            IDevice device = _helper.Device;

            // Subscribed before the card folder appears, so the add cannot be missed.
            device.AddableConnectionEvent += Device_AddableConnectionEvent;
            Directory.CreateDirectory(Path.Combine(_folder, StandInPhone.CardFolderName));

            Assert.True(_added.WaitOne(WaitTime));
            // The inserted card becomes the phone's second memory.
            IDeviceConnectionInfo card = device.DeviceConnectionList[1];
            Assert.Equal(VolumeInfo.External, card.VolumeInfo);
            Assert.True(_helper.IsDriveReady(card));

            card.OpenStateEvent += Card_OpenStateEvent;
            Directory.Delete(Path.Combine(_folder, StandInPhone.CardFolderName));

            Assert.True(_removed.WaitOne(WaitTime));
            // The card's removal reaches its listeners as InternalDiskRemoval, and the phone is
            // left with its own memory only.
            Assert.Equal(DeviceConnectionErrorCode.InternalDiskRemoval, _code);
            Assert.Single(device.DeviceConnectionList);
            long total = 1;
            long free = 1;
            // Both values start at 1, so the 0 shows the call wrote a total for the removed card.
            _helper.GetMemorySize(card, ref total, ref free);
            Assert.Equal(0, total);

            // No page listens to a card that was in at connect: its going is told as a change
            // of memories.
            _added.Reset();
            Directory.CreateDirectory(Path.Combine(_folder, StandInPhone.CardFolderName));
            Assert.True(_added.WaitOne(WaitTime));
            // Reset before each change, so each wait sees the event of its own change.
            _added.Reset();
            Directory.Delete(Path.Combine(_folder, StandInPhone.CardFolderName));
            Assert.True(_added.WaitOne(WaitTime));
        }

        [Fact]
        public void CopyToTheCardAtTheSamePathHasIdsOfItsOwnThatAChangeCarries()
        {
            Directory.CreateDirectory(Path.Combine(_folder, "Music"));
            // The card folder exists before the connect, so the card is memory 1 from the start.
            Directory.CreateDirectory(Path.Combine(_folder, StandInPhone.CardFolderName));
            File.WriteAllText(Path.Combine(_folder, "Music", "a.mp3"), "a");
            Assert.True(_connected.WaitOne(WaitTime));
            IDeviceConnectionInfo memory = _helper.Device.DeviceConnectionList[0];
            IDeviceConnectionInfo card = _helper.Device.DeviceConnectionList[1];

            _helper.ListAllFiles(memory, EContentsType.Music, FileReported);
            Assert.True(_loaded.WaitOne(WaitTime));
            FileInfo_ listed = _reports[0].FileInfo;

            // A device-to-device copy as the page starts it: the card gets Music/a.mp3 too.
            _reports.Clear();
            // Cleared and reset, so the copy's reports and end are not mixed with the listing's.
            _loaded.Reset();
            _helper.TransferDeviceToDevice(memory, new[] { listed.Path }, card, FileReported, true, true);
            Assert.True(_loaded.WaitOne(WaitTime));
            FileInfo_ copied = _reports[0].FileInfo;
            Assert.Equal(CallError.None, _reports[0].Error);
            // The copy keeps its path relative to the memory, now under the card folder.
            Assert.Equal(Path.Combine(_folder, StandInPhone.CardFolderName, "Music", "a.mp3"), copied.Path);

            // The page keys its rows and the cache by PUOID and finds a changed file's row by
            // object ID.
            Assert.NotEqual(listed.PUOID, copied.PUOID);
            Assert.NotEqual(listed.ObjectID, copied.ObjectID);

            // Set before subscribing, so the handler's filter is ready for the first update.
            _updatedPath = copied.Path;
            _center.OnDirectUpdated += Center_OnDirectUpdated;
            // Changing the copy on the card is what raises the update.
            File.AppendAllText(copied.Path, "b");

            Assert.True(_updated.WaitOne(WaitTime));
            // The update names the copy by its own object ID and the card as its memory.
            Assert.Equal(copied.ObjectID, _direct.FileInfo.ObjectID);
            Assert.Same(card, _direct.FileInfo.ConInfo);
        }

        [Fact]
        public void ClosedPhoneIsOfferedByANewSearchAndConnectBringsItBack()
        {
            Assert.True(_connected.WaitOne(WaitTime));
            // Kept to compare with the helper the reconnect brings.
            IDeviceHelper closed = _helper;
            _center.OnDeviceDisconnected += Center_OnDeviceDisconnected;
            Search();
            // While connected, the search offers the phone in the connected state.
            Assert.Equal(SEARCHEDCONNECTIONSTATE.SEARCHED_CONNECTION_STATE_CONNECTED, _searchedState);

            // The phone node's X.
            _connected.Reset();
            // _connected was reset first, so the wait below is for the reconnect, not the first
            // connect.
            closed.Device.Close(DisconnectionOrigin.USER_MANUAL);
            Assert.True(_disconnected.WaitOne(WaitTime));
            Assert.Empty(_center.GetConnectedDeviceList());

            Search();
            // After closing, the same phone is offered in the MTP state instead of connected.
            Assert.Equal(SEARCHEDCONNECTIONSTATE.SEARCHED_CONNECTION_STATE_MTP, _searchedState);
            // A fresh DeviceSearch connects by the name and address the last search reported.
            new DeviceSearchServer.DeviceSearch().ConnectByName(_searchedName, _searchedAddress);

            Assert.True(_connected.WaitOne(WaitTime));
            // The reconnect brings a new helper, not the closed one.
            Assert.NotSame(closed, _helper);
            Assert.Equal("GT-TEST", _helper.Device.ModelName);
            Assert.Same(_helper, _center.GetDeviceHelper(Assert.Single(_center.GetConnectedDeviceList())));
            Search();
            // Once back, the search shows the phone as connected again.
            Assert.Equal(SEARCHEDCONNECTIONSTATE.SEARCHED_CONNECTION_STATE_CONNECTED, _searchedState);
        }
    }
}
