/*
 * Tests of the helpers in Kies.Plugin.DeviceCommonLib that load without WPF: the list column
 * formatting and the background sync job.
 */
using System.Globalization;
using System.Threading;
using Kies.Interface.Device;
using Kies.Plugin.DeviceCommonLib;
using Xunit;

namespace Kies.Tests
{
    public class DeviceCommonLibTests
    {
        [Fact]
        public void GetPlayLengthShowsMinutesBelowOneHourAndHoursFromOneHour()
        {
            // Zero seconds gives an empty string, not 00:00.
            Assert.Equal(string.Empty, Kies.Plugin.DeviceCommonLib.Util.GetPlayLength(0));
            Assert.Equal("59:59", Kies.Plugin.DeviceCommonLib.Util.GetPlayLength(3599));
            // 3599 s is the last value shown as minutes and seconds; at 3600 hours appear.
            Assert.Equal("01:00:00", Kies.Plugin.DeviceCommonLib.Util.GetPlayLength(3600));
            // 3725 = 3600 + 2 × 60 + 5, so one hour, two minutes and five seconds.
            Assert.Equal("01:02:05", Kies.Plugin.DeviceCommonLib.Util.GetPlayLength(3725));
        }

        [Fact]
        public void GetFileSizePicksTheLargestUnitThatIsAtLeastOne()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // Invariant culture makes the decimal separator a dot; the finally puts the test
            // thread's culture back.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                Assert.Equal(string.Empty, Kies.Plugin.DeviceCommonLib.Util.GetFileSize(0));
                // 1023 stays in bytes; 1024 is the first value shown in KB.
                Assert.Equal("1023 B", Kies.Plugin.DeviceCommonLib.Util.GetFileSize(1023));
                Assert.Equal("1 KB", Kies.Plugin.DeviceCommonLib.Util.GetFileSize(1024));
                // 1536 / 1024 = 1.5.
                Assert.Equal("1.5 KB", Kies.Plugin.DeviceCommonLib.Util.GetFileSize(1536));
                Assert.Equal("1 MB", Kies.Plugin.DeviceCommonLib.Util.GetFileSize(1024 * 1024));
                // 3L keeps the product in long, since 3 × 1024³ is above int.MaxValue.
                Assert.Equal("3 GB", Kies.Plugin.DeviceCommonLib.Util.GetFileSize(3L * 1024 * 1024 * 1024));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void SyncJobRunsBeginFuncInTheBackgroundWithItsParameter()
        {
            object parameter = new object();
            object received = null;
            string threadName = null;
            bool isBackground = false;
            ManualResetEvent done = new ManualResetEvent(false);
            SyncJob job = new SyncJob();
            job.Parameter = parameter;
            IDeviceJob deviceJob = job;
            deviceJob.DeviceName = "Phone";
            deviceJob.BeginFunc = arg =>
            {
                received = arg;
                threadName = Thread.CurrentThread.Name;
                isBackground = Thread.CurrentThread.IsBackground;
                done.Set();
            };

            deviceJob.Begin();

            // done is set after the three captured values are written, so they are read only once
            // the job has filled them.
            Assert.True(done.WaitOne(5000));
            Assert.Same(parameter, received);
            // BeginFunc ran on a background thread named after DeviceName and got the job's
            // Parameter.
            Assert.Equal("Phone", threadName);
            Assert.True(isBackground);
        }
    }
}
