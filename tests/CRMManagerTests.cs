/*
 * Tests of the usage statistics (Kies.Common.CRMManager.CRMManager), which take their server's
 * address from the settings.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Kies.Common.CRMManager;
using Kies.Interface.Util;
using Xunit;

namespace Kies.Tests
{
    /// <summary>
    /// Set comes from SettingsTest and changes CRMServerURL after the CRMManager is built, so the
    /// test holds only if the manager reads the address when an action is added.
    /// </summary>
    public class CRMManagerTests : SettingsTest
    {
        [Fact]
        public void ActionIsPostedToTheAddressAndNothingWithoutOne()
        {
            CRMManager crm = new CRMManager();
            // Port 0 lets the system choose a free loopback port; the URL is then built from the
            // port actually bound.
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
                    // Only the request line is read: the method, the path taken from the URL and
                    // the protocol version.
                    Assert.Equal("POST /crm HTTP/1.1", new StreamReader(client.GetStream()).ReadLine());
                }

                Set("CRMServerURL", null);
                crm.AddAction(CRM_Category.Installer, InstallerAction.Install_CPU, true);
                // With the address cleared, no connection within one second counts as nothing
                // posted.
                Assert.False(server.BeginAcceptTcpClient(null, null).AsyncWaitHandle.WaitOne(1000));
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
