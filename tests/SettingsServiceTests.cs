/*
 * Tests of the framework services that read the settings (HKCU\Software\Quavilor\SUABnR2.0) or
 * write under the application data folder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Kies.Common.CRMManager;
using Kies.Common.DBManager;
using Kies.Common.StoreManager;
using Kies.Common.Util;
using Kies.Interface.Framework;
using Kies.Interface.StoreService;
using Kies.Interface.Util;
using Microsoft.Win32;
using Xunit;

// Tests share the process's settings, registry and folders (XDG_CONFIG_HOME under Mono), so
// they run one at a time; these put back what they change.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Kies.Tests
{
    public abstract class SettingsTest : IDisposable
    {
        private readonly Dictionary<string, object> _saved = new Dictionary<string, object>();
        private readonly string _oldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        private readonly string _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        protected SettingsTest()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _folder);
        }

        public void Dispose()
        {
            foreach (KeyValuePair<string, object> value in _saved)
            {
                Set(value.Key, value.Value);
            }
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _oldConfig);
            Directory.Delete(_folder, true);
        }

        // Stores the setting, or removes it for null.
        protected void Set(string name, object value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Quavilor\SUABnR2.0"))
            {
                if (!_saved.ContainsKey(name))
                    _saved[name] = key.GetValue(name);
                if (value == null)
                    key.DeleteValue(name, false);
                else
                    key.SetValue(name, value);
            }
        }
    }

    public class StoreManagerTests
    {
        // A host whose store plug-in takes every message: it keeps the call that reaches it.
        private class Host : RealProxy
        {
            public IMethodCallMessage Call { get; private set; }

            public Host() : base(typeof(IPluginHost))
            {
            }

            public override IMessage Invoke(IMessage msg)
            {
                Call = (IMethodCallMessage)msg;
                return new ReturnMessage(true, null, 0, null, Call);
            }
        }

        [Fact]
        public void MarketingEventGoesToTheStorePluginAndItsAnswerComesBack()
        {
            Host host = new Host();
            StoreManager store = new StoreManager((IPluginHost)host.GetTransparentProxy());
            AStoreMarketingWebEventArgs item = new AStoreMarketingWebEventArgs("KR", "app", "42");

            Assert.Equal(true, store.SendMessageToStorePlugin(StoreType.AStore, item));
            Assert.Equal("SendPluginMessage", host.Call.MethodName);
            Assert.Equal(new object[] { PluginCategoryEnum.STORE, "Kies.Plugin.AStore.AStorePlugin", item }, host.Call.Args);
        }
    }

    public class CRMManagerTests : SettingsTest
    {
        [Fact]
        public void ActionIsPostedToTheAddressAndNothingWithoutOne()
        {
            CRMManager crm = new CRMManager();
            TcpListener server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            try
            {
                Set("CRMServerURL", "http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port + "/crm");
                crm.AddAction(CRM_Category.Installer, InstallerAction.Install_CPU, "x64", true);
                IAsyncResult post = server.BeginAcceptTcpClient(null, null);
                Assert.True(post.AsyncWaitHandle.WaitOne(5000));
                using (TcpClient client = server.EndAcceptTcpClient(post))
                {
                    Assert.Equal("POST /crm HTTP/1.1", new StreamReader(client.GetStream()).ReadLine());
                }

                Set("CRMServerURL", null);
                crm.AddAction(CRM_Category.Installer, InstallerAction.Install_CPU, true);
                Assert.False(server.BeginAcceptTcpClient(null, null).AsyncWaitHandle.WaitOne(1000));
            }
            finally
            {
                server.Stop();
            }
        }
    }

    public class WebDownloaderTests : SettingsTest
    {
        [Fact]
        public void DownloadAsksTheServerForTheFirstFileAndNothingStartsWithoutAnAddress()
        {
            WebDownloader downloader = new WebDownloader(null);
            TcpListener server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            try
            {
                Set("ServerURL", null);
                Assert.False(downloader.StartDownloadFiles(WebDownloader.KIES_APPID_TYPE));
                Assert.False(downloader.IsBusy);

                Set("ServerURL", "http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port + "/update/");
                Assert.True(downloader.StartDownloadFiles(WebDownloader.KIES_APPID_TYPE));
                IAsyncResult request = server.BeginAcceptTcpClient(null, null);
                Assert.True(request.AsyncWaitHandle.WaitOne(5000));
                using (TcpClient client = server.EndAcceptTcpClient(request))
                {
                    Assert.Equal("GET /update/KiesAirMessage.exe HTTP/1.1", new StreamReader(client.GetStream()).ReadLine());
                }
            }
            finally
            {
                // The closed connection ends the download as failed.
                server.Stop();
            }
        }
    }

    public class DeviceMediaDBManagerTests : SettingsTest
    {
        private static DeviceMediaFileInfo Item(string device, string memory, ulong size)
        {
            return new DeviceMediaFileInfo { DeviceSpecificID = device, DeviceFilePath = "/a.jpg", DeviceMemType = memory, fileSize = size };
        }

        [Fact]
        public void RecordIsKeyedByDevicePathAndMemory()
        {
            DeviceMediaDBManager cache = new DeviceMediaDBManager(new DBManager());
            cache.AddDeviceMediaFileItem(Item("phone1", "0", 1));
            cache.AddDeviceMediaFileItem(Item("phone1", "1", 2));
            cache.AddDeviceMediaFileItem(Item("phone2", "0", 3));
            cache.AddDeviceMediaFileItem(Item("phone1", "0", 4));
            cache.DeleteDeviceMediaFileItem("phone2", "/a.jpg", "0");

            Assert.Equal(4UL, cache.GetDataRowFromDB("phone1", "/a.jpg", "0")["FileSize"]);
            Assert.Null(cache.GetDataRowFromDB("phone2", "/a.jpg", "0"));
            // The device's copy keeps the key that the pages find records by.
            DataTable table = cache.GetSpecificIDTable("phone1");
            Assert.Equal(2, table.Rows.Count);
            Assert.Equal(2UL, table.Rows.Find(new object[] { "phone1", "/a.jpg", "1" })["FileSize"]);

            // The cache outlives the program: a new database reads the same records back.
            DeviceMediaDBManager reopened = new DeviceMediaDBManager(new DBManager());
            Assert.Equal(4UL, reopened.GetDataRowFromDB("phone1", "/a.jpg", "0")["FileSize"]);
            Assert.Null(reopened.GetDataRowFromDB("phone2", "/a.jpg", "0"));
        }
    }
}
