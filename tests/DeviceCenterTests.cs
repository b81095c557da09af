/*
 * Tests of the device centre's phone events (Kies.Common.DeviceService.DeviceCenterBase, the part
 * of DeviceCenter that loads without WPF) over the stand-in phone of stubs/DevicePhone.
 */
using System;
using System.IO;
using System.Threading;
using DevicePhone;
using Kies.Common.DeviceService;
using Kies.Common.Metadata;
using Kies.Interface.Device;
using Xunit;

public class DeviceCenterTests
{
    [Fact]
    public void PhoneFolderRaisesConnectAndItsRemovalDisconnect()
    {
        string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, StandInPhone.InfoFileName), "ModelName=GT-TEST");
        Environment.SetEnvironmentVariable(PhoneService.FolderVariable, folder);

        using (ManualResetEvent connected = new ManualResetEvent(false))
        using (ManualResetEvent disconnected = new ManualResetEvent(false))
        // Without a context the centre raises its events on the device service's thread.
        using (DeviceCenterBase center = new DeviceCenterBase(new FileFormat(), null))
        {
            IDeviceHelper connectedHelper = null;
            IDeviceHelper disconnectedHelper = null;
            center.OnDeviceConnected += helper => { connectedHelper = helper; connected.Set(); };
            center.OnDeviceDisconnected += helper => { disconnectedHelper = helper; disconnected.Set(); };

            Assert.True(connected.WaitOne(5000));
            Assert.Equal("GT-TEST", connectedHelper.Device.ModelName);
            Assert.Same(connectedHelper, center.GetDeviceHelper(Assert.Single(center.GetConnectedDeviceList())));

            Directory.Delete(folder, true);

            Assert.True(disconnected.WaitOne(5000));
            Assert.Same(connectedHelper, disconnectedHelper);
            Assert.Empty(center.GetConnectedDeviceList());
        }
    }
}
