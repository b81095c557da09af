/*
 * Tests of DeviceHelper's file jobs on a stand-in phone.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DevicePhone;
using Kies.Common.DeviceService;
using Kies.Common.Metadata;
using Kies.Interface.Device;
using Kies.Interface.Multimedia;
using Xunit;

namespace Kies.Tests
{
    /// <summary>
    /// Each test gets a temp root with a pc folder and a phone folder, and a DeviceHelper over a
    /// StandInPhone rooted at the phone folder; results are checked both in the reports and on
    /// disk.
    /// </summary>
    public class DeviceHelperTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly string _pc;
        private readonly StandInPhone _phone;
        private readonly DeviceHelper _helper;
        private readonly IDeviceConnectionInfo _memory;

        public DeviceHelperTests()
        {
            _pc = Path.Combine(_root, "pc");
            _phone = new StandInPhone(Directory.CreateDirectory(Path.Combine(_root, "phone")).FullName);
            _helper = new DeviceHelper(_phone, new FileFormat(), null);
            // Index 0 is the phone folder's own memory.
            _memory = _helper.Device.DeviceConnectionList[0];
        }

        public void Dispose()
        {
            _phone.Dispose();
            Directory.Delete(_root, true);
        }

        private static string Write(string folder, string name)
        {
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, name), "x");
            // Returns the full path, used as a transfer source or an expected value.
            return Path.Combine(folder, name);
        }

        // Runs a job; its reports, up to one of the given status.
        internal static List<CallbackInfo> Run(Action<ExecCallback> job, CallStatus last)
        {
            List<CallbackInfo> reports = new List<CallbackInfo>();
            using (ManualResetEvent done = new ManualResetEvent(false))
            {
                // Every report is kept; done is set at the first one with the given status, and
                // later ones are not waited for.
                job(info => { reports.Add(info); if (info.Status == last) done.Set(); return true; });
                Assert.True(done.WaitOne(5000));
            }
            return reports;
        }

        [Fact]
        public void TransferToDeviceSortsByKindAndKeepsWhatIsThere()
        {
            // The four kinds land in four folders; the upper-case JPG shows the extension check
            // ignores case.
            string[] files = { Write(_pc, "a.mp3"), Write(_pc, "b.JPG"), Write(_pc, "c.epub"), Write(_pc, "d.txt") };

            List<CallbackInfo> first = Run(cb => _helper.TransferToDevice(new TransferDeviceASyncParam(_memory, files, cb), TransferDeviceASyncFlag.PC2Device), CallStatus.LOAD_COMPLETED);
            // The PC copy changes before the second transfer, so the phone's copy shows whether it
            // was overwritten.
            File.WriteAllText(files[0], "new");
            List<CallbackInfo> again = Run(cb => _helper.TransferToDevice(new TransferDeviceASyncParam(_memory, files, cb), TransferDeviceASyncFlag.PC2Device), CallStatus.LOAD_COMPLETED);

            Assert.All(first, info => Assert.Equal(CallError.None, info.Error));
            Assert.All(new[] { "Music/a.mp3", "Pictures/b.JPG", "Ebook/import/c.epub", "Download/d.txt" }, path => Assert.True(File.Exists(Path.Combine(_phone.Root, path))));
            Assert.Equal("x", File.ReadAllText(Path.Combine(_phone.Root, "Music", "a.mp3")));
            // Five reports, the last being LOAD_COMPLETED, and every one, the end included,
            // carries AlreadyExist.
            Assert.Equal(5, again.Count);
            Assert.All(again, info => Assert.Equal(CallError.AlreadyExist, info.Error));
        }

        [Fact]
        public void RefusedProtectedFileIsTheCopysEndReportDespiteALaterFailure()
        {
            string mp3 = Write(_pc, "a.mp3");
            string wma = Path.Combine(_pc, "p.wma");
            // The object kind that DRMManagerTests finds to be WMDRM without a licence.
            DRMManagerTests.WriteAsf(wma, "2211B3FB-BD23-11D2-B4B7-00C04FB8BE3B");
            // a.mp3 is copied first, so in the next job it already exists and fails after the
            // protected file.
            Run(cb => _helper.TransferToDevice(new TransferDeviceASyncParam(_memory, new[] { mp3 }, cb), TransferDeviceASyncFlag.PC2Device), CallStatus.LOAD_COMPLETED);

            CallbackInfo end = Run(cb => _helper.TransferToDevice(new TransferDeviceASyncParam(_memory, new[] { wma, mp3 }, cb), TransferDeviceASyncFlag.PC2Device), CallStatus.LOAD_COMPLETED).Last();

            // The end report keeps the protected file's DRM_ERROR rather than the later file's
            // failure.
            Assert.Equal(CallError.DRM_ERROR, end.Error);
            Assert.Equal(wma, end.FileInfo.Path);
        }

        [Fact]
        public void ListingGivesOnlyTheContentTypesFiles()
        {
            Write(Path.Combine(_phone.Root, "Music"), "a.mp3");
            // A music file sits beside the photo to show it is left out of a photo listing.
            string photo = Write(Path.Combine(_phone.Root, "DCIM"), "b.jpg");

            List<CallbackInfo> reports = Run(cb => _helper.ListAllFiles(_memory, EContentsType.Photo, cb), CallStatus.LOAD_COMPLETED);

            // Exactly one Progress report, for the photo.
            Assert.Equal(photo, Assert.Single(reports, info => info.Status == CallStatus.Progress).FileInfo.Path);
        }

        [Fact]
        public void DeleteTakesAPuoidPathAndTellsAMissingFile()
        {
            string file = Write(Path.Combine(_phone.Root, "Music"), "a.mp3");

            // The argument is the text [PUOID]Music/a.mp3 followed by the full path; the helper
            // deletes the file from it.
            List<CallbackInfo> deleted = Run(cb => _helper.Delete(_memory, "[PUOID]Music/a.mp3" + file, null, cb), CallStatus.LOAD_COMPLETED);
            List<CallbackInfo> missing = Run(cb => _helper.Delete(_memory, file, null, cb), CallStatus.LOAD_COMPLETED);

            Assert.False(File.Exists(file));
            // A successful delete reports COMPLETED, then LOAD_COMPLETED.
            Assert.Equal(new[] { CallStatus.COMPLETED, CallStatus.LOAD_COMPLETED }, deleted.Select(info => info.Status).ToArray());
            // With the file gone, the only report is the end, and it carries WRONG_PATH.
            Assert.Equal(CallError.WRONG_PATH, Assert.Single(missing).Error);
        }

        [Fact]
        public void TransferToPCGoesOnPastAMissingFile()
        {
            string photo = Write(Path.Combine(_phone.Root, "DCIM"), "b.jpg");
            // The first entry names a file that is not on the phone.
            DevFileInfo[] files = { new DevFileInfo { devicePath = Path.Combine(_phone.Root, "gone.mp3") }, new DevFileInfo { devicePath = photo } };

            // This job's last report is AllComplete, not LOAD_COMPLETED.
            List<CallbackInfo> reports = Run(cb => _helper.TransferToPC(files, 0, _pc, cb, false), CallStatus.AllComplete);

            // The photo after the missing file is still copied.
            Assert.True(File.Exists(Path.Combine(_pc, "b.jpg")));
            Assert.Equal(CallError.WRONG_PATH, reports[0].Error);
            // The final report carries WRONG_PATH too, though the photo was copied.
            Assert.Equal(CallError.WRONG_PATH, reports.Last().Error);
        }
    }
}
