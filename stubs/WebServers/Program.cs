/*
 * Stand-in for the web servers that the program talks to: the help and notice pages, the update
 * check, the crash-report upload, the usage (CRM) server, the application store and the media
 * sharing page. It answers on http://127.0.0.1:<port>/ (18631 unless a port is given) until it is
 * stopped with Ctrl+C, and writes one line per request. The program finds it through its
 * settings, the registry values under HKCU\Software\Quavilor\SUABnR2.0 (see the README's Start
 * section):
 *   HelpServerURL   http://127.0.0.1:<port>       GET  /help/kies20.jsp?lang=&region=  help page
 *                                                  GET  /notice                         notice page
 *   ServerURL       http://127.0.0.1:<port>       GET  /PluginHostServlet?...          no update
 *   CCRServerURL    http://127.0.0.1:<port>       POST /crashLog/upload/crashdata/     crash report
 *   CRMServerURL    http://127.0.0.1:<port>/crm   POST /crm                            usage record
 *   StoreServerURL  http://127.0.0.1:<port>       GET  /<store>/purchase?...           "unpaid"
 *   AllShareURL     http://127.0.0.1:<port>/allshare GET /allshare                    media sharing page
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

        public static void Main(string[] args)
        {
            int port = (args.Length > 0) ? int.Parse(args[0]) : DefaultPort;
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
            string body = ReadBody(request);
            Console.WriteLine("{0} {1} ({2} bytes)", request.HttpMethod, request.Url.PathAndQuery, body.Length);

            if (request.HttpMethod == "GET" && path == "/help/kies20.jsp")
            {
                Write(response, "text/html", Page("Help", "Help for language " + request.QueryString["lang"] + ", region " + request.QueryString["region"] + "."));
            }
            else if (request.HttpMethod == "GET" && path == "/notice")
            {
                Write(response, "text/html", Page("Notice", "There is no notice."));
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
            else if (request.HttpMethod == "POST" && (path == "/crashLog/upload/crashdata" || path == "/crm"))
            {
                Write(response, "text/plain", string.Empty);
            }
            else if (request.HttpMethod == "GET" && path.EndsWith("/purchase"))
            {
                // Nothing is ever bought from the stand-in store.
                Write(response, "text/plain", "unpaid");
            }
            else
            {
                response.StatusCode = (int)HttpStatusCode.NotFound;
            }
        }

        private static string ReadBody(HttpListenerRequest request)
        {
            using (StreamReader reader = new StreamReader(request.InputStream, request.ContentEncoding))
            {
                return reader.ReadToEnd();
            }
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
