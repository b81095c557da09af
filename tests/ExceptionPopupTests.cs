/*
 * Tests of Kies.MainFrame.Popup.ExceptionPopupVM: the record of each crash in the exception log.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using Kies.Interface.Framework;
using Kies.MainFrame.Popup;
using Microsoft.Win32;
using Xunit;

namespace Kies.Tests
{
    /// <summary>
    /// Each test points XDG_CONFIG_HOME at a fresh folder, and Dispose puts the old value back.
    /// </summary>
    public class ExceptionPopupTests : IDisposable
    {
        // Mono takes the application data folder from XDG_CONFIG_HOME: each test logs into its own.
        private readonly string _appData = Path.Combine(Path.GetTempPath(), "window-tests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// May be null; passing null back to SetEnvironmentVariable then removes the variable.
        /// </summary>
        private readonly string _oldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

        /// <summary>
        /// The folder is created before the variable points to it, so the application data folder
        /// exists when the popup writes its log.
        /// </summary>
        public ExceptionPopupTests()
        {
            Directory.CreateDirectory(_appData);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _appData);
        }

        public void Dispose()
        {
            // The variable is restored first, so later code stops resolving into the folder about
            // to be deleted.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _oldConfig);
            // The popup joins the log's path with backslashes, which Mono keeps in the names.
            File.Delete(_appData + "\\Quavilor\\SUABnR\\Log_Exception.log");
            // The inner folder is removed before the outer one. The Exists check keeps this from
            // throwing when a folder was never made or already went with its parent.
            foreach (string folder in new[] { _appData + "\\Quavilor\\SUABnR", _appData + "\\Quavilor" })
            {
                if (Directory.Exists(folder))
                {
                    Directory.Delete(folder, true);
                }
            }
            Directory.Delete(_appData, true);
        }

        // Answers every call on an interface from a function of the member's name.
        private class Fake : RealProxy
        {
            private readonly Func<string, object> _answer;

            public Fake(Type type, Func<string, object> answer) : base(type)
            {
                _answer = answer;
            }

            /// <summary>
            /// Ignores the arguments and returns _answer for the method name with no out
            /// parameters. Property reads arrive as names such as "get_EnvironVar".
            /// </summary>
            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage call = (IMethodCallMessage)msg;
                return new ReturnMessage(_answer(call.MethodName), null, 0, call.LogicalCallContext, call);
            }
        }

        /// <summary>
        /// A host whose EnvironVar answers only IsAutoCrashReport. Every other member of both
        /// interfaces returns null.
        /// </summary>
        private static IPluginHost Host(bool isAutoCrashReport)
        {
            object environVar = new Fake(typeof(IEnvironVar), name => name == "get_IsAutoCrashReport" ? (object)isAutoCrashReport : null).GetTransparentProxy();
            return (IPluginHost)new Fake(typeof(IPluginHost), name => name == "get_EnvironVar" ? environVar : null).GetTransparentProxy();
        }

        [Fact]
        public void EachCrashIsAppendedToTheExceptionLogInUtf16()
        {
            // Builds the same backslash-joined path that the popup writes to.
            string log = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Quavilor\\SUABnR\\Log_Exception.log";

            // Both popups append to one log, and the constructor alone writes the entry.
            ExceptionPopupVM first = new ExceptionPopupVM("first crash", new InvalidOperationException(), Host(false));
            new ExceptionPopupVM("second crash", new InvalidOperationException(), Host(false));

            // Encoding.Unicode is UTF-16 little-endian, the form in which the log is expected to
            // be stored.
            string text = File.ReadAllText(log, Encoding.Unicode);
            // Each entry is a CRLF, then the time text, then " :", then a lone CR, then the
            // message and a CRLF, with the two entries in creation order.
            Assert.Matches("^\r\n.+ :\r first crash\r\n\r\n.+ :\r second crash\r\n$", text);
            // The popup shows the message under the time it happened.
            Assert.Matches("^\\d{4}-\\d\\d-\\d\\d \\d\\d:\\d\\d:\\d\\d\nfirst crash$", first.ExceptionMessage);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void OnlyAutomaticCrashReportingAsksForADescription(bool isAutoCrashReport)
        {
            ExceptionPopupVM vm = new ExceptionPopupVM("crash", new InvalidOperationException(), Host(isAutoCrashReport));

            // The description request appears in Message exactly when automatic reporting is on.
            Assert.Equal(isAutoCrashReport, vm.Message.Contains("Reproduction steps"));
        }

        [Fact]
        public void TheClientInfoPostEndsWithTheClosingBoundary()
        {
            // Port 0 lets the system pick a free port. The listener is stopped at once so that
            // HttpListener can take that port.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            string address = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            HttpListener server = new HttpListener();
            server.Prefixes.Add(address + "/");
            server.Start();
            // Points the crash-report server setting at the local listener. The old value is kept
            // so that finally can restore it.
            using (RegistryKey settings = Registry.CurrentUser.CreateSubKey(@"Software\Quavilor\SUABnR2.0"))
            {
                object oldUrl = settings.GetValue("CCRServerURL");
                settings.SetValue("CCRServerURL", address);
                try
                {
                    string contentType = null;
                    string body = null;
                    // Accepts a single request, recording its content type and body before closing
                    // the response.
                    server.BeginGetContext(ServeOnePost, null);
                    void ServeOnePost(IAsyncResult result)
                    {
                        HttpListenerContext context = server.EndGetContext(result);
                        contentType = context.Request.ContentType;
                        body = new StreamReader(context.Request.InputStream).ReadToEnd();
                        context.Response.Close();
                    }

                    new ExceptionPopupVM("crash", new InvalidOperationException(), Host(false)).SendClientInfoToCCRServer();

                    // Takes everything after "boundary=" to the end of the header. For example,
                    // "multipart/form-data; boundary=xyz" gives "xyz".
                    string boundary = contentType.Substring(contentType.IndexOf("boundary=") + "boundary=".Length);
                    // The multipart close delimiter is CRLF, "--", the boundary and "--", and here
                    // a final CRLF follows it.
                    Assert.EndsWith("\r\n--" + boundary + "--\r\n", body);
                }
                finally
                {
                    if (oldUrl == null)
                        settings.DeleteValue("CCRServerURL", false);
                    else
                        settings.SetValue("CCRServerURL", oldUrl);
                    server.Close();
                }
            }
        }
    }
}
