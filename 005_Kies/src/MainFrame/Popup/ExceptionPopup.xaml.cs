/*
 * Shows an exception's text to the user in a popup and can upload a crash report for it.
 * ExceptionPopup is the view: Close and SetTitle raise events for whatever hosts it, it closes
 * itself on load when no message text is bound, and on unload it runs the view model's unloaded
 * command. ExceptionPopupVM appends the exception text to a log file when it is constructed. Both
 * its send command and its unload path call ReportException, which builds a multipart form (hashed
 * device ID, environment details, exception text) and posts it to the crash-report server.
 * Registry values under Setting hold the last sent text and a counter, so repeats are skipped and
 * only every other new report is uploaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using Kies.UI.Dialogs;
using System.Text;

namespace Kies.MainFrame.Popup
{
    public partial class ExceptionPopup : UserControl, IPopupFrame, Kies.Interface.Framework.IResizableHeightUserControl
    {

        /// <summary>
        /// Close raises this with no arguments so the host can react; the popup keeps no other
        /// record of being closed.
        /// </summary>
        public event Close Closed;

        /// <summary>
        /// Any exception thrown by a Closed handler is caught and dropped, so closing from the
        /// Loaded handler or from a command never passes a handler's failure back to the caller.
        /// </summary>
        public void Close()
        {
            try
            {
                if (Closed != null)
                {
                    Closed();
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Dialog result
        /// </summary>
        public bool DialogResult { get; set; }

        public event SetTitle TitleChange;

        /// <summary>
        /// Set title 
        /// </summary>
        /// <param name="title">Title of the popup</param>
        public void SetTitle(string title)
        {
            // With no subscriber the title is dropped, not stored, so a title set before the host
            // subscribes is lost.
            if (TitleChange != null)
            {
                TitleChange(title);
            }
        }



        private static System.Threading.AutoResetEvent Event1 = new System.Threading.AutoResetEvent(false);
        /// <summary>
        /// Constructor
        /// </summary>
        public ExceptionPopup()
        {
            InitializeComponent();
            // The Unloaded handler casts DataContext to ExceptionPopupVM, so that view model must
            // be set as DataContext before the popup unloads; otherwise the cast throws.
            this.Loaded += new RoutedEventHandler(ExceptionPopup_Loaded);
            this.Unloaded += new RoutedEventHandler(ExceptionPopup_Unloaded);
        }

        private void ExceptionPopup_Loaded(object sender, RoutedEventArgs e)
        {
            // dual check - close exception popup if exception message is empty
            if (ui_tbxExceptionMessage.Text.Equals(""))
            {
                this.Close();
            }

            // Focus is set even after Close was raised above, because Close only notifies
            // subscribers and this handler does not return early.
            ui_btn.Focus();
        }

        /// <summary>
        /// Unloading gives the view model a last chance to send an automatic report; see
        /// ExceptionPopupUnloadedCommand_execute.
        /// </summary>
        private void ExceptionPopup_Unloaded(object sender, RoutedEventArgs e)
        {
            ((ExceptionPopupVM)DataContext).ExceptionPopupUnloadedCommand.Execute(null);
        }

        /// <summary>
        /// Height the host should give the popup: a base of 140, plus 200 when ui_tgb is checked,
        /// plus 60 when ui_tbxMessage is visible. For example, both conditions true gives 140 + 200
        /// + 60 = 400, and neither gives 140. Comparing IsChecked with true counts a null
        /// (indeterminate) toggle as unchecked.
        /// </summary>
        public double CurrentHeight
        {
            get
            {
                double ret = 140;
                if (ui_tgb.IsChecked == true)
                {
                    ret += 200;
                }

                if (ui_tbxMessage.Visibility == Visibility.Visible)
                {
                    ret += 60;
                }

                return ret;
            }
         }

    }

    /// <summary>
    /// View model for ExceptionPopup. It keeps two copies of the exception text: _exceptionDisplay,
    /// which carries a timestamp and is what ExceptionMessage shows and lets the view replace, and
    /// _exceptionMessage, the raw text used for the duplicate check, the call-stack parsing and the
    /// upload body.
    /// </summary>
    public class ExceptionPopupVM : Kies.MVVM.ViewModelBase
    {

        string _exceptionDisplay = null;
        string _exceptionMessage = null;
        string _display = null;
        /// <summary>
        /// Its type and Source go into every report, so it must be non-null whenever
        /// GetReportingParam runs.
        /// </summary>
        Exception _orgException = null;
        Kies.Interface.Framework.IPluginHost _pluginHost = null;
        /// <summary>
        /// Set at the end of every ReportException call, whether or not anything was uploaded, so a
        /// report sent by the send command is not sent again on unload.
        /// </summary>
        bool _isReported = false;
        /// <summary>
        /// 1 records that the send command ran and 2 that the go command ran; construction starts
        /// it at 2.
        /// </summary>
        int _userSelection = 0;

        // The crash-report server is the setting CCRServerURL; without it the upload fails and is
        // only logged.
        String _ccrUrl = Kies.Common.Util.RegistryManager.GetValue(string.Empty, "CCRServerURL", string.Empty) + "/crashLog/upload/crashdata/";


        /// <summary>
        /// strOutput is the full exception text. The call-stack helpers below search it for a
        /// "Stack Trace :" marker followed by CRLF-terminated lines.
        /// </summary>
        public ExceptionPopupVM(string strOutput, Exception orgException, Kies.Interface.Framework.IPluginHost pluginHost)
        {
            // The display copy gets a 24-hour date and time line in front of the raw text;
            // _exceptionMessage keeps the text without it.
            _exceptionDisplay = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\n" + strOutput;
            _exceptionMessage = strOutput;
            _orgException = orgException;

            // write exception object to file
            string exceptionFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            exceptionFolder = exceptionFolder + "\\Quavilor";

            // CreateDirectory does nothing when the folder already exists, so each level is
            // created in turn before the append. IO errors here are not caught and propagate out
            // of the constructor.
            System.IO.Directory.CreateDirectory(exceptionFolder);
            exceptionFolder = exceptionFolder + "\\SUABnR";
            System.IO.Directory.CreateDirectory(exceptionFolder);

            // AppendAllText creates the file on first use and appends afterwards, writing UTF-16
            // (Encoding.Unicode). The timestamp is followed by a bare carriage return before the
            // text.
            System.IO.File.AppendAllText(exceptionFolder + "\\Log_Exception.log", "\r\n" + DateTime.Now.ToString() + " :\r " + strOutput + "\r\n", System.Text.Encoding.Unicode);

            UserSelection = 2;
            this.Message = string.Empty;
            // This must be assigned before IsAutoCrashReport is read on the next line, because
            // that property goes through _pluginHost.EnvironVar.
            _pluginHost = pluginHost;
            if (IsAutoCrashReport)
            {
                // With auto reporting on, the editable message starts as a small form for the user
                // to fill in; otherwise it stays empty.
                Message = "Please describe what you were doing when the exception happened in English.\r\n\r\n";
                Message += "Name: \r\n";
                Message += "E-mail: \r\n";
                Message += "Reproduction steps: \r\n";
                Message += "Comments: \r\n\r\n";
            }
            IsReported = false;
        }

        /// <summary>
        /// Plain flag with no change notification; bindings are not refreshed when it flips.
        /// </summary>
        public bool IsReported
        {
            get { return _isReported; }
            set 
            { 
                _isReported = value;
            }
        }

        /// <summary>
        /// Returns the timestamped display copy, not the raw _exceptionMessage. Setting it only
        /// changes what is shown, not what is reported.
        /// </summary>
        public string ExceptionMessage
        {
            get { return _exceptionDisplay; }
            set 
            { 
                _exceptionDisplay = value;
                OnPropertyChanged("ExceptionMessage");
            }
        }

        public string Message
        {
            get { return _display; }
            set 
            { 
                _display = value;
                OnPropertyChanged("Message");
            }
        }

        public int UserSelection
        {
            get { return _userSelection; }
            set
            {
                _userSelection = value;
            }
        }

        /// <summary>
        /// Read from the plugin host on every access, so the value at unload time decides whether
        /// an automatic report goes out.
        /// </summary>
        public bool IsAutoCrashReport
        {
            get
            {
                return _pluginHost.EnvironVar.IsAutoCrashReport;
            }
        }

        #region SendMessageCommand

        Kies.MVVM.RelayCommand _SendMessageCommand;

        /// <summary>
        /// The command is created on first access and then cached; CanExecute is always true. Its
        /// parameter is expected to be the ExceptionPopup itself.
        /// </summary>
        public System.Windows.Input.ICommand SendMessageCommand
        {
            get
            {
                if (_SendMessageCommand == null)
                {
                    _SendMessageCommand = new Kies.MVVM.RelayCommand(
                        param => this.SendMessageCommand_execute(param),
                        canexecute => { return true; }
                    );
                }
                return _SendMessageCommand;
            }
        }

        

        /// <summary>
        /// A parameter that is not an ExceptionPopup makes this a no-op, and no report is sent.
        /// Otherwise the selection is recorded and the report is sent synchronously, blocking on
        /// the HTTP request, before DialogResult is set and the popup is closed.
        /// </summary>
        public void SendMessageCommand_execute(object sender)
        {
            ExceptionPopup window = sender as ExceptionPopup;

            if (window == null)
            {
                return;
            }

            UserSelection = 1;
            // Reporting before Close means that by the time Unloaded fires, IsReported is already
            // true, so the unload path does not upload a second time.
            ReportException();
            window.DialogResult = true;
            window.Close();
        }
        #endregion

        #region ExcecuteGoCommand

        Kies.MVVM.RelayCommand _ExcecuteGoCommand;

        public System.Windows.Input.ICommand ExcecuteGoCommand
        {
            get
            {
                if (_ExcecuteGoCommand == null)
                {
                    _ExcecuteGoCommand = new Kies.MVVM.RelayCommand(
                        param => this.ExcecuteGoCommand_execute(param),
                        canexecute => { return true; }
                    );
                }
                return _ExcecuteGoCommand;
            }
        }

        /// <summary>
        /// Closes without reporting. If auto crash reporting is on, the unload handler still sends
        /// the report afterwards, because IsReported is still false.
        /// </summary>
        public void ExcecuteGoCommand_execute(object sender)
        {
            ExceptionPopup window = sender as ExceptionPopup;

            if (window == null)
            {
                return;
            }

            UserSelection = 2;
            window.DialogResult = true;
            window.Close();
        }
        #endregion



        #region ExceptionPopupUnloadedCommand
        Kies.MVVM.RelayCommand _ExceptionPopupUnloadedCommand;

        public System.Windows.Input.ICommand ExceptionPopupUnloadedCommand
        {
            get
            {
                if (_ExceptionPopupUnloadedCommand == null)
                {
                    _ExceptionPopupUnloadedCommand = new Kies.MVVM.RelayCommand
                        (
                            execute => this.ExceptionPopupUnloadedCommand_execute(),
                            canexecute => { return true; }
                        );
                }

                return _ExceptionPopupUnloadedCommand;
            }
        }

        /// <summary>
        /// This is the only path that reports without the user pressing send. It needs both
        /// conditions: nothing reported yet, and the host's auto-report setting on.
        /// </summary>
        public void ExceptionPopupUnloadedCommand_execute()
        {
            if (!IsReported && IsAutoCrashReport)
            {
                ReportException();
            }
        }
        #endregion
        /// <summary>
        /// Return Location IP address
        /// </summary>
        private string LocalIPAddress()
        {
            System.Net.IPHostEntry host;
            string localIP = "";

            host = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName());
            foreach (System.Net.IPAddress ip in host.AddressList)
            {
                if (ip.AddressFamily.ToString().Equals("InterNetwork"))
                {
                    localIP = ip.ToString();
                }
            }

            return localIP;
        }

        /// <summary>
        /// Takes the MACAddress of the first IP-enabled adapter that WMI returns and hashes it. If
        /// the query or the read throws, the fixed text ErrorGetMacAddress is hashed instead, so
        /// every such machine shares one ID. With no IP-enabled adapter, the empty string is
        /// hashed.
        /// </summary>
        private string GetMD5EncryptedMacAddress()
        {
            string macAddress = "";
            try
            {
                using (System.Management.ManagementObjectSearcher managementObjectSearcher = new System.Management.ManagementObjectSearcher("SELECT MACAddress FROM Win32_NetworkAdapterConfiguration WHERE IPEnabled='TRUE'"))
                using (System.Management.ManagementObjectCollection managementObjectCollection = managementObjectSearcher.Get())
                {
                    foreach (System.Management.ManagementObject managementObject in managementObjectCollection)
                    {
                        macAddress = managementObject["MACAddress"].ToString();
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                macAddress = "ErrorGetMacAddress";
                Kies.Common.Util.THNRLogger.Log(ex.ToString());
            }

            return GetHashValue(macAddress);
        }

        /// <summary>
        /// Returns the MD5 of the UTF-8 bytes as 32 uppercase hex characters: 16 hash bytes, two
        /// characters each via X2. The bytes are read from md5.Hash after ComputeHash, which holds
        /// the same value ComputeHash returns.
        /// </summary>
        private string GetHashValue(string srcString)
        {
            // MD5 instance with hash encrypt
            System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();

            // compute MD5 hash
            md5.ComputeHash(Encoding.UTF8.GetBytes(srcString));

            StringBuilder sd5 = new StringBuilder();
            for (int i = 0; i < md5.Hash.Length; i++)
            {
                sd5.Append(md5.Hash[i].ToString("X2"));
            }
            md5.Clear(); // flush all resource to MD5 object

            return sd5.ToString();
        }

        /// <summary>
        /// Sends at most once per view model and skips text identical to the last text sent from
        /// this machine. For new text it reads CR_Count, uploads only when the count is even, then
        /// stores the text and count + 1. For example, three different crashes at counts 0, 1 and 2
        /// upload the first and third only. Both values are stored even when the upload fails,
        /// because SendToCCRServer only logs errors.
        /// </summary>
        private void ReportException()
        {
            if (IsReported == true)
            {
                return;
            }

            // Checking whether if sends duplicated crash report or not
            string lastSentException = Kies.Common.Util.RegistryManager.GetValue<string>("Setting", "LastSentException", "");

            if (lastSentException != _exceptionMessage)
            {
                // CR count check
                int crCount = Kies.Common.Util.RegistryManager.GetValue<int>("Setting", "CR_Count", 0);

                if (crCount % 2 == 0)
                {
                    string exceptionReport = "";
                    string exceptionFileName = "";
                    // Both strings are filled through ref: exceptionReport becomes the file body
                    // and exceptionFileName the name of the uploaded file part.
                    System.Collections.Specialized.NameValueCollection nvc = GetReportingParam(ref exceptionReport, ref exceptionFileName);
                    SendToCCRServer(_ccrUrl, nvc, exceptionFileName, exceptionReport);
                }

                // save the last CR information
                Kies.Common.Util.RegistryManager.SetValue<string>("Setting", "LastSentException", _exceptionMessage, Microsoft.Win32.RegistryValueKind.String);

                // save the CR_Count
                Kies.Common.Util.RegistryManager.SetValue<int>("Setting", "CR_Count", crCount + 1, Microsoft.Win32.RegistryValueKind.DWord);
            }

            IsReported = true;
        }

        /// <summary>
        /// Builds three things: the report body as [Tag]value lines, the upload file name, and the
        /// plain form fields. Everything is gathered first so the body and the file name share the
        /// same version, exception type and timestamps.
        /// </summary>
        private System.Collections.Specialized.NameValueCollection GetReportingParam(ref string errorLog, ref string exceptionFileName)
        {
            // [DeviceID]: MD5(mac)
            string deviceID = GetMD5EncryptedMacAddress();

            LocalIPAddress();

            // [OS Version], osVersion should be under line, because crash report uses it
            string osVersion = Environment.OSVersion.VersionString;

            // [OS Locale],  - for making report file
            string osEnglishName = System.Threading.Thread.CurrentThread.CurrentCulture.EnglishName;

            // [Current Kies version(mini_ver info)] - for making report file
            string localVer = GetKiesVersion();

            // [.NET Version] - for making report file
            string netVersion = Environment.Version.ToString();

            // [Exception Type] - for device count check
            string faultException = _orgException.GetType().ToString();

            // [Last CallStack] - for making report file
            string lastCallStack = GetLastCallStackString();

            // [Fault Method] - for device count check
            string faultModule = GetFaultModuleString(lastCallStack);

            // The hash of exception type + first stack line + fault method identifies the crash
            // site, so the same site gives the same faultId on any machine.
            string faultId = GetHashValue(faultException + lastCallStack + faultModule);

            // Each connected device adds "Model(Platform) " to the list. A missing host or device
            // center, an empty list, or any exception while reading leaves it empty, so the report
            // is still built.
            string modelList = string.Empty;
            try
            {
                if (_pluginHost != null && _pluginHost.DeviceCenter != null)
                {
                    System.Collections.Generic.IList<Kies.Interface.Device.IDeviceInfo> deviceInfoList = _pluginHost.DeviceCenter.GetConnectedDeviceList();
                    if (deviceInfoList != null && deviceInfoList.Count > 0)
                    {
                        foreach (Kies.Interface.Device.IDeviceInfo deviceInfo in deviceInfoList)
                        {
                            if (deviceInfo != null)
                            {
                                modelList += deviceInfo.ModelName + "(" + deviceInfo.Platform + ") ";
                            }
                        }
                    }
                    else
                    {
                        modelList = "";
                    }
                }
                else
                {
                    modelList = "";
                }
            }
            catch (Exception)
            {
                modelList = "";
            }

            errorLog = "[MAC_ADDRESS]" + deviceID
                + "\r\n[OS_Version]" + osVersion + "\r\n[OS_Locale]" + osEnglishName + "\r\n[SW_Version]" + localVer
                + "\r\n[.NET Version]" + netVersion + "\r\n[Date]" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\r\n[Comments]" + modelList
                + "\r\n[ExceptionType]" + faultException + "\r\n[LastCallStack]" + lastCallStack + "\r\n[FaultMethod]" + faultModule
                + "\r\n[Application]" + _orgException.Source + "\r\n[StackTrace]\r\n" + _exceptionMessage;

            // The name has #-separated fields: a prefix, the exception type, Source, a fixed
            // product name, the version, faultId and the time. A null Source concatenates as an
            // empty field.
            exceptionFileName = "pcsw" + "#" + faultException + "#" + _orgException.Source + "#Kies#" + localVer + "#" + faultId + "#" + DateTime.Now.ToString("yyyyMMddhhmmss") + ".txt";

            // These form fields go before the file part; user_feedback carries the
            // connected-device list built above.
            return new System.Collections.Specialized.NameValueCollection()
            {
                { "deviceID", deviceID },
                { "regionCode", _pluginHost.EnvironVar.Region },
                { "modelName", "Kies" },
                { "user_feedback", modelList }
            };
        }

        /// <summary>
        /// Returns the text from the first newline after the "Stack Trace :" marker up to the next
        /// CRLF, that is, the first frame line including its leading \n. For example, "...Stack
        /// Trace :\r\n   at A.B()\r\n..." yields "\n   at A.B()". If any search fails, including a
        /// marker found at index 0, the result is "Cannot find callstack".
        /// </summary>
        private string GetLastCallStackString()
        {
            string defaultString = "Cannot find callstack";
            string resultString = defaultString;
            int index = _exceptionMessage.IndexOf("Stack Trace :");
            if (index > 0 && index < _exceptionMessage.Length)
            {
                int lineIndex = _exceptionMessage.IndexOf("\n", index);
                if (lineIndex > 0 && lineIndex < _exceptionMessage.Length)
                {
                    int endOfLine = _exceptionMessage.IndexOf("\r\n", lineIndex);
                    if (endOfLine > 0 && endOfLine < _exceptionMessage.Length)
                    {
                        resultString = _exceptionMessage.Substring(lineIndex, endOfLine - lineIndex);
                    }
                }
            }
            return resultString;
        }

        /// <summary>
        /// Returns the segment from the first occurrence of the application's namespace prefix
        /// after the marker up to the end of that line. If none is found, it returns the passed-in
        /// default; the caller passes the last call-stack line, so faultModule then equals
        /// lastCallStack.
        /// </summary>
        private string GetFaultModuleString(string defaultString)
        {
            string resultString = defaultString;
            int index = _exceptionMessage.IndexOf("Stack Trace :");
            if (index > 0 && index < _exceptionMessage.Length)
            {
                int kiesIndex = _exceptionMessage.IndexOf("Kies.", index);
                if (kiesIndex > 0 && kiesIndex < _exceptionMessage.Length)
                {
                    int endOfLine = _exceptionMessage.IndexOf("\r\n", kiesIndex);
                    if (endOfLine > 0 && endOfLine < _exceptionMessage.Length)
                    {
                        resultString = _exceptionMessage.Substring(kiesIndex, endOfLine - kiesIndex);
                    }
                }
            }
            return resultString;
        }

        /// <summary>
        /// Posts the same four form fields as a crash report, but with an empty file name and empty
        /// file content. user_feedback carries a device-count marker followed by the version.
        /// Errors are only logged, and the response is discarded.
        /// </summary>
        public void SendClientInfoToCCRServer()
        {
            System.Collections.Specialized.NameValueCollection nvc = new System.Collections.Specialized.NameValueCollection();
            nvc.Add("deviceID", this.GetMD5EncryptedMacAddress());
            nvc.Add("regionCode", _pluginHost.EnvironVar.Region);
            nvc.Add("modelName", "Kies");
            nvc.Add("user_feedback", "_CCR_DeviceCountCheck_Ver#" + GetKiesVersion());
            SendToCCRServer(_ccrUrl, nvc, String.Empty, String.Empty);
        }

        public string GetKiesVersion()
        {
            string localVersion = _pluginHost.EnvironVar.LocalVer;
            if (string.IsNullOrEmpty(localVersion))
            {
                if (!string.IsNullOrEmpty(Common.Util.RegistryManager.LocalVersion))
                {
                    localVersion = Common.Util.RegistryManager.LocalVersion;
                }
                else
                {
                    localVersion = "1.0.0.0";
                }
            }

            return localVersion;
        }

        /// <summary>
        /// Builds a multipart/form-data body in memory, posts it, and returns the trimmed response
        /// text. Any exception, including the WebException that GetResponse throws for HTTP error
        /// statuses, is logged and gives null.
        /// </summary>
        private string SendToCCRServer(string url, System.Collections.Specialized.NameValueCollection reqeustParams, string exceptionFileName, string exceptionMessage)
        {
            try
            {
                // The boundary is the current tick count in hex after a run of dashes, so it is
                // unlikely to occur inside the report text.
                String boundary = "----------------------------" + DateTime.Now.Ticks.ToString("x");
                System.Net.HttpWebRequest httpWebRequest2 = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
                httpWebRequest2.ContentType = "multipart/form-data; boundary=" + boundary;
                httpWebRequest2.Method = "POST";
                httpWebRequest2.KeepAlive = true;
                httpWebRequest2.Credentials = System.Net.CredentialCache.DefaultCredentials;

                // Get string
                System.IO.Stream memStream = new System.IO.MemoryStream();
                byte[] boundarybytes = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "\r\n");
                string formdataTemplate = "\r\n--" + boundary + "\r\nContent-Disposition: form-data; name=\"{0}\";\r\n\r\n{1}";
                // Each field part starts with CRLF--boundary, so the body begins with a CRLF
                // before the first boundary; the value follows a blank line.
                foreach (string key in reqeustParams.Keys)
                {
                    string formitem = string.Format(formdataTemplate, key, reqeustParams[key]);
                    byte[] formitembytes = System.Text.UTF8Encoding.UTF8.GetBytes(formitem);
                    memStream.Write(formitembytes, 0, formitembytes.Length);
                }

                // After the fields comes one file part named upload_crash[], which carries the
                // report text as its content. It is written even when the file name and text are
                // empty.
                memStream.Write(boundarybytes, 0, boundarybytes.Length);
                string headerTemplate = "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\n\r\n";
                string header = string.Format(headerTemplate, "upload_crash[]", exceptionFileName);
                byte[] headerbytes = System.Text.UTF8Encoding.UTF8.GetBytes(header);
                memStream.Write(headerbytes, 0, headerbytes.Length);

                // Filestream to send CR file
                byte[] data = System.Text.UTF8Encoding.UTF8.GetBytes(exceptionMessage);
                memStream.Write(data, 0, data.Length);

                // The closing delimiter is the boundary followed by -- and ends the multipart
                // body.
                byte[] closingbytes = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n");
                memStream.Write(closingbytes, 0, closingbytes.Length);

                // Set to httpRequest
                httpWebRequest2.ContentLength = memStream.Length;
                System.IO.Stream requestStream = httpWebRequest2.GetRequestStream();

                memStream.Position = 0;
                byte[] tempBuffer = new byte[memStream.Length];
                memStream.Read(tempBuffer, 0, tempBuffer.Length);
                memStream.Close();
                requestStream.Write(tempBuffer, 0, tempBuffer.Length);
                requestStream.Close();

                System.Net.WebResponse response = httpWebRequest2.GetResponse();
                if (response != null)
                {
                    System.IO.StreamReader stream2 = new System.IO.StreamReader(response.GetResponseStream());
                    string content = string.Empty;
                    if (stream2 != null)
                    {
                        content = stream2.ReadToEnd().Trim();
                        stream2.Close();
                        stream2 = null;
                    }
                    return content;
                }
            }
            catch (Exception error)
            {
                Common.Util.THNRLogger.Log("Exception in SendToCCRServer" + error.ToString());
            }
            return null;
        }



        private string HttpPost(string uri, string parameters)
        {
            System.Net.WebRequest req = System.Net.WebRequest.Create(uri);
            req.ContentType = "application/x-www-form-urlencoded";
            req.Method = "POST";
            req.Timeout = 5 * 1000; // 5 second			

            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(parameters);

            System.IO.Stream os = null;
            try
            {
                // Sending request
                req.ContentLength = bytes.Length;
                os = req.GetRequestStream();
                os.Write(bytes, 0, bytes.Length);
            }
            catch { }
            finally
            {
                if (os != null)
                    os.Close();
            }

            try
            {
                // Checking result
                System.Net.WebResponse resp = req.GetResponse();
                if (resp == null)
                    return null;

                System.IO.StreamReader sr = new System.IO.StreamReader(resp.GetResponseStream());

                string content = string.Empty;
                if (sr != null)
                {
                    content = sr.ReadToEnd().Trim();
                    sr.Close();
                    sr = null;
                }

                return content;
            }
            catch { }

            return null;
        }
    }
}
