/*
 * Stand-in for the web servers that the program talks to: the help page, the update check and
 * the add-on download (KiesAirMessage.exe), the crash-report upload, the usage (CRM) server and the
 * media sharing page. It answers on http://127.0.0.1:<port>/ (18631 unless a port is given) until
 * it is stopped with Ctrl+C, and writes one line per request:
 *   WebServers.exe <files folder> <posts folder> [port]
 * The program finds it through its settings, the registry values under
 * HKCU\Software\Quavilor\SUABnR2.0 (see the README's Start section):
 *   HelpServerURL   http://127.0.0.1:<port>       GET  /help/kies20.jsp?lang=&region=  help page
 *   ServerURL       http://127.0.0.1:<port>       GET  /PluginHostServlet?...          no update
 *                                                  GET  /<file>       a file of the files folder
 *   CCRServerURL    http://127.0.0.1:<port>       POST /crashLog/upload/crashdata/     crash report
 *   CRMServerURL    http://127.0.0.1:<port>/crm   POST /crm                            usage record
 *   AllShareURL     http://127.0.0.1:<port>/allshare GET /allshare                    media sharing page
 * Each crash report and usage record is saved as it came, one file per post in the posts folder.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace WebServers
{
    public static class Program
    {
        private const int DefaultPort = 18631;

        private static string _filesFolder;
        private static string _postsFolder;

        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: WebServers <files folder> <posts folder> [port]");
                return 1;
            }
            _filesFolder = Path.GetFullPath(args[0]);
            _postsFolder = Directory.CreateDirectory(args[1]).FullName;
            int port = (args.Length > 2) ? int.Parse(args[2]) : DefaultPort;
            using (HttpListener listener = new HttpListener())
            {
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                listener.Start();
                Console.WriteLine("Listening on http://127.0.0.1:" + port + "/");
                while (true)
                {
                    HttpListenerContext context = listener.GetContext();
                    try
                    {
                        Answer(context.Request, context.Response);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                    }
                    finally
                    {
                        context.Response.Close();
                    }
                }
            }
        }

        private static void Answer(HttpListenerRequest request, HttpListenerResponse response)
        {
            string path = request.Url.AbsolutePath.TrimEnd('/');
            byte[] body = ReadBody(request);
            Console.WriteLine("{0} {1} ({2} bytes)", request.HttpMethod, request.Url.PathAndQuery, body.Length);

            string file = Path.Combine(_filesFolder, Uri.UnescapeDataString(path.TrimStart('/')));
            if (request.HttpMethod == "GET" && path == "/help/kies20.jsp")
            {
                Write(response, "text/html", Page("Help", "Help for language " + request.QueryString["lang"] + ", region " + request.QueryString["region"] + "."));
            }
            else if (request.HttpMethod == "GET" && path == "/allshare")
            {
                Write(response, "text/html", Page("Media Sharing", "Share media with the devices on your network."));
            }
            else if (request.HttpMethod == "GET" && path == "/PluginHostServlet")
            {
                // The answer names the server that an update would come from; none means no update.
                Write(response, "text/xml", "<PluginHost><Resp><Url></Url></Resp></PluginHost>");
            }
            else if (request.HttpMethod == "POST" && path == "/crashLog/upload/crashdata")
            {
                Save("crashdata", body);
            }
            else if (request.HttpMethod == "POST" && path == "/crm")
            {
                Save("crm", body);
            }
            else if (request.HttpMethod == "GET" && path.Length > 0 && File.Exists(file))
            {
                byte[] data = File.ReadAllBytes(file);
                response.ContentType = "application/octet-stream";
                response.ContentLength64 = data.Length;
                response.OutputStream.Write(data, 0, data.Length);
            }
            else
            {
                response.StatusCode = (int)HttpStatusCode.NotFound;
            }
        }

        private static byte[] ReadBody(HttpListenerRequest request)
        {
            using (MemoryStream body = new MemoryStream())
            {
                request.InputStream.CopyTo(body);
                return body.ToArray();
            }
        }

        /// <summary>
        /// Keeps a post as it came, in a file named by the time it arrived and what it is.
        /// </summary>
        private static void Save(string kind, byte[] body)
        {
            string file = Path.Combine(_postsFolder, DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + "-" + kind + ".txt");
            File.WriteAllBytes(file, body);
            Console.WriteLine("saved " + file);
        }

        private static string Page(string title, string text)
        {
            return "<html><head><title>" + title + "</title></head><body><h1>" + title + "</h1><p>"
                + WebUtility.HtmlEncode(text) + "</p></body></html>";
        }

        private static void Write(HttpListenerResponse response, string contentType, string text)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            response.ContentType = contentType + "; charset=utf-8";
            response.ContentLength64 = data.Length;
            response.OutputStream.Write(data, 0, data.Length);
        }
    }
}
