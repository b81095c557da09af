/*
 * Tests of the add-on download (Kies.Common.Util.WebDownloader), which takes its server's address
 * from the settings.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Kies.Common.Util;
using Xunit;

namespace Kies.Tests
{
    /// <summary>
    /// Checks that WebDownloader refuses to start while the ServerURL setting is absent. With the
    /// setting present, it must send an HTTP GET for its first file to that server. A loopback
    /// listener receives the request, and the test reads only its first line. The SettingsTest base
    /// puts the earlier ServerURL back afterward.
    /// </summary>
    public class WebDownloaderTests : SettingsTest
    {
        [Fact]
        public void DownloadAsksTheServerForTheFirstFileAndNothingStartsWithoutAnAddress()
        {
            WebDownloader downloader = new WebDownloader(null);
            // Port 0 lets the operating system pick a free port, which is read back from
            // LocalEndpoint when the address is built.
            TcpListener server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            try
            {
                // Passing null removes the setting, so no server address can be found.
                Set("ServerURL", null);
                Assert.False(downloader.StartDownloadFiles(WebDownloader.KIES_APPID_TYPE));
                Assert.False(downloader.IsBusy);

                Set("ServerURL", "http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port + "/update/");
                Assert.True(downloader.StartDownloadFiles(WebDownloader.KIES_APPID_TYPE));
                IAsyncResult request = server.BeginAcceptTcpClient(null, null);
                // The wait is capped at five seconds, so a downloader that never connects fails
                // the test instead of hanging it.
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
}
