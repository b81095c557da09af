/*
 * Starts the desktop application as a single instance and routes its startup, restore-mode
 * arguments and unhandled dispatcher exceptions. The constructor reads the command line, sets the
 * restore flag and path, and subscribes App_Startup2 and App_Exit. OnStartup runs next and claims
 * a named mutex. If another instance holds it, this process hands off over an IPC remoting channel
 * or to the other window and exits, or kills an unresponsive instance and takes over. Otherwise it
 * checks for an updater and leftover files, fixes the working folder, hosts the IPC server and
 * builds the MainWindowVM. base.OnStartup then raises Startup, so App_Startup2 and StartKies run
 * only when OnStartup reaches its end. KiesExceptionHandler turns every unhandled dispatcher
 * exception into a logged report and a popup.
 */
namespace Kies
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Management;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Security.Principal;
    using System.Windows;
    using System.Windows.Threading;
    using System.Xml.Serialization;
    using Microsoft.Win32;
    using Kies.Common.DBManager;
    using Kies.Common.DeviceServiceLib.DeviceDataService;
    using Kies.Common.Util;
    using Kies.Interface.Framework;
    using Kies.MainFrame;
    using System.Threading;
    using Kies.Interface.Util;
    using Kies.Common.DeviceService;
    using Kies.Theme;
    using System.Runtime.Remoting.Channels.Ipc;
    using System.Runtime.Remoting.Channels;
    using System.Runtime.Remoting;
    using Kies.UI.Util;
	using Kies.Locale.Resources;
    using Kies.MainFrame.Popup;
    using Kies.UI.Dialogs;
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Server side of the IPC channel, registered by StartAStoreServer; a later instance
        /// connects to it as a client.
        /// </summary>
        private IpcChannel _astoreRemoteServerChannel;
        /// <summary>
        /// Client channel, set only when this process forwards a request to an instance that is
        /// already running and then shuts down.
        /// </summary>
        private IpcChannel _astoreRemoteClientChannel;
        private RemotingObj _astoreRemoteClientObject;
        /// <summary>
        /// Set to true right before each Shutdown call in this class, so other code can tell that
        /// the exit was requested on purpose.
        /// </summary>
        public bool IsShutDown { get; set; }
        /// <summary>
        /// Named mutex that marks the running instance; the static field keeps it open for the life
        /// of the process.
        /// </summary>
        private static Mutex _mutex = null;
        /// <summary>
        /// Second named mutex, created only for a preload start and closed by StartKies or by the
        /// takeover path in OnStartup.
        /// </summary>
        private static Mutex _Preloadmutex = null;
        public IPluginHost PluginHost { get; set; }
        private MainWindowVM _mainWindowVM;
        private bool _isStartUpExecute;
        private bool _isNormalTermination;
        private bool _isExecuteFromTrayAgent;
        private bool _isExecuteFromPreLoad;
        private bool _isExecuteFromWifiTrayAgent;
        private bool _isKiesBATMode;
        private bool _IsWifiScreenShow;
        private bool _isKiesAutoConnectionMode;
        private bool _isLaunchQuavilorApps;
        private bool _startActive;
        private bool _IsBRFlag;
        /// <summary>
        /// Starts as true; only the public setter changes it.
        /// </summary>
        private bool _isKiesFullMode = true;
        private string _startWithPluginName = string.Empty;
        private string _RestoreFilePath = string.Empty;
        public bool IsStartUpExecute
        {
            get { return this._isStartUpExecute; }
            private set { this._isStartUpExecute = value; }
        }
        public bool IsNormalTermination
        {
            get { return this._isNormalTermination; }
            private set { this._isNormalTermination = value; }
        }
        public bool IsExecuteFromTrayAgent
        {
            get { return this._isExecuteFromTrayAgent; }
            private set { this._isExecuteFromTrayAgent = value; }
        }
        public bool IsExecuteFromPreLoad
        {
            get { return this._isExecuteFromPreLoad; }
            private set { this._isExecuteFromPreLoad = value; }
        }
        public bool IsExecuteFromWifiTrayAgent
        {
            get { return this._isExecuteFromWifiTrayAgent; }
            private set { this._isExecuteFromWifiTrayAgent = value; }
        }
        public bool IsKiesBATMode
        {
            get { return this._isKiesBATMode; }
            private set { this._isKiesBATMode = value; }
        }
        public bool IsWifiScreenShow
        {
            get { return this._IsWifiScreenShow; }
            set { this._IsWifiScreenShow = value; }
        }
        public bool IsKiesAutoConnectionMode
        {
            get { return this._isKiesAutoConnectionMode; }
            private set { this._isKiesAutoConnectionMode = value; }
        }
        public bool IsLaunchQuavilorApps
        {
            get { return this._isLaunchQuavilorApps; }
            private set { this._isLaunchQuavilorApps = value; }
        }
        public bool IsKiesFullMode
        {
            get { return this._isKiesFullMode; }
            set { this._isKiesFullMode = value; }
        }
        public string StartWithPluginName
        {
            get { return this._startWithPluginName; }
            private set { this._startWithPluginName = value; }
        }
        public bool StartActive
        {
            get { return this._startActive; }
            // Acts only on a real change of value, and StartKies is queued at ContextIdle rather
            // than called here. The queued callback reads StartActive again when it runs, so
            // setting true and then false before the dispatcher goes idle starts nothing.
            set { if (this._startActive != value) { this._startActive = value; Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(delegate { if (this.StartActive) { this.StartKies(); } })); } }
        }
        public bool IsBRFlag
        {
            get { return this._IsBRFlag; }
            set { this._IsBRFlag = value; }
        }
        public string RestoreFilePath
        {
            get { return this._RestoreFilePath; }
            set
            {
                // Logs the raw value before any checks, so a rejected argument still shows up in
                // the log.
                string strLog = string.Format("Restore File(1) : {0}", value);
                THNRLogger.Log(strLog);

                // Exactly one of these two flags can become true, depending on which branch below
                // runs.
                bool isFile = false;
                bool isDirectory = false;
                string restoreFilePath = value;

                // A value containing ".sbu" is treated as a backup file and is stored unchanged,
                // but only if that file exists.
                if (restoreFilePath.Contains(".sbu"))
                {
                    isFile = File.Exists(value);
                }
                else
                {
                    // Any other value is treated as a folder. The last character is read, so the
                    // value must not be empty; the constructor meets this, because it needs more
                    // than two characters and removes only the two of "/f".
                    if(restoreFilePath.Substring(restoreFilePath.Length - 1, 1) == "\"")
                    {
                        // Removes one trailing quote, which a quoted folder argument can leave
                        // behind.
                        restoreFilePath = restoreFilePath.Remove(restoreFilePath.Length - 1,1);
                    }

                    // Example: C:\Backup\Set1" loses the quote and gains a backslash, becoming
                    // C:\Backup\Set1\, which is then checked with Directory.Exists.
                    if (restoreFilePath.Substring(restoreFilePath.Length - 1, 1) != "\\")
                    {
                        restoreFilePath += "\\";
                    }
                    isDirectory = Directory.Exists(restoreFilePath);
                }

                // The normalized path is stored only when it exists; otherwise nothing is stored.
                if (isFile || isDirectory)
                {
                    this._RestoreFilePath = restoreFilePath;
                }
                else
                {
                    string log = string.Format("[App.xaml] : Invalid resotre file path.({0})", value);
                    THNRLogger.Log(log);
                    // A rejected path notifies SUA and then shuts the application down.
                    Win32Api.PostMessageToSUA(39u, 2u);
                    this.IsShutDown = true;
                    this.Shutdown();
                }
            }
        }
        #region Dll Import
        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern UInt32 SendMessageTimeout(IntPtr windowHandle, uint Msg, uint wParam, uint lParam, uint flags, uint timeout, out IntPtr result);
        #endregion
        /// <summary>
        /// Reads the arguments before WPF startup: "/b" clears IsBRFlag and "/r" sets it. The first
        /// argument is compared after ToLowerInvariant, so "/R" counts as "/r".
        /// </summary>
        public App()
        {
			string[] commandLine = Environment.GetCommandLineArgs();
			if (commandLine.Length > 1)
			{
                if (commandLine[1].ToLowerInvariant() == "/b")
                {
                    this.IsBRFlag = false;
                }
                else if (commandLine[1].ToLowerInvariant() == "/r")
                {
                    this.IsBRFlag = true;

                    // The path needs a third argument with more than two characters; shorter or
                    // missing ones leave RestoreFilePath empty and startup goes on.
                    if (commandLine.Length > 2 && commandLine[2].Length > 2)
                    {
                        string strRestoreFilePath = commandLine[2];
                        if (strRestoreFilePath.IndexOf("/f") >= 0)
                        {
                            // Only the first "/f" is removed, wherever it appears; for example
                            // "/fC:\Backup" becomes "C:\Backup" before going through the
                            // RestoreFilePath checks.
                            strRestoreFilePath = strRestoreFilePath.Remove(strRestoreFilePath.IndexOf("/f"), "/f".Length);
                            RestoreFilePath = strRestoreFilePath;
                        }
                        else
                        {
                            // A third argument without "/f" is rejected: SUA is notified and the
                            // application is asked to shut down.
                            THNRLogger.Log("[App.xaml] : Invalid Flag...");
                            Win32Api.PostMessageToSUA(39u, 0u);

                            this.IsShutDown = true;
                            Shutdown();
                        }
                    }
                }
                // Runs only when there is at least one argument, whatever that argument is.
                CheckExistenceTrayAgent();
			}

            // Hooks the exception handler to this application's dispatcher before any startup code
            // runs.
            KiesExceptionHandler.Instance.App = this;

            // OnStartup runs first; App_Startup2 fires only if OnStartup reaches base.OnStartup.
            Startup += new StartupEventHandler(App_Startup2);
            Exit += new ExitEventHandler(App_Exit);
        }

        /// <summary>
        /// Returns as soon as any process named KiesTrayAgent, in any letter case, has a nonzero
        /// handle. Otherwise it starts KiesTrayAgent.exe, using a relative path that resolves
        /// against the current directory at construction time, before OnStartup sets the working
        /// folder.
        /// </summary>
        private void CheckExistenceTrayAgent()
        {
            Process[] processes = Process.GetProcesses();
            foreach (Process process in processes)
            {
                string processName = process.ProcessName.ToUpperInvariant();
                if (processName == "KIESTRAYAGENT" && process.Handle != IntPtr.Zero)  //exist
                {
                    return;
                }
            }

            if (File.Exists("KiesTrayAgent.exe"))
            {
                Process.Start("KiesTrayAgent.exe");
            }
        }

        /// <summary>
        /// Returns true when another process named Kies, in any letter case, has a nonzero handle.
        /// Any exception while scanning processes gives false.
        /// </summary>
        private bool CheckAlreadyKiesRun()
        {
            try
            {
                Process[] processes = Process.GetProcesses();
                int currentId = Process.GetCurrentProcess().Id;

                foreach (Process process in processes)
                {
                    string processName = process.ProcessName.ToUpperInvariant();
                    int processId = process.Id;

                    if (processName == "KIES" && processId != currentId && process.Handle != IntPtr.Zero)  //exist
                    {
                        return true;
                    }
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        private void KiesActiveTimer_Tick(object sender, EventArgs e)
        {
            // Polls the IsKiesPreloadActiveStart registry value; StartKies resets it to 0, so a 1
            // means a start was requested after the last start.
            if (Kies.Common.Util.RegistryManager.GetValue(string.Empty, "IsKiesPreloadActiveStart", 0) == 1)
            {
                var timer = sender as DispatcherTimer;
                if (timer != null)
                {
                    // Stopping the timer and removing the handler before StartKies makes this fire
                    // only once per subscription.
                    timer.Stop();
                    timer.Tick -= KiesActiveTimer_Tick;
                    StartKies();
                }
            }
        }

        /// <summary>
        /// True when the current Windows identity is in the built-in Administrators role; used here
        /// only for a trace line.
        /// </summary>
        private static bool CheckWhatWindowsRoleIs()
        {
            WindowsPrincipal windowsPrincipal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
            bool isAdmin = windowsPrincipal.IsInRole(WindowsBuiltInRole.Administrator);
            return isAdmin;
        }

        private void App_Exit(object sender, ExitEventArgs e)
        {
            DeleteAllTempPhonebookPicture();
        }

        /// <summary>
        /// Deletes the temp folder with everything in it on exit. Any error is ignored, so files
        /// that are still locked can stay behind.
        /// </summary>
        private void DeleteAllTempPhonebookPicture()
        {
            try
            {
                if (Directory.Exists(PimsEnvironment._defaultTempFolderPath))
                {
                    Directory.Delete(PimsEnvironment._defaultTempFolderPath, true);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Removes itself first so that it runs only once. It stops older SUABnR processes and
        /// traces the admin role. It then opens the main UI at once unless this is a preload start,
        /// which waits for StartKies to be called later.
        /// </summary>
        private void App_Startup2(object sender, StartupEventArgs e)
        {
            Startup -= App_Startup2;
            KillPreviousSUABnRProcess();

            bool isAdmin = CheckWhatWindowsRoleIs();
            string str = string.Format("★☆★★☆★★☆★Kies가 관리자권한을 가지고 있음? : {0}★☆★★☆★★☆★", isAdmin);
            Trace.WriteLine(str);

            if (!this._isExecuteFromPreLoad)
            {
                StartKies();
            }
        }

        /// <summary>
        /// Starts KiesLogger.exe with the argument "true" when that file is in the current
        /// directory, then blocks the UI thread in WaitUntilRunningKiesLogger for up to about ten
        /// seconds.
        /// </summary>
        private void App_Startup(object sender, StartupEventArgs e)
        {
            Startup -= App_Startup;
            if (File.Exists("KiesLogger.exe"))
            {
                Process.Start("KiesLogger.exe", "true");

                ////We have to wait until kies logger is done loading.
                WaitUntilRunningKiesLogger();
            }
        }

        /// <summary>
        /// Kills every process named SUABnR except the current one and waits 200 ms after each
        /// kill. The try wraps the whole loop, so one failing Kill logs the error and leaves the
        /// remaining processes running.
        /// </summary>
        private void KillPreviousSUABnRProcess()
        {
            try
            {
                Process myProcess = Process.GetCurrentProcess();
                Process[] _pros = Process.GetProcessesByName("SUABnR");
                if (_pros != null)
                {
                    Trace.Write("myProcess(+) ");
                    foreach (var p in _pros)
                    {
                        if (myProcess.Id != p.Id)
                        {
                            THNRLogger.Log("myProcess(+)KILL ");
                            p.Kill();

                            Thread.Sleep(200);
                            THNRLogger.Log("myProcess(-)KILL ");
                        }
                    }
                    Trace.Write("myProcess(-) ");
                }
            }
            catch (Exception ex)
            {
                Kies.Common.Util.THNRLogger.Log("KillPreviousSUABnRProcess : " + ex.Message);
            }
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            // Both names must match the ones other instances use, since the mutexes are only found
            // by name.
            string _mutexName = "Guid(26ED4452-1D61-4cee-84C0-3DF703D2AF2B)";
            string _PreloadmutexName = "Guid(690FDEE9-1319-44bb-A193-2841DEC89D78)";
            
            //1. Check existing Instance
            
            try
            {
                bool bForeground = false;
                // Created without ownership; the WaitOne below tries to take it.
                _mutex = new Mutex(false, _mutexName);
                if (this._isExecuteFromPreLoad)
                {
                    _Preloadmutex = new Mutex(false, _PreloadmutexName);
                }

                // A zero timeout makes this a non-blocking test: it returns false right away if
                // another process holds the mutex.
                if (!(_mutex.WaitOne(0, false)))       //there is Instance running
                {
                    // With this flag set, the running instance is only told about the termination
                    // through the remote object, and this process exits.
                    if (this.IsNormalTermination)
                    {
                        Hashtable channelProperties = new Hashtable();
                        channelProperties.Add("name", "AStoreClient");
                        channelProperties.Add("portName", "AStoreClient");
                        channelProperties.Add("typeFilterLevel", "Low");
                        channelProperties.Add("authorizedGroup", WindowsIdentity.GetCurrent().Name);
                        _astoreRemoteClientChannel = new IpcChannel(channelProperties,
                            new BinaryClientFormatterSinkProvider(channelProperties, null),
                            new BinaryServerFormatterSinkProvider(channelProperties, null));
                        ChannelServices.RegisterChannel(_astoreRemoteClientChannel, false);

                        // The URL is portName "AStoreServer" plus the object URI that
                        // StartAStoreServer registers; the proxy is only reached when a method is
                        // called.
                        _astoreRemoteClientObject = Activator.GetObject(typeof(RemotingObj), "ipc://AStoreServer/AStoreRemoteObject") as RemotingObj;
                        if (_astoreRemoteClientObject != null)
                        {
                            _astoreRemoteClientObject.NormalTermination();
                        }

                        IsShutDown = true;
                        this.Shutdown();
                        return;
                    }
                    else
                    {
                        // A non-empty nation value is forwarded to the running instance through
                        // SendAStoreEvent, and this process exits without taking the mutex.
                        string param = GetAStoreMarketingWebNation();
                        if (string.IsNullOrEmpty(param) == false)
                        {
                            Hashtable channelProperties = new Hashtable();
                            channelProperties.Add("name", "AStoreClient");
                            channelProperties.Add("portName", "AStoreClient");
                            channelProperties.Add("typeFilterLevel", "Low");
                            channelProperties.Add("authorizedGroup", WindowsIdentity.GetCurrent().Name);
                            _astoreRemoteClientChannel = new IpcChannel(channelProperties,
                                new BinaryClientFormatterSinkProvider(channelProperties, null),
                                new BinaryServerFormatterSinkProvider(channelProperties, null));
                            ChannelServices.RegisterChannel(_astoreRemoteClientChannel, false);

                            _astoreRemoteClientObject = Activator.GetObject(typeof(RemotingObj), "ipc://AStoreServer/AStoreRemoteObject") as RemotingObj;
                            if (_astoreRemoteClientObject != null)
                            {
                                _astoreRemoteClientObject.SendAStoreEvent(param);
                            }

                            IsShutDown = true;
                            this.Shutdown();
                            return;
                        }

                        // Without a nation value, the other process named Kies is checked. Both
                        // branches leave the loop, so only the first match is handled.
                        Process[] processes = Process.GetProcesses();
                        int currentId = Process.GetCurrentProcess().Id;

                        foreach (Process process in processes)
                        {
                            string processName = process.ProcessName.ToUpperInvariant();
                            int processId = process.Id;
                            if (processName == "KIES" && processId != currentId)
                            {
                                // Waits at most 3000 ms for the other instance's main window to
                                // answer.
                                uint result = SendMessageTimeout(process.MainWindowHandle, 24, 1, 3,
                                                                 2, 3000, out IntPtr lpResult);

                                //It means that Kies does not react. Kill forcibly
                                if (result == 0)
                                {
                                    // A zero result means no answer in time. The old instance is
                                    // killed, and this process goes on to take the mutex over.
                                    process.Kill();

                                    bForeground = true;
                                    break;
                                }
                                else
                                {
                                    // The other instance answered, so it is brought to the front
                                    // and this process exits.
                                    SetForegroundWindow(process.MainWindowHandle);
        
                                    IsShutDown = true;
                                    this.Shutdown();
        
                                    return;
                                }
                            }
                            else if (processName == "KIESHELPER")
                            {
                            }
                        }

                        // Set only after a kill. The handles are reopened and WaitOne waits up to
                        // 5000 ms for the killed process's mutex to become free; if it stays
                        // taken, this process exits too.
                        if (bForeground)
                        {
                            _mutex.Close();
                            if (_Preloadmutex != null)
                            {
                                _Preloadmutex.Close();
                                _Preloadmutex = null;
                            }
                            _mutex = new Mutex(false, _mutexName);

                            bool isMutexGetted = _mutex.WaitOne(5000, false);
                            if (isMutexGetted == false)
                            {
                                IsShutDown = true;
                                this.Shutdown();
                                return;
                            }
                        }
                    }
                }
                else if (CheckUnnecessaryCommonUtilFile() || CheckPendingDeleteFile())
                {
                    // Reached only by the process that got the mutex. Because of ||,
                    // CheckPendingDeleteFile runs only when CheckUnnecessaryCommonUtilFile returns
                    // false, and either returning true stops startup.
                    IsShutDown = true;
                    this.Shutdown();
                    return;
                }
            }
            catch (Exception ex)
            {
                // An exception anywhere in the instance checks is only logged, and startup goes on
                // as if this were the only instance.
                THNRLogger.Log(ex.Message);
            }

            // Can block for up to about five seconds while the updater process is polled.
            if (IsKiesUpdateUtilRunning())
            {
                string message = Res.MSG_KiesUpdating + "\r\n";
                System.Windows.MessageBox.Show(message, "Kies", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                IsShutDown = true;
                this.Shutdown();
                return;
            }

            try
            {
                // Uses the stored WorkingFolder when it names an existing directory. Otherwise it
                // uses the folder of this assembly and writes that folder back to the registry.
                string workingFolder = Kies.Common.Util.RegistryManager.GetValue(string.Empty, "WorkingFolder", "");

                if (string.IsNullOrEmpty(workingFolder) || Directory.Exists(workingFolder) == false)
                {
                    workingFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    Kies.Common.Util.RegistryManager.SetValue(string.Empty, "WorkingFolder", workingFolder, RegistryValueKind.String);
                }
                // Relative paths used later, such as the .exe launches in this class, resolve
                // against this folder from here on.
                System.Environment.CurrentDirectory = workingFolder;
            }
            catch (Exception ex)
            {
                // Any failure while reading or writing the value shows the registry key path and
                // stops startup.
                System.Windows.MessageBox.Show(ex.Message + "\nHKEY_CURRENT_USER\\Software\\Quavilor\\SUABnR2.0", "Kies", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                IsShutDown = true;
                this.Shutdown();
                return;
            }

            // Only a process that got this far hosts the IPC server. Instances that hand off exit
            // earlier and connect as clients instead.
            StartAStoreServer();

            if (_mainWindowVM == null)
            {
                _mainWindowVM = new MainWindowVM();
                // Reads PluginHost once, so whatever its getter does happens here, before
                // base.OnStartup raises Startup.
                var dummy = this._mainWindowVM.PluginHost;
            }

            // Raises Startup, which runs App_Startup2; every early return above skips it.
            base.OnStartup(e);
        }

        /// <summary>
        /// Can be reached from App_Startup2, StartActive and KiesActiveTimer_Tick, and the
        /// MainWindow check below keeps repeat calls from opening a second window.
        /// </summary>
        public void StartKies()
        {
            // Clears the flag that KiesActiveTimer_Tick polls, so a stale 1 cannot start the UI
            // again.
            Kies.Common.Util.RegistryManager.SetValue(string.Empty, "IsKiesPreloadActiveStart", 0, RegistryValueKind.DWord);
            // Gives up the preload mutex before the UI starts, so this process stops holding that
            // name.
            if (_Preloadmutex != null)
            {
                _Preloadmutex.Close();
                _Preloadmutex = null;
            }

            bool bWaitUntilPreloadReady = true;
            if (bWaitUntilPreloadReady)
            {
                //Kies must track kies preload status
                if (_mainWindowVM != null)
                {
                    // A false result hands the start over through SendKiesPreloadStart and ends
                    // this process.
                    if (!_mainWindowVM.KillNeedlessProcess())
                    {
                        _mainWindowVM.SendKiesPreloadStart();
                        //if this instance is preload instance, no ui operation was executed.
                        //And then it is safe to shutdown normally here.
                        IsShutDown = true;
                        this.Shutdown();
                        return;
                    }
                }
                else
                {
                    // No view model means OnStartup did not finish, so the dispatcher is stopped
                    // without building any UI.
                    Application.Current.Dispatcher.InvokeShutdown();
                    return;
                }
            }

            if (MainWindow is MainWindow)
                return;

            // The splash is shown and the plugin core modules are loaded before the window is
            // created on the same view model.
            _mainWindowVM.splashWindowShow();
            KiesPluginHost pluginHost = _mainWindowVM.PluginHost;
            pluginHost.LoadPluginCoreModule();

            MainWindow window = new MainWindow(_mainWindowVM);
            this.MainWindow = window;
            window.Show();
        }

        /// <summary>
        /// Returns true and shows the error message at most once when PendingFileRenameOperations
        /// lists a file whose name contains "kies" and whose extension contains "dll" or "exe".
        /// Example: C:\Prog\Kies.Core.dll gives "kies.core.dll" and ".dll", so the result is true.
        /// </summary>
        private bool CheckPendingDeleteFile()
        {
            bool isRegistryValue = false;
            // If the key or value is missing, the result is not a string array, becomes null, and
            // the method returns false.
            string[] regiValue = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\Session Manager", @"PendingFileRenameOperations", string.Empty) as string[];
            if (regiValue != null)
            {
                foreach (string item in regiValue)
                {
                    if (Path.GetFileName(item).ToLowerInvariant().Contains("kies"))
                    {
                        if (Path.GetExtension(item).ToLowerInvariant().Contains("dll") || Path.GetExtension(item).ToLowerInvariant().Contains("exe"))
                        {
                            if (isRegistryValue == false)
                            {
                                System.Windows.MessageBox.Show(Res.MSG_ErrorDeviceManager);
                                isRegistryValue = true;
                            }
                        }
                    }
                }
            }

            return isRegistryValue;
        }

        /// <summary>
        /// Treats Kies.Common.Util.dll in the install folder as a leftover. While it exists, the
        /// method shows an error, tries to delete or rename it, and returns true so that this start
        /// is stopped.
        /// </summary>
        private bool CheckUnnecessaryCommonUtilFile()
        {
            bool isRegistryValue = false;
            // If the key is missing, GetValue gives null and TrimEnd throws; OnStartup's catch
            // then logs the error and startup goes on.
            string installPath = Registry.GetValue(@"HKEY_CURRENT_USER\Software\Quavilor\SUABnR2.0", "InstallPath", string.Empty) as string;
            installPath = installPath.TrimEnd(System.IO.Path.DirectorySeparatorChar);
            string deleteFilePath = installPath + @"\Kies.Common.Util.dll";
            // Example: InstallPath C:\Kies\ is trimmed to C:\Kies, giving
            // C:\Kies\Kies.Common.Util.dll and C:\Kies\Kies.Common.Util.old.
            string renameFilePath = Path.ChangeExtension(deleteFilePath, ".old");

            if (File.Exists(deleteFilePath))
            {
                System.Windows.MessageBox.Show(Res.MSG_ErrorDeviceManager);

                try
                {
                    File.Delete(deleteFilePath);
                }
                catch (Exception ex)
                {
                    THNRLogger.Log(ex.Message);
                }

                //file에 락이걸려서 지워지지 않음. 이름을 바꾸어 놓음.
                if (File.Exists(deleteFilePath))
                {
                    try
                    {
                        File.Move(deleteFilePath, renameFilePath);
                    }
                    catch (Exception ex)
                    {
                        THNRLogger.Log(ex.Message);
                    }
                }

                // Returns true even when the delete and the rename both failed; the next start
                // finds the file again.
                isRegistryValue = true;
            }
            else if (File.Exists(renameFilePath))
            {
                try
                {
                    // An .old file left by an earlier run is deleted quietly, and startup goes on.
                    File.Delete(renameFilePath);
                }
                catch (Exception ex)
                {
                    THNRLogger.Log(ex.Message);
                }
            }

            return isRegistryValue;
        }

        /// <summary>
        /// Checks for a Kies.Update process up to five times, one second apart. It returns true
        /// only if one is found on all five checks, so a clean result costs no wait and a running
        /// updater costs about five seconds.
        /// </summary>
        private bool IsKiesUpdateUtilRunning()
        {
            bool isRunning = true;

            for (int i = 0; i < 5; i++)
            {
                Process[] updaterProcesses = Process.GetProcessesByName("Kies.Update");
                if (updaterProcesses.Length <= 0)
                {
                    isRunning = false;
                    break;
                }
                Thread.Sleep(1000);
            }

            return isRunning;
        }
        private string GetAStoreMarketingWebNation()
        {
            string param = string.Empty;
            try
            {
                // Returns null when the key does not exist and "" when the value is missing;
                // callers treat both as no nation. Any exception also gives "".
                param = @Registry.GetValue(@"HKEY_CURRENT_USER\SOFTWARE\JavaSoft\Prefs\appket\ms", "nation", "") as string;
            }
            catch
            {
                param = string.Empty;
            }

            return param;
        }
        /// <summary>
        /// Hosts one shared RemotingObj at AStoreServer/AStoreRemoteObject, the URL that later
        /// instances call. Failure is only logged, for example when another process already owns
        /// the port name, and startup goes on without the server.
        /// </summary>
        private void StartAStoreServer()
        {
            try
            {
                Hashtable channelProperties = new Hashtable();
                channelProperties.Add("name", "AStoreServer");
                channelProperties.Add("portName", "AStoreServer");
                channelProperties.Add("typeFilterLevel", "Low");
                // Only processes of the user who runs this instance may connect to the channel.
                channelProperties.Add("authorizedGroup", WindowsIdentity.GetCurrent().Name);
                _astoreRemoteServerChannel = new IpcChannel(channelProperties,
                                                            new BinaryClientFormatterSinkProvider(channelProperties, null),
                                                            new BinaryServerFormatterSinkProvider(channelProperties, null));
                ChannelServices.RegisterChannel(_astoreRemoteServerChannel, false);
                // Singleton mode gives every client call the same server object.
                RemotingConfiguration.RegisterWellKnownServiceType(typeof(RemotingObj), "AStoreRemoteObject", WellKnownObjectMode.Singleton);

            }
            catch (Exception e) { THNRLogger.Log(string.Format("IpcChannel Create Error: {0}", e.Message)); }
        }

        /// <summary>
        /// Polls up to ten times, one second apart. It returns early only when a KiesLogger process
        /// exists and LogLevel is 0; with LogLevel 2 or the default -1, it waits the full ten
        /// seconds.
        /// </summary>
        private void WaitUntilRunningKiesLogger()
        {
            for (int i = 0; i < 10; i++)
            {
                Process[] processes = Process.GetProcesses();

                foreach (Process process in processes)
                {
                    if (process.ProcessName.ToUpper(System.Globalization.CultureInfo.InvariantCulture) == "KIESLOGGER")
                    {
                        object regiValue = Registry.GetValue(@"HKEY_CURRENT_USER\Software\Quavilor\SUABnR2.0\", @"LogLevel", -1);
                        // The value is parsed from its text form, so a non-numeric LogLevel throws
                        // here.
                        int mode = Int32.Parse(regiValue.ToString());
                        if (mode == 0)
                        {
                            return;
                        }
                    }
                }
                Thread.Sleep(1000);
            }
        }
    }
    /// <summary>
    /// Single shared handler that the App and MainWindow setters attach to a dispatcher.
    /// </summary>
    class KiesExceptionHandler
    {
        private static KiesExceptionHandler _instance;
        /// <summary>
        /// Created lazily on first use; every later call returns the same instance.
        /// </summary>
        public static KiesExceptionHandler Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new KiesExceptionHandler();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Write-only; assigning an application subscribes both handlers to its dispatcher, and
        /// each assignment adds them again.
        /// </summary>
        public Application App
        {
            set
            {
                value.Dispatcher.UnhandledException += Application_UnhandledException;
                value.Dispatcher.UnhandledExceptionFilter += Application_UnhandledExceptionFilter;
            }
        }

        /// <summary>
        /// Same hookup for a window's dispatcher.
        /// </summary>
        public Window MainWindow
        {
            set
            {
                value.Dispatcher.UnhandledException += Application_UnhandledException;
                value.Dispatcher.UnhandledExceptionFilter += Application_UnhandledExceptionFilter;
            }
        }

        #region Event handling

        /// <summary>
        /// Runs for each exception that the filter lets through. It marks every exception as
        /// handled at the end, so the dispatcher keeps running unless the process is killed below.
        /// </summary>
        void Application_UnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            if (Application.Current == null)
                return;

            // The plugin host is taken from the main window's DataContext. With no window, or a
            // different DataContext, it stays null and the dialog step returns 2 without showing a
            // popup.
            Window mw = Application.Current.MainWindow;
            try
            {
                IPluginHost pluginHost = null;
                if (mw != null)
                {
                    MainWindowVM mainWindowVM = mw.DataContext as MainWindowVM;
                    if (mainWindowVM != null)
                        pluginHost = mainWindowVM.PluginHost;
                }

                switch (ShowExceptionDialog(e, pluginHost))
                {
                    // The process is killed only for result 2 with no main window. With a window,
                    // result 2 falls through to Handled like the other choices.
                    case 2: //Shutdown
                        if (mw == null)
                        {
                            e.Handled = true;
                            Process.GetCurrentProcess().Kill();
                        }
                        break;

                    case 0: //Retry
                    case 1: //Close Plugin
                    case 3: //Ignore
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // If building or showing the report fails, a plain message box is shown and the
                // process is killed; failure of the kill itself is ignored.
                MessageBox.Show(ex.Message, "Fatal Error", MessageBoxButton.OK, MessageBoxImage.Error);

                try
                {
                    if (Process.GetCurrentProcess() != null)
                        Process.GetCurrentProcess().Kill();
                }
                catch
                {
                    //DO NOT ANYTHING
                    //시스템상에서 강제 종료 시킴
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// RequestCatch set to true makes the dispatcher raise UnhandledException for the exception
        /// instead of letting it go uncaught.
        /// </summary>
        void Application_UnhandledExceptionFilter(object sender, DispatcherUnhandledExceptionFilterEventArgs e)
        {
            e.RequestCatch = true;
        }
        #endregion


        /// <summary>
        /// Builds the text report, logs it, and shows the exception popup when a plugin host
        /// exists. It returns the popup's UserSelection as read after KiesPopupFrame.Show returns,
        /// or 2 when no host exists.
        /// </summary>
        private int ShowExceptionDialog(DispatcherUnhandledExceptionEventArgs e, IPluginHost pluginHost)
        {
            #region Exception.
            Exception exception = e.Exception;
            string exceptionMessage = "";
            // Walks the InnerException chain starting with the outer exception. The continue still
            // runs i++ and moves to the inner exception, so skipped wrappers still take up
            // numbers.
            for (int i = 1; exception != null; exception = exception.InnerException, i++)
            {
                // Example: a TargetInvocationException wrapping an IOException is skipped as
                // number 1, and the IOException appears as "####2's Inner Exception####".
                if (exception is System.Reflection.TargetInvocationException)
                    continue;

                exceptionMessage += "\n\n####" + i + "'s Inner Exception####\n";
                exceptionMessage += (exception.Message + "\n\n" + exception.GetType() + "\n\nStack Trace :\n");

                // Ampersands in stack traces become '*'; a missing trace is written as "None".
                if (exception.StackTrace != null)
                    exceptionMessage += exception.StackTrace.Replace('&', '*');
                else
                    exceptionMessage += "None";
            }

            KiesLogger.Log("Unhandled Exception : " + exceptionMessage);
            #endregion

            // The crash popup reads the host's settings, so it is shown once the main window has
            // one; the user's choice (1 sent, 2 go on) is the result.
            if (pluginHost != null)
            {
                // The popup gets both the text report and the original exception together with the
                // host.
                ExceptionPopupVM exceptionPopupVM = new ExceptionPopupVM(exceptionMessage, e.Exception, pluginHost);
                ExceptionPopup exceptionPopup = new ExceptionPopup();
                exceptionPopup.DataContext = exceptionPopupVM;
                KiesPopupFrame.Show(Application.Current.MainWindow, exceptionPopup, Res.MNU_Notice);
                return exceptionPopupVM.UserSelection;
            }

            return 2; //Shutdown
        }

    }
}
