/*
 * Drives the main window as its view model. It exposes the commands that the window's events,
 * menus and keys invoke, and the properties the layout binds to for sidebar width, window size,
 * splash text and download progress. Start-up is split across a separate STA splash thread, the
 * Loaded command and a later close of the splash. The Loaded command upgrades settings, applies
 * the theme, checks the plugin host, sends a one-time installer report and clears temp files. The
 * window is maximized and restored by hand: the previous bounds go into the Remembered properties,
 * and the target monitor is chosen by position or overlap. Closing is deferred through a
 * one-second idle timer, checked against busy devices and finished once by the Closed command;
 * beside it sit an add-on download and a three-step cab download and extract path.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Text;
using System.Windows.Input;
using System.Net;
using System.Threading;
using System.IO;
using System.Xml;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Kies.Common.DBManager;
using Kies.Common.Util;
using Kies.Interface.Device;
using Kies.Interface.Framework;
using Kies.Interface.MainUI;
using Kies.Interface.Multimedia;
using Kies.Locale.Resources;
using Kies.MainFrame.Popup;
using Kies.MVVM;
using Kies.UI.Controls;
using Kies.UI.Dialogs;
using Kies.UI.Util;
using Kies.Popup;
using Kies.Theme;
using System.Windows.Media;
using Microsoft.Win32;
using System.Management;
using System.ComponentModel;
using GongSolutions.Wpf.DragDrop;
using Kies.Common.DeviceService;
using Kies.Interface.Util;
using CabLib;
using Kies.Interface;
using Screen = System.Windows.Forms.Screen;
using Rectangle = System.Drawing.Rectangle;

#endregion

namespace Kies.MainFrame
{
    public partial class MainWindowVM : ViewModelBase
    {        
        #region FIELD
        /// <summary>
        /// Static, so it is shared by every instance. The cab completion handler signals it once
        /// for each file that finishes in the three-step download.
        /// </summary>
        private static AutoResetEvent _downloadWait = new AutoResetEvent(false);

		private KiesPluginHost _pluginHost;
		/// <summary>
		/// Builds the host on first read, so this getter never returns null. The first access
		/// anywhere in the class, even a null check, creates it.
		/// </summary>
		public KiesPluginHost PluginHost
		{
			get
			{
				if (_pluginHost == null)
					_pluginHost = new KiesPluginHost();
				return _pluginHost;
			}
		}

		private bool _IsActive;
        /// <summary>
        /// Upper bound for the sidebar width. iria_RichInfoAreaWidthChanged only lowers it, down to
        /// a floor of 120, and SidebarDragDeltaCommand_Execute resets it from the dock panel width
        /// minus 574.
        /// </summary>
        private double _SideBarMaxWidth = 628d;
        private double _MainDockPanelWidth;
        private double _MainDockPanelHeight;
        private bool _IsButtonMaximized;
        private HorizontalAlignment _RightThumbHorizontalAlignment = HorizontalAlignment.Right;
        /// <summary>
        /// Null means not derived yet. The ToolTipStringMaxButton getter fills it from
        /// IsButtonMaximized on first read, and IsButtonMaximized overwrites it on every set.
        /// </summary>
        private string _ToolTipStringMaxButton = null;
        private bool _IsNotifyLastVersion;
        private string _DownLoadingProgressMessage = "";
        private string _DownLoadingErrMessage = "";
        private int _DownLoadingProgressValue;
        private string _DownLoadingProgressValueText = "";
        private bool _isLoadedCommandCalled = false;
        /// <summary>
        /// Lets ClosedCommand_Execute run its shutdown steps a single time, however many callers
        /// reach it.
        /// </summary>
        private bool _isClosedCommandCalled = false;
        private RelayCommand _LoadedCommand;
        private bool _IsCurrentSetting = false;
        private string _SplashText = string.Empty;
        private Visibility _SplashLoadingVisbility = Visibility.Collapsed;
        /// <summary>
        /// Main window handle, taken in LoadedCommand_Execute together with the message hook. It
        /// stays IntPtr.Zero if that step fails.
        /// </summary>
        private IntPtr hWindow = IntPtr.Zero;
        private SplashWindow _splashWindow;
        /// <summary>
        /// Written by splashWindowClose on the caller's thread and read on the splash thread. If
        /// the flag is set before the splash window exists, the splash thread closes its own window
        /// after creating it.
        /// </summary>
        private volatile bool _isSplashClosed = false;
        private RelayCommand _TitlebarMouseLeftButtonDownCommand;
        /// <summary>
        /// Environment.TickCount of the previous title-bar click, or 0 before the first one. The
        /// next click is compared against it to detect a double click.
        /// </summary>
        private int _LastTitleClickTickCount = 0;
        private RelayCommand _PreviewMouseLeftButtonDownCommand;
        private RelayCommand _MediaControllerLoadedCommand;
        private MediaControllerVM _MediaControllerVM;
        private bool isMediaControllerLoadedCommandCalled = false;
        private bool _IsStatusBarLoadedCommandCalled = false;
        private RelayCommand _StatusBarLoadedCommand;
        private RelayCommand _SizeChangedCommand;
        private RelayCommand _ContentAreaSizeChangedCommand;
        private RelayCommand _PreviewKeyDownCommand;
        private RelayCommand _DeactivatedCommand;
        private RelayCommand _ActivatedCommand;        
        private RelayCommand _MinimizeCommand;
        private RelayCommand _MaximizeCommand;
        private double _RememberedLeft;
        private double _RememberedTop;
        private RelayCommand _ClosingCommand;
        private RelayCommand _DefaultThemeCommand;
        private RelayCommand _SimpleThemeCommand;
        private RelayCommand _ClosedCommand;
        private RelayCommand _SidebarDragDeltaCommand;
        private RelayCommand _RightThumbResizeDragDeltaCommand;
        private System.Windows.Threading.DispatcherTimer _checkEmergency;
        /// <summary>
        /// These four fields are shared by the module download paths. The cab steps read the URL
        /// and the temp folder, and the extract step moves files into _installPath.
        /// </summary>
        WebClient _downloadClient = new WebClient();
        string _tempDownloadPath = string.Empty;
        string _downLoadUrl = string.Empty;
        string _installPath = string.Empty;
        bool _isAlreadyExecuteLiveUpdate = false;
        private RelayCommand _CloseMenuCommand;
        private RelayCommand _ModeChangeCommandd;
        private RelayCommand _UpdateConfirmCommand;
        private RelayCommand _SerialSearchCommand;
        private DeviceSearchLib.DeviceSearch _deviceSearch;
        private SerialSearch _serialSearch;
        private SerialSearchVM _serialSearchVM;
        private RelayCommand _ConnectToBluetoothDeviceCommand;
        private RelayCommand _kiesHelpCommand;
        private HelpWindow _helpWin;
        private RelayCommand _startRestoreMenuItemClickCommand;
        private RelayCommand _execAllShareCommand;
        private RelayCommand _forceCrashMenuCommand;
        private RelayCommand _execKiesVideoGuideCommand;
        private RelayCommand _execKiesAirMessageCommand;
        /// <summary>
        /// Index of the cab file being fetched. DownloadKAMFile maps 0, 1 and 2 to a file name;
        /// once a completion pushes it above 2, extraction runs instead of another download.
        /// </summary>
        int _downloadStep = 0;
        /// <summary>
        /// Progress state for the add-on install popup. It is replaced on each install attempt and
        /// bound as DataContext to BPC, the modal progress control.
        /// </summary>
        WebDownLoaingPopupVM _moduleDownloadInfo;
        private Kies.Common.Util.WebDownloader _webDownload;
        private BasicProgressControl BPC;

        /// <summary>
        /// Reports the installer's environment once. Do reads a marker key written at install time
        /// and gathers machine facts through the private helpers below. It adds each fact to the
        /// manager as an installer action, then deletes the marker so later launches skip the
        /// report.
        /// </summary>
        private static class InstallerCRMOperator
        {
            /// <summary>
            /// Needs both the marker key and its Duration value. If either is missing, it returns
            /// before gathering anything, and the finally block still closes an opened key.
            /// </summary>
            public static void Do(ICRMManager manager)
            {
                RegistryKey installer_key = null;
                try
                {
                    string subKey = @"Software\Quavilor\SUABnR2.0\CRM_INSTALLER";
                    installer_key = Registry.CurrentUser.OpenSubKey(subKey);
                    if (installer_key == null)
                        return;

                    object objDuration = installer_key.GetValue("Duration");
                    if (objDuration == null)
                        return;

                    // Install - Region
                    string Region = GetRegion();

                    // Install - CPU
                    string CPU = GetCPUName();

                    // Install - Memory
                    string Memory = GetPhysicalMemory().ToString();

                    // Install - OS
                    string OS = GetOSVersion();

                    // Install - Language
                    string Language = GetLanguage();

                    // Install - .Net framework
                    string NETFramework = GetDotNetVersion();

                    // Install - IE version
                    string IE = GetIEVersion();

                    // Install - Install Duration
                    string Duration = objDuration.ToString();

                    // Install - Outlook version
                    string Outlook = GetOutlookVersion().ToString();
                    // Install - isAdmin
                    string isAdmin = GetIsAdmin();

                    // 1: Install - Region
                    manager.AddAction(CRM_Category.Installer, InstallerAction.Install_Region, Region, true);

                    // 2: Install - CPU
                    manager.AddAction(CRM_Category.Installer, InstallerAction.Install_CPU, CPU, true);

                    // 3: Install - Memory
                    manager.AddAction(CRM_Category.Installer, InstallerAction.Install_PhysicalMemory, Memory, true);

                    // 4: Install - OS version
                    manager.AddAction(CRM_Category.Installer, InstallerAction.Install_OS, OS, true);

                    // 5: Install - Kies.exe region
                    manager.AddAction(CRM_Category.Installer, InstallerAction.Install_KIES_REGION, Region, true);

                    // 6: Install - Kies.exe Language
                    manager.AddAction(CRM_Category.Installer, InstallerAction.Install_KIES_LANGUAGE, Language, true);

                    // 7: Install - .Net framework
                    manager.AddAction(CRM_Category.Installer, InstallerAction.Install_DOTNETFRAMEWORK, NETFramework, true);

                    // 8: Install - IE version
                    manager.AddAction(CRM_Category.Installer, InstallerAction.Install_IEVERSION, IE, true);

                    // 9: Install - Duration
                    manager.AddAction(CRM_Category.Installer, InstallerAction.Install_DURATION, Duration, true);

                    // 10: Install - Outlook version
                    manager.AddAction(CRM_Category.Installer, InstallerAction.Install_OUTLOOK, Outlook, true);

                    // 11: Install - isAdmin
                    manager.AddAction(CRM_Category.Installer, InstallerAction.Install_ISADMIN, isAdmin, true);

                    // The key is closed before it is deleted, and deleting it keeps the report
                    // from being sent again. An exception anywhere above skips the deletion, so
                    // the marker survives and the whole report is attempted again on the next
                    // launch.
                    installer_key.Close();
                    Registry.CurrentUser.DeleteSubKey(subKey);
                }
                catch (Exception e)
                {
                    THNRLogger.Log(e.StackTrace);
                }
                finally
                {
                    // Runs on every exit path, the early returns included, so an opened marker key
                    // is released even when nothing is reported.
                    if (installer_key != null)
                        installer_key.Close();
                }
            }

            /// <summary>
            /// Returns an empty string when the settings key or its Region value is absent;
            /// otherwise returns the stored value as text. The same value is reported under two
            /// installer actions in Do.
            /// </summary>
            private static string GetRegion()
            {
                string subKey = @"Software\Quavilor\SUABnR2.0";
                RegistryKey kies_key = Registry.CurrentUser.OpenSubKey(subKey);
                if (kies_key == null)
                    return string.Empty;

                object objRegion = kies_key.GetValue("Region");
                kies_key.Close();

                if (objRegion == null)
                    return string.Empty;

                return objRegion.ToString();
            }

            /// <summary>
            /// Same lookup as GetRegion but for the Language value: an empty string when the key or
            /// the value is missing.
            /// </summary>
            private static string GetLanguage()
            {
                string subKey = @"Software\Quavilor\SUABnR2.0";
                RegistryKey kies_key = Registry.CurrentUser.OpenSubKey(subKey);
                if (kies_key == null)
                    return string.Empty;

                object objLang = kies_key.GetValue("Language");
                kies_key.Close();

                if (objLang == null)
                    return string.Empty;

                return objLang.ToString();
            }

            /// <summary>
            /// Only the first processor WMI returns is named, because the loop breaks after one
            /// item. A query failure is logged and leaves the empty string.
            /// </summary>
            private static string GetCPUName()
            {
                string ret = "";
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("select Name from Win32_Processor");
                try
                {
                    foreach (ManagementObject mo in searcher.Get())
                    {
                        ret = mo["Name"].ToString();
                        break;
                    }
                }
                catch (Exception e)
                {
                    THNRLogger.Log(e.ToString());
                }
                return ret;
            }

            /// <summary>
            /// Adds up the Capacity in bytes of every memory module and converts to whole mebibytes
            /// by integer division. Two modules of 4294967296 bytes give 8589934592 / 1048576 =
            /// 8192. A failure part-way returns the partial sum, converted the same way.
            /// </summary>
            private static ulong GetPhysicalMemory()
            {
                ulong ret = 0;
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("select Capacity from Win32_PhysicalMemory");
                try
                {
                    foreach (ManagementObject mo in searcher.Get())
                    {
                        foreach (PropertyData data in mo.Properties)
                        {
                            ret += (ulong)data.Value;
                        }
                    }
                }
                catch (Exception e)
                {
                    THNRLogger.Log(e.ToString());
                }
                return ret / 1048576;
            }

            private static string GetOSVersion()
            {
                return Environment.OSVersion.ToString();
            }

            /// <summary>
            /// Maps the running CLR version to a coarse label. "4.0.30319.42000" starts with 4 and
            /// gives "4.0"; any other version, such as "2.0.50727.8000", gives "3.5".
            /// </summary>
            private static string GetDotNetVersion()
            {
                string version = Environment.Version.ToString();
                if (version.StartsWith("4"))
                    return "4.0";

                return "3.5";
            }

            /// <summary>
            /// Reads the browser's Version value from the local-machine key named below. An empty
            /// string means the key itself is absent.
            /// </summary>
            private static string GetIEVersion()
            {
                // HKEY_LOCAL_MACHINE\Software\Microsoft\Internet Explorer Version
                string subKey = @"Software\Microsoft\Internet Explorer";
                RegistryKey key = Registry.LocalMachine.OpenSubKey(subKey);
                if (key == null)
                    return string.Empty;

                string ret = key.GetValue("Version").ToString();
                key.Close();
                return ret;
            }

            /// <summary>
            /// First tries the version-independent ProgID. Failing that, it parses each subkey name
            /// under the per-user key as an en-US number, skipping names that do not parse, and
            /// retries with the highest as a versioned ProgID. Subkeys 14.0, 15.0 and Common give
            /// 15. Registry errors are swallowed and count as not found.
            /// </summary>
            private static bool IsOutlookInstalled()
            {
                Type typeOfOutlook = Type.GetTypeFromProgID("Outlook.Application", false);
                if (typeOfOutlook == null)
                {
                    RegistryKey regkey = null; 
                    try
                    {
                        regkey = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Office", false);
                        if (regkey != null)
                        {
                            double maxVersion = 0; double versionOfSubkeyVal = 0;
                            string[] subKeys = regkey.GetSubKeyNames();
                            for (int i = 0; i < subKeys.Length; i++)
                            {
                                versionOfSubkeyVal = 0;
                                try
                                {
                                    // A name that is not a number throws here. The catch leaves
                                    // the value at 0, so such names never raise maxVersion.
                                    versionOfSubkeyVal = Convert.ToDouble(subKeys[i], CultureInfo.CreateSpecificCulture("en-US").NumberFormat);
                                }
                                catch
                                {
                                }

                                if (versionOfSubkeyVal > maxVersion)
                                    maxVersion = versionOfSubkeyVal;
                            }

                            regkey.Close();
                            if (maxVersion != 0)
                            {
                                // maxVersion.ToString() uses the current culture, and some
                                // cultures write 15.5 as 15,5. The comma is turned back into a dot
                                // so the ProgID text stays the same in every culture.
                                typeOfOutlook = Type.GetTypeFromProgID("Outlook.Application." + maxVersion.ToString().Replace(",", "."), false);
                            }
                        }
                    }
                    catch
                    {
                        if (regkey != null)
                            regkey.Close();
                    }
                }

                return typeOfOutlook != null;
            }

            /// <summary>
            /// Reads the CurVer default value and returns the number after its last dot, so a value
            /// ending in .16 gives 16. Any of these ends in 9: no key, no dot in the value, or a
            /// parse or registry error. When the key has no default value, the fallback text passed
            /// to GetValue also ends in .9.
            /// </summary>
            private static int GetOutlookVersion()
            {
                RegistryKey regkey = null;

                try
                {
                    regkey = Registry.ClassesRoot.OpenSubKey(@"Outlook.Application\CurVer", false);
                    if (regkey != null)
                    {
                        string outlookClsId = regkey.GetValue("", "Outlook.Application.9").ToString();
                        regkey.Close();
                        int pos = outlookClsId.LastIndexOf(".");

                        if (pos >= 0)
                        {
                            // Removing everything up to and including the last dot leaves only the
                            // trailing version digits for Convert.ToInt32.
                            outlookClsId = outlookClsId.Remove(0, pos + 1);
                            return Convert.ToInt32(outlookClsId);
                        }
                    }
                }
                catch (Exception e)
                {
                    THNRLogger.Log(e.ToString());
                    if (regkey != null)
                        regkey.Close();
                }
                return 9;
            }

            /// <summary>
            /// Reports "Administrator" when the current Windows identity is in the built-in
            /// Administrators role, otherwise "User".
            /// </summary>
            private static string GetIsAdmin()
            {
                WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
                if (!principal.IsInRole(WindowsBuiltInRole.Administrator))
                    return "User";
                else
                    return "Administrator";                
            }
        }
        #endregion

        #region CONSTRUCTOR
        /// <summary>
        /// Only checks the shutdown flag. The real start-up work is in splashWindowShow and
        /// LoadedCommand_Execute.
        /// </summary>
        public MainWindowVM()
        {                        
            if (((App)Application.Current).IsShutDown)
                return;
        }
        /// <summary>
        /// Starts the splash on its own thread. If the thread cannot be created, the failure is
        /// logged and start-up continues without a splash.
        /// </summary>
        public void splashWindowShow()
        {
            Thread thd = null;

            try
            {
                thd = new Thread(SplashWindowPopupThread);
            }
            catch
            {
                KiesLogger.Log("[MainWindow] - Fail to create SplashWindowPopupThread");
            }

            if (thd != null)
            {
                // WPF windows need an STA thread. A separate thread with its own dispatcher lets
                // the splash render while the main thread is busy loading.
                thd.SetApartmentState(ApartmentState.STA);
                thd.Name = "SplashWindowPopupThread";
                // Not started in start-up-execute mode, so no splash is shown there and the
                // unstarted thread object is dropped. It is a foreground thread, so once started
                // it lasts until its dispatcher is shut down.
                if (Application.Current != null && ((App)Application.Current).IsStartUpExecute == false)
                    thd.Start();
            }
        }
        #endregion

        /// <summary>
        /// Scans the running processes before start-up. A few names are ended at once, and under
        /// KO-KR one is offered for closing on its own. Names on the kill list block start-up
        /// unless the user agrees to end them. Returns true when start-up may go on, and false when
        /// the user refuses or start-up-execute mode is active with a blocking process found.
        /// </summary>
        public bool KillNeedlessProcess()
        {
            IList<NeedlessProcessInfo> killList = new List<NeedlessProcessInfo>();
            killList.Add(new NeedlessProcessInfo("AMCOMS~1", NeedlessProcessEnum.PCManagerPlus));
            killList.Add(new NeedlessProcessInfo("PCManagerPlus_Main", NeedlessProcessEnum.PCManagerPlus));
            killList.Add(new NeedlessProcessInfo("NewPCStudio", NeedlessProcessEnum.NewPCStudio));
            killList.Add(new NeedlessProcessInfo("NPSAgent", NeedlessProcessEnum.NewPCStudio));
            killList.Add(new NeedlessProcessInfo("Dosirak", NeedlessProcessEnum.Dosirak));
            string lang = RegistryManager.LanguageCulture.ToString().ToUpperInvariant();
            // Outside the KO-KR culture this process is on the kill list. Under KO-KR it is
            // instead offered for closing one by one in the loop below.
            if (!lang.Equals("KO-KR"))
            {
                killList.Add(new NeedlessProcessInfo("Melon", NeedlessProcessEnum.Melon));
            }
            killList.Add(new NeedlessProcessInfo("AMiniLauncher", NeedlessProcessEnum.KiesMini));
            killList.Add(new NeedlessProcessInfo("AMiniVersionCheck", NeedlessProcessEnum.KiesMini));

            Process[] processList = Process.GetProcesses();
            bool toKill = false;
            // The crash-report flag is cleared first, then set to 1 inside the loop only if the
            // process checked just below is running.
            Kies.Common.Util.RegistryManager.SetValue<int>(string.Empty, "IsAutoCrashReport", 0, RegistryValueKind.DWord);

            foreach (Process p in processList)
            {
                if (p.ProcessName.ToUpperInvariant() == "DRMMAIN")
                {
                    Kies.Common.Util.RegistryManager.SetValue<int>(string.Empty, "IsAutoCrashReport", 1, RegistryValueKind.DWord);
                }
                // A match only records the process and sets toKill. Nothing on the kill list is
                // ended until the user agrees further down.
                foreach (NeedlessProcessInfo info in killList)
                {
                    if (p.ProcessName.ToUpperInvariant() == info.ProcessName.ToUpperInvariant())
                    {
                        info.WorkingProcess = p;
                        toKill = true;
                    }
                }

                // These two names are ended immediately, without asking. A failure to end one is
                // logged and the scan continues with the next process.
                if (p.ProcessName.ToUpper() == "FUSBCOMMANDER")
                {
                    try
                    {
                        p.Kill();
                    }
                    catch (Exception ex)
                    {
                        KiesLogger.Log(p.ProcessName + ":" + ex.ToString());
                    }
                }
                else if (p.ProcessName.ToUpper() == "SELFMV2")
                {
                    try
                    {
                        p.Kill();
                    }
                    catch (Exception ex)
                    {
                        KiesLogger.Log(p.ProcessName + ":" + ex.ToString());
                    }
                }
                else if (lang.Equals("KO-KR") && p.ProcessName.ToUpper() == "MELON")
                {
                    // Under KO-KR this process is ended only if the user answers Yes to the fixed
                    // Korean prompt. No leaves it running and does not stop start-up.
                    string msg = "멜론 프로그램이 실행중입니다.\r\n일반폰(피처폰)은 장치 인식이 안될 수 있으므로 멜론 프로그램 종료가 필요합니다. \r\n지금 종료하시겠습니까?";
                    MessageBoxResult result = MessageBox.Show(msg, "Kies", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                    if (result == MessageBoxResult.Yes)
                    {
                        try
                        {
                            p.Kill();
                        }
                        catch (Exception ex)
                        {
                            KiesLogger.Log(p.ProcessName + ":" + ex.ToString());
                        }
                    }
                }
            }

            if (toKill)
            {
                // In start-up-execute mode no dialog appears. The method returns false and leaves
                // the found processes running.
                if (((App)Application.Current).IsStartUpExecute)
                    return false;

                string msg = Kies.Locale.Resources.Res.MSG_CannotRunKies + "\r\n";
                string detail = "";
                // Builds one line per category, in enum order, even when several processes of that
                // category are running. Finding both names of the first category produces a single
                // line.
                foreach (NeedlessProcessEnum key in Enum.GetValues(typeof(NeedlessProcessEnum)))
                {
                    foreach (NeedlessProcessInfo info in killList)
                    {
                        if (info.NeedlessProcEnum == key && info.WorkingProcess != null)
                        {
                            detail += "  - " + Enum.GetName(typeof(NeedlessProcessEnum), key) + "\r\n";
                            break;
                        }
                    }
                }

                MessageBoxResult result = MessageBox.Show(msg + detail,
                                "Kies", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);

                // Yes ends every recorded process, and the method returns true even if some Kill
                // calls failed and were only logged. No shows which programs to close and returns
                // false.
                if (result == MessageBoxResult.Yes)
                {
                    foreach (NeedlessProcessInfo info in killList)
                    {
                        if (info.WorkingProcess != null)
                        {
                            try
                            {
                                info.WorkingProcess.Kill();
                            }
                            catch (Exception ex)
                            {
                                KiesLogger.Log(info.ProcessName + ":" + ex.ToString());
                            }
                        }
                    }
                }
                else
                {
                    msg = Kies.Locale.Resources.Res.MSG_CloseForRunKies + "\r\n";
                    MessageBox.Show(msg + detail, "Kies", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return false;
                }
            }

            return true;
        }
        
        #region Binding Property
        /// <summary>
        /// The layout properties in this region raise PropertyChanged only when the value actually
        /// changes. The download properties and IsButtonMaximized raise it on every set.
        /// </summary>
        public bool IsActive
        {
            get { return _IsActive; }
            set
            {
                if (_IsActive != value)
                {
                    _IsActive = value;
                    OnPropertyChanged("IsActive");
                }
            }
        }

        public double SideBarMaxWidth
        {
            get { return _SideBarMaxWidth; }
            set
            {
                if (_SideBarMaxWidth != value)
                {
                    _SideBarMaxWidth = value;
                    OnPropertyChanged("SideBarMaxWidth");
                }
            }
        }

        public double MainDockPanelWidth
        {
            get { return _MainDockPanelWidth; }
            set
            {
                if (_MainDockPanelWidth != value)
                {
                    _MainDockPanelWidth = value;
                    OnPropertyChanged("MainDockPanelWidth");
                }
            }
        }

        public double MainDockPanelHeight
        {
            get { return _MainDockPanelHeight; }
            set
            {
                if (_MainDockPanelHeight != value)
                {
                    _MainDockPanelHeight = value;
                    OnPropertyChanged("MainDockPanelHeight");
                }
            }
        }

        /// <summary>
        /// Kept in user settings, where a stored 0 reads as 190. Each set writes and saves the
        /// settings file at once, so a drag that sets it on every delta saves on every delta. A
        /// save error is logged and the change is still announced.
        /// </summary>
        public double SideBarWidth
        {
            get
            {
                if (Kies.Properties.Settings.Default.SideBarWidth == 0)
                    return 190;
                else
                    return Kies.Properties.Settings.Default.SideBarWidth;
            }
            set
            {
                Kies.Properties.Settings.Default.SideBarWidth = value;
                try
                {
                    Kies.Properties.Settings.Default.Save();
                }
                catch (Exception e)
                {
                    KiesLogger.Log(e.ToString());
                }
                OnPropertyChanged("SideBarWidth");
            }
        }
        /// <summary>
        /// Last width reported by the content area's SizeChanged. SidebarDragDeltaCommand_Execute
        /// subtracts it from the dock panel width to get the sidebar width.
        /// </summary>
        private double ContentAreaWidth
        {
            get;
            set;
        }
        /// <summary>
        /// Also switches the maximize button tooltip between the restore and maximize texts,
        /// through ToolTipStringMaxButton's setter, which raises its own change notification.
        /// </summary>
        public bool IsButtonMaximized
        {
            get { return _IsButtonMaximized; }
            set
            {
                _IsButtonMaximized = value;
                OnPropertyChanged("IsButtonMaximized");
                if (value == true)
                    ToolTipStringMaxButton = Kies.Locale.Resources.Res.MSG_ReturnSize;
                else
                    ToolTipStringMaxButton = Kies.Locale.Resources.Res.MSG_MaxiumSize;
            }
        }

        /// <summary>
        /// Looks for the uninstall entry first under the native path, then under Wow6432Node.
        /// Registry.GetValue returns null only when the key is missing, and returns the "" default
        /// when only DisplayName is missing. An entry without a DisplayName therefore still counts
        /// as installed.
        /// </summary>
        public bool IsMDGInstalled
        {
            get
            {
                string instKiesMDG = Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE" +
                    "\\Microsoft\\Windows\\CurrentVersion\\UnInstall\\{DD8E31B0-E088-4430-AA6A-6AB325676710}",
                    "DisplayName", "") as string;

                if (instKiesMDG == null)
                {
                    instKiesMDG = Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE" +
                        "\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{DD8E31B0-E088-4430-AA6A-6AB325676710}",
                        "DisplayName", "") as string;
                    if (instKiesMDG == null)
                        return false;
                    else
                        return true;
                }
                else
                    return true;
            }
        }

        /// <summary>
        /// Derives the text lazily from IsButtonMaximized when nothing has been stored. After that,
        /// whatever the setter last stored is returned.
        /// </summary>
        public string ToolTipStringMaxButton
        {
            get
            {
                if (_ToolTipStringMaxButton != null) return _ToolTipStringMaxButton;

                if (this.IsButtonMaximized == true)
                    _ToolTipStringMaxButton = Kies.Locale.Resources.Res.MSG_ReturnSize;
                else
                    _ToolTipStringMaxButton = Kies.Locale.Resources.Res.MSG_MaxiumSize;
                return _ToolTipStringMaxButton;
            }
            set
            {
                _ToolTipStringMaxButton = value;
                OnPropertyChanged("ToolTipStringMaxButton");
            }
        }

        public HorizontalAlignment RightThumbHorizontalAlignment
        {
            get { return _RightThumbHorizontalAlignment; }
            set
            {
                if (_RightThumbHorizontalAlignment != value)
                {
                    _RightThumbHorizontalAlignment = value;
                    OnPropertyChanged("RightThumbHorizontalAlignment");
                }
            }
        }

        public bool IsNotifyLastVersion
        {
            set { _IsNotifyLastVersion = value; }
        }

        /// <summary>
        /// The download text and value properties below are bound by the progress view.
        /// SetDownLoadProgressNumber keeps DownLoadingProgressValue and its percent text in step.
        /// </summary>
        public string DownLoadingProgressMessage
        {
            get { return _DownLoadingProgressMessage; }
            set
            {
                _DownLoadingProgressMessage = value;
                OnPropertyChanged("DownLoadingProgressMessage");
            }
        }

        public string DownLoadingErrMessage
        {
            get { return _DownLoadingErrMessage; }
            set
            {
                _DownLoadingErrMessage = value;
                OnPropertyChanged("DownLoadingErrMessage");
            }
        }

        public string DownLoadingProgressValueText
        {
            get { return _DownLoadingProgressValueText; }
            set
            {
                _DownLoadingProgressValueText = value;
                OnPropertyChanged("DownLoadingProgressValueText");
            }
        }

        public int DownLoadingProgressValue
        {
            get { return _DownLoadingProgressValue; }
            set
            {
                _DownLoadingProgressValue = value;
                OnPropertyChanged("DownLoadingProgressValue");
            }
        }
        #endregion
        #region Loaded
        /// <summary>
        /// Built once and cached; CanExecute is always true.
        /// </summary>
        public ICommand LoadedCommand
        {
            get
            {
                if (_LoadedCommand == null)
                {
                    _LoadedCommand = new RelayCommand(
                        (object execute) => { LoadedCommand_Execute(); },
                        (object canexecute) => { return true; });
                }

                return _LoadedCommand;
            }
        }

        /// <summary>
        /// Runs start-up in order. It carries settings over once, prepares the host folder, hides
        /// the main window and stops if shutdown is flagged. It then applies the default theme,
        /// refuses to continue without the device manager COM registration, hooks plugin tree
        /// changes and culture layout, and shuts down in start-up-execute mode. Otherwise it loads
        /// plugin configuration, sends the installer report, clears temp files, and installs the
        /// message hook and the disconnect handler.
        /// </summary>
        public void LoadedCommand_Execute()
        {
            if(Kies.Properties.Settings.Default != null)
            {
                // Upgrade copies values from an earlier settings version. The flag is cleared and
                // saved even when Upgrade throws, so a failed copy is not tried again.
                if (Kies.Properties.Settings.Default.UpgradeRequired == true)
                {
                    KiesLogger.Log("KiesMain Update User information");
                    try
                    {
                        Kies.Properties.Settings.Default.Upgrade();
                    }
                    catch
                    {
                        KiesLogger.Log("KiesMain Update User information Parse Fail");
                    }
                    Kies.Properties.Settings.Default.UpgradeRequired = false;
                    Kies.Properties.Settings.Default.Save();
                }
            }

			// Reading PluginHost here creates the host if no earlier code has, so the null check
			// always passes.
			if (PluginHost != null)
				PluginHost.CreateDefaultFolder();

            _isLoadedCommandCalled = true;

            // The main window stays hidden while the rest of start-up runs.
            if (Application.Current != null && Application.Current.MainWindow != null)
                Application.Current.MainWindow.Hide();

            THNRLogger.OutputDebugString("[MainWindowVM] LoadedCommand_Execute");
            if (Application.Current == null || ((App)Application.Current).IsShutDown)
                return;

            // Loads the default theme dictionary before any plugin view is built from it.
            if (Application.Current.Resources != null)
                Application.Current.Resources.Source = KiesTheme.ThemeList[Kies.Theme.Themes.Default];

            // Without the device manager COM registration the user is told and the application
            // shuts down. IsShutDown is set first so code that checks it, this method and the
            // constructor included, stops early.
            if (PluginHost == null || !PluginHost.IsDeviceManagerCOMRegistered())
            {
                KiesMessageBox.Show(Res.MSG_ErrorDeviceManager);
                if (Application.Current != null)
                    ((App)Application.Current).IsShutDown = true;

                if (Application.Current != null)
                    Application.Current.Shutdown();
                return;
            }

            THNRLogger.OutputDebugString("[MainWindowVM] Call RegisterEventWindow~!");
            Kies.Common.DeviceServiceLib.FileService.CoreWrapper.DevFileServiceWrapper.RegisterEventWindow(Application.Current.MainWindow);

            try
            {
                if (PluginHost != null && PluginHost.PluginTree != null)
                {
                    // PluginTree_PropertyChanged keeps the rich-info width handler attached to
                    // whichever plugin is current, and reacts to plugin and playlist switches.
                    PluginHost.PluginTree.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(PluginTree_PropertyChanged);
                    ((App)Application.Current).PluginHost = PluginHost;
                }

                InitRTL();

                // Start-up-execute mode ends here: after the culture setup, but before plugin
                // configuration and the installer report.
                if (((App)Application.Current).IsStartUpExecute)
                {
                    ((App)Application.Current).IsShutDown = true;
                    ((App)Application.Current).Shutdown();
                    return;
                }

                PluginHost.LoadPluginConfiguration();
                // Sends the installer report at most once per marker key; InstallerCRMOperator.Do
                // deletes the key after a successful report.
                InstallerCRMOperator.Do(PluginHost.CRMManager);

                // Only files whose full path contains ~tempF are removed from the
                // Documents\TempFiles folder. Other files there are left in place.
                string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\TempFiles";
                if (Directory.Exists(path) == true)
                {
                    string[] filesInPath = Directory.GetFiles(path);
                    foreach (string fi in filesInPath)
                    {
                        if(fi.Contains("~tempF"))
                            File.Delete(fi);
                    }
                }

                // Every file in Documents\SelfMV is removed. Attributes are reset to Normal first
                // because File.Delete refuses read-only files.
                path = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\SelfMV";
                if (Directory.Exists(path) == true)
                {
                    string[] filesInPath = Directory.GetFiles(path);
                    foreach(string pathName in filesInPath)
                    {
                        File.SetAttributes(pathName, FileAttributes.Normal);
                        File.Delete(pathName);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in this block is logged and start-up carries on. One locked temp
                // file ends the rest of the cleanup, but the message hook and the disconnect
                // handler below are still installed.
                THNRLogger.Log("MainWindowVM - LoadedCommand_Execute Exception" + ex.Message + "inner Exception " + ex.InnerException);
            }

            try
            {
                // Both the handle and the hook come from the main window's HwndSource. A failure
                // here is ignored and leaves hWindow as IntPtr.Zero.
                hWindow = (PresentationSource.FromVisual(Application.Current.MainWindow) as HwndSource).Handle;

                HwndSource source = PresentationSource.FromVisual(Application.Current.MainWindow) as HwndSource;
                source.AddHook(new HwndSourceHook(WndProc));
            }
            catch
            {
            }

            if (PluginHost.DeviceCenter != null)
            {
                PluginHost.DeviceCenter.OnDeviceDisconnected += new DeviceEventHandler(DeviceCenter_OnDeviceDisconnected);
            }
        }

        #endregion

        void DeviceCenter_OnDeviceDisconnected(IDeviceHelper deviceHelper)
        {
        }

        /// <summary>
        /// Returns IntPtr.Zero and leaves handled false, so every message continues to the window's
        /// normal processing.
        /// </summary>
        IntPtr WndProc(IntPtr hwnd, int nMsg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            return IntPtr.Zero;
        }

        /// <summary>
        /// Uses the culture stored in the registry. AR-AE and HE-IL flip the default flow-direction
        /// resource to right-to-left and move the resize thumb to the left edge. KO-KR, ZH-CN and
        /// JA-JP swap in a font family with fallbacks. The main window's Language is then set to
        /// that culture tag.
        /// </summary>
        private void InitRTL()
        {
            if (Application.Current == null || Application.Current.Resources == null)
                return;

            String culture = Kies.Common.Util.RegistryManager.LanguageCulture.ToString().ToUpperInvariant();
            if (String.IsNullOrEmpty(culture))
                return;
            if (culture.Equals("AR-AE") || culture.Equals("HE-IL"))
            {
                // Each resource is replaced only when the application dictionary already defines
                // that key; otherwise nothing is added.
                if (Application.Current.Resources.Contains("stl_fdDefault"))
                    Application.Current.Resources["stl_fdDefault"] = System.Windows.FlowDirection.RightToLeft;
                RightThumbHorizontalAlignment = HorizontalAlignment.Left;
            }
            if (Application.Current.Resources.Contains("stl_ffDefault"))
            {
                if (culture.Equals("KO-KR"))
                    Application.Current.Resources["stl_ffDefault"] = new FontFamily("Malgun Gothic, Arial, SimSun");
                if (culture.Equals("ZH-CN"))
                    Application.Current.Resources["stl_ffDefault"] = new FontFamily("SimSun, Arial");
                if (culture.Equals("JA-JP"))
                    Application.Current.Resources["stl_ffDefault"] = new FontFamily("Meiryo UI, MS PGothic, Arial");
            }
            Application.Current.MainWindow.Language = System.Windows.Markup.XmlLanguage.GetLanguage(culture);
        }
        void WifiForMainWindow_StateChanged(object sender, EventArgs e)
        {
            ((App)Application.Current).IsWifiScreenShow = true;
        }

        /// <summary>
        /// Stores today's day-of-year before comparing, so a second call on the same day returns
        /// false. With no stored value, the -1 default never matches and the first call returns
        /// true.
        /// </summary>
        private bool IsFirstRunToday()
        {
            int runDayOfYear = RegistryManager.GetValue<int>("Setting", "RunDayOfYear", -1);
            RegistryManager.SetValue<int>("Setting", "RunDayOfYear", DateTime.Today.DayOfYear);
            if (runDayOfYear == DateTime.Today.DayOfYear)
                return false;
            return true;
        }

        /// <summary>
        /// Builds an exception popup view model with an empty message only to send the client
        /// information to the report server. It blocks for the whole send.
        /// </summary>
        private void CCR_ClientInfoReportThreadFunc()
        {
            ExceptionPopupVM expVm = new ExceptionPopupVM(String.Empty, null, PluginHost);
            expVm.SendClientInfoToCCRServer();
        }

        /// <summary>
        /// Follows changes on the plugin tree. It reattaches the rich-info width handler to the
        /// current view model and marks the setting as current when the plugin or the playlist
        /// selection changes.
        /// </summary>
        private void PluginTree_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (PluginHost != null && PluginHost.PluginTree != null && PluginHost.PluginTree.CurrentPlugin != null)
            {
                if (PluginHost.PluginTree.CurrentPlugin.MainView != null)
                {
                    IRichInfoArea iria = PluginHost.PluginTree.CurrentPlugin.MainView.DataContext as IRichInfoArea;

                    if (iria != null)
                    {
                        // Removing before adding keeps exactly one subscription on that view
                        // model, however often the tree reports a change.
                        iria.RichInfoAreaWidthChanged -= iria_RichInfoAreaWidthChanged;
                        iria.RichInfoAreaWidthChanged += iria_RichInfoAreaWidthChanged;
                    }
                }

                if (e.PropertyName == "CurrentPlugin")
                {
                    IsCurrentSetting = true;
                }

                if (e.PropertyName == "IsPlayListSelected")
                {
                    // Deferred to ContextIdle so it runs after pending layout and input work. It
                    // marks the setting as current and makes a collapsed main view visible again.
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new Action(() =>
                        {
                            IsCurrentSetting = true;

                            if (PluginHost.PluginTree.CurrentPlugin.MainView != null &&
                                PluginHost.PluginTree.CurrentPlugin.MainView.Visibility == Visibility.Collapsed)
                            {
                                PluginHost.PluginTree.CurrentPlugin.MainView.Visibility = Visibility.Visible;
                            }
                        }));
                }
            }
        }

        /// <summary>
        /// Raises a change on every set, even true to true, so listeners see each plugin switch.
        /// </summary>
        public bool IsCurrentSetting
        {
            get { return _IsCurrentSetting; }
            set
            {
                _IsCurrentSetting = value;
                OnPropertyChanged("IsCurrentSetting");
            }
        }
        #region Device Detect Time Check
        /// <summary>
        /// Blocks the calling thread for five seconds on a local event nobody signals, then ends
        /// the host's device-detect window. Run on the UI thread, it would freeze the window for
        /// those five seconds.
        /// </summary>
        public void DeviceDetectTimeThread()
        {
            AutoResetEvent ses = new AutoResetEvent(false);
            ses.WaitOne(5000);
            PluginHost.IsDeviceDetectTime = false;
            ses.Close();
            return;
        }
        #endregion

		#region SplashText
        /// <summary>
        /// An empty text hides the splash loading indicator and any other text shows it. Visibility
        /// is updated before the text change is announced.
        /// </summary>
        public string SplashText
        {
            get { return this._SplashText; }
            set
            {
                _SplashText = value;

                if (_SplashText.Length == 0)
                    SplashLoadingVisbility = Visibility.Collapsed;
                else
                    SplashLoadingVisbility = Visibility.Visible;

                OnPropertyChanged("SplashText");
            }
        }

        public Visibility SplashLoadingVisbility
        {
            get { return this._SplashLoadingVisbility; }
            set
            {
                _SplashLoadingVisbility = value;
                OnPropertyChanged("SplashLoadingVisbility");
            }
        }
		#endregion



		#region SplashWindow

		/// <summary>
		/// Body of the splash thread. It builds the window with this view model as DataContext so
		/// SplashText binds, and shows it unless auto-connection mode is on. It then runs a
		/// dispatcher loop until the window's Closed handler shuts that dispatcher down, which ends
		/// the thread.
		/// </summary>
		private void SplashWindowPopupThread()
        {

            // A second run on the same instance keeps the existing splash and returns at once.
            if (_splashWindow != null)
                return;

            _splashWindow = new SplashWindow();
            _splashWindow.Title = "Splash Window";
            _splashWindow.ShowInTaskbar = false;
            _splashWindow.DataContext = this;
            if (!((App)System.Windows.Application.Current).IsKiesAutoConnectionMode)
                _splashWindow.Show();

            _splashWindow.Closed += (object e, EventArgs i) =>
                {
                    _splashWindow.Dispatcher.InvokeShutdown();
                };
            // Covers a close that was requested before the window was assigned. splashWindowClose
            // found nothing to close then, so the splash thread queues its own close once its
            // dispatcher starts.
            if (_isSplashClosed)
                _splashWindow.Dispatcher.BeginInvoke(new Action(_splashWindow.Close));
            System.Windows.Threading.Dispatcher.Run();
        }

        /// <summary>
        /// Closes the splash window on its own thread once the main window has loaded, and tells
        /// the host. A splash thread that has not built its window yet closes it as soon as it has.
        /// </summary>
        public void splashWindowClose()
        {
            // The flag is set before _splashWindow is read. Either this call finds the window, or
            // the splash thread's later check finds the flag.
            _isSplashClosed = true;
            SplashWindow splashWindow = _splashWindow;
            if (splashWindow != null)
                splashWindow.Dispatcher.BeginInvoke(new Action(splashWindow.Close));
            PluginHost.SplashWindowClosed();
        }
        #endregion

        #region Titlebar MouseLeftButtonDown
        public ICommand TitlebarMouseLeftButtonDownCommand
        {
            get
            {
                if (_TitlebarMouseLeftButtonDownCommand == null)
                {
                    _TitlebarMouseLeftButtonDownCommand = new RelayCommand(new Action<object>(TitlebarMouseLeftButtonDownCommand_Execute),
                        (object canexecute) => { return true; });
                }

                return _TitlebarMouseLeftButtonDownCommand;
            }
        }
        /// <summary>
        /// Closes the volume slider, then treats the click as half of a double click or as a drag.
        /// Clicks at ticks 1000 and 1250 differ by 250 ms and toggle maximize. Clicks at 1000 and
        /// 1400 do not, and the second starts a drag.
        /// </summary>
        public void TitlebarMouseLeftButtonDownCommand_Execute(object sender)
        {            
            VolumeSliderClose();
            MainWindow mw = sender as MainWindow;
            if (mw != null)
            {
                bool doubleClick = false;
                int currTick = Environment.TickCount;
                if (_LastTitleClickTickCount > 0)
                {
                    // _LastTitleClickTickCount가 0보다 크다는 말은 한번 클릭했다는 의미
                    // 300 ms 이내에 클릭해야 더블클릭으로 인식
                    if (currTick - _LastTitleClickTickCount < 300)
                    {
                        doubleClick = true;
                    }
                }
                // Every click, including the second of a pair, becomes the new reference. Three
                // quick clicks therefore toggle twice, since the second and third each follow the
                // previous one by under 300 ms.
                _LastTitleClickTickCount = currTick;

                if (doubleClick)
                {
                    // IsButtonMaximized is set here and then again inside MaximizeCommand_Execute
                    // from the same IsMazimized state.
                    if (IsMazimized == false)
                        IsButtonMaximized = true;
                    else
                        IsButtonMaximized = false;
                    MaximizeCommand_Execute(mw);
                }
                else
                {
                    if (IsMazimized == false)
                    {
                        try
                        {
                            // Dragging is allowed only while not maximized. DragMove throws
                            // InvalidOperationException when the left button is no longer down,
                            // and that exception is ignored.
                            mw.DragMove();
                        }
                        catch (System.InvalidOperationException)
                        {
                        }
                    }
                }
            }
        }
        #endregion

        #region PreviewMouseLeftButtonDown
        public ICommand PreviewMouseLeftButtonDownCommand
        {
            get
            {
                if (_PreviewMouseLeftButtonDownCommand == null)
                {
                    _PreviewMouseLeftButtonDownCommand = new RelayCommand(new Action<object>(PreviewMouseLeftButtonDownCommand_Execute),
                        (object canexecute) => { return true; });
                }

                return _PreviewMouseLeftButtonDownCommand;
            }
        }
        /// <summary>
        /// Closes the volume slider for clicks outside it. An image click keeps the slider open
        /// when the image belongs to a Thumb or to one of the two named toggle buttons. A non-image
        /// click keeps it open when its original source is exactly a Rectangle or a Border.
        /// </summary>
        public void PreviewMouseLeftButtonDownCommand_Execute(object sender)
        {
            MouseButtonEventArgs me = sender as MouseButtonEventArgs;


            if (me != null)
            {
                System.Windows.Controls.Image i = me.OriginalSource as System.Windows.Controls.Image;

                if (i != null)
                {
                    System.Windows.Controls.Primitives.Thumb t = i.TemplatedParent as System.Windows.Controls.Primitives.Thumb;
                    if (t == null)
                    {
                        ImageToggleButton itb = i.TemplatedParent as ImageToggleButton;

                        if (itb != null)
                        {
                            if (itb.Name.Equals("ui_imagetogglebuttonVolumn") == false &&
                                itb.Name.Equals("part_itb") == false)
                            {
                                VolumeSliderClose();
                            }
                        }
                        else
                        {
                            VolumeSliderClose();
                        }
                    }
                }
                else
                {
                    // For clicks not on an image, the current plugin is read without a null check,
                    // so a current plugin must exist here.
                    IPlaylistFramework ipf = PluginHost.PluginTree.CurrentPlugin as IPlaylistFramework;
                    if (ipf != null)
                    {
                        if (ipf.SelectedPlaylist != null)
                        {
                            IPluginTreeItem unselectedItem = PluginHost.PluginTree.GetPluginPlaylistVM(PluginHost.PluginTree.CurrentPlugin, ipf.SelectedPlaylist.Name);
                            if (unselectedItem != null)
                            {
    	                        if (unselectedItem.IsInEditMode == true)
    		                    {
    		                    }
                            }
                        }
                    }

                    // Exact type comparison, so a class derived from Border or Rectangle still
                    // closes the slider.
                    Type type = me.OriginalSource.GetType();

                    if (type.Equals(typeof(System.Windows.Shapes.Rectangle)))
                    {
                    }
                    else if (type.Equals(typeof(System.Windows.Controls.Border)))
                    {
                    }
                    else
                    {
                        VolumeSliderClose();
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing until MediaControllerLoadedCommand_Execute has created the media controller
        /// view model.
        /// </summary>
        private void VolumeSliderClose()
        {
            if (_MediaControllerVM != null)
            {
                _MediaControllerVM.VolumeButtonIsChecked = false;
            }
        }
        #endregion

        #region MediaControllerLoaded
        public ICommand MediaControllerLoadedCommand
        {
            get
            {
                if (_MediaControllerLoadedCommand == null)
                {
                    _MediaControllerLoadedCommand = new RelayCommand(new Action<object>(MediaControllerLoadedCommand_Execute),
                        (object canexecute) => { return true; });
                }

                return _MediaControllerLoadedCommand;
            }
        }
        /// <summary>
        /// Runs once. The first call creates the media controller view model and makes it the
        /// sender's DataContext. The flag is set first, so a sender that is not a FrameworkElement
        /// leaves no view model, and later calls do not retry.
        /// </summary>
        public void MediaControllerLoadedCommand_Execute(object sender)
        {
            if (isMediaControllerLoadedCommandCalled == false)
            {
                isMediaControllerLoadedCommandCalled = true;

                FrameworkElement mediaController = sender as FrameworkElement;
                if (mediaController != null)
                {
                    _MediaControllerVM = new MediaControllerVM(PluginHost);
                    mediaController.DataContext = _MediaControllerVM;
                }
            }
        }
        #endregion

        #region StatusBarLoaded
        public ICommand StatusBarLoadedCommand
        {
            get
            {
                if (_StatusBarLoadedCommand == null)
                {
                    _StatusBarLoadedCommand = new RelayCommand(new Action<object>(StatusBarLoadedCommand_Execute),
                        (object canexecute) => { return true; });
                }

                return _StatusBarLoadedCommand;
            }
        }
        /// <summary>
        /// Runs once, like the media controller hook. The flag is set even when the sender is not a
        /// DockPanel, in which case no status bar view model is ever attached.
        /// </summary>
        public void StatusBarLoadedCommand_Execute(object sender)
        {
            if (_IsStatusBarLoadedCommandCalled)
            {
                
            }
            else
            {
                _IsStatusBarLoadedCommandCalled = true;

                DockPanel statusBar = sender as DockPanel;
                if (statusBar != null)
                {
                    statusBar.DataContext = new StatusBarVM(PluginHost);
                }
            }
        }
        #endregion

        #region SizeChanged
        public ICommand SizeChangedCommand
        {
            get
            {
                if (_SizeChangedCommand == null)
                {
                    _SizeChangedCommand = new RelayCommand(new Action<object>(SizeChangedCommand_Execute),
                        (object canexecute) => { return true; });
                }

                return _SizeChangedCommand;
            }
        }

        /// <summary>
        /// Records the dock panel's new size. The sidebar width calculations use it as the total
        /// width.
        /// </summary>
        public void SizeChangedCommand_Execute(object sender)
        {
            SizeChangedEventArgs sce = sender as SizeChangedEventArgs;
            if (sce != null)
            {
                MainDockPanelWidth = sce.NewSize.Width;
                MainDockPanelHeight = sce.NewSize.Height;
            }
        }

        /// <summary>
        /// Keeps room for the rich-info area by lowering the sidebar maximum. With a 1000 px dock
        /// panel and a 200 px area, calcWidth is 1000 - (574 - 200) = 626, which replaces the
        /// default 628. A later wider area never raises the maximum here.
        /// </summary>
        void iria_RichInfoAreaWidthChanged(double width)
        {
            double calcWidth = MainDockPanelWidth - (574 - width);
            if (calcWidth < SideBarMaxWidth)
            {
                this.SideBarMaxWidth = calcWidth;
            }

			// Floor for the maximum: a dock panel of 600 with an area of 0 gives 26, which becomes
			// 120.
			if (SideBarMaxWidth < 120)
			    SideBarMaxWidth = 120;
        }

        public ICommand ContentAreaSizeChangedCommand
        {
            get
            {
                if (_ContentAreaSizeChangedCommand == null)
                {
                    _ContentAreaSizeChangedCommand = new RelayCommand(new Action<object>(ContentAreaSizeChangedCommand_Execute),
                        (object canexecute) => { return true; });
                }

                return _ContentAreaSizeChangedCommand;
            }
        }

        /// <summary>
        /// Keeps the content area's width so the sidebar drag can derive the sidebar width from
        /// what is left.
        /// </summary>
        public void ContentAreaSizeChangedCommand_Execute(object sender)
        {
            SizeChangedEventArgs sce = sender as SizeChangedEventArgs;
            if (sce != null)
            {
                ContentAreaWidth = sce.NewSize.Width;
            }
        }
        #endregion

        #region PreviewKeyDown
        public ICommand PreviewKeyDownCommand
        {
            get
            {
                if (_PreviewKeyDownCommand == null)
                {
                    _PreviewKeyDownCommand = new RelayCommand(new Action<object>(PreviewKeyDownCommand_Execute),
                        (object canexecute) => { return true; });
                }

                return _PreviewKeyDownCommand;
            }
        }

        #region MenuKey Command
        /// <summary>
        /// Finds the top-level menu whose Header equals the localized parent name, then its submenu
        /// item, and runs that item's command. The search stops after the first item found. If a
        /// parent has no such submenu, the loop continues with the next parent.
        /// </summary>
        private void FindICommandAndExecute(string parentMenuName, string subMenuItemName)
        {
            if (this.PluginHost.MainMenu.CategoryMenuItemList != null)
            {
                if (this.PluginHost.MainMenu.CategoryMenuItemList.Count > 0)
                {
                    foreach (MenuItem item in this.PluginHost.MainMenu.CategoryMenuItemList)
                    {
                        if (item.Header != null)
                        {
                            if (item.Header.Equals(parentMenuName) == true)
                            {
                                MenuItem subItem = this.PluginHost.MainMenu.GetSubMenu(subMenuItemName, item);
                                if (subItem != null)
                                {
                                    ICommand subICommand = subItem.Command;

                                    // CanExecute is asked with null while Execute gets the item's
                                    // CommandParameter. A refusal ends the search without running
                                    // anything.
                                    if (subICommand.CanExecute(null) == false) break;
                                    subICommand.Execute(subItem.CommandParameter);

                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True when the host, its plugin tree and a current plugin all exist.
        /// </summary>
        private bool ValidateCurrentPlugin()
        {
            if (PluginHost == null || PluginHost.PluginTree == null
                || PluginHost.PluginTree.CurrentPlugin == null)
            {
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Reads CurrentPlugin without its own check, so ValidateCurrentPlugin must have passed
        /// first.
        /// </summary>
        private bool ValidateCurrentPluginDataContext()
        {
            if (this.PluginHost.PluginTree.CurrentPlugin.MainView != null
                    && this.PluginHost.PluginTree.CurrentPlugin.MainView.DataContext != null)
                return true;

            return false;
        }

        /// <summary>
        /// The &amp;&amp; short-circuits, so the data-context check only runs after the plugin
        /// check has passed.
        /// </summary>
        private bool ValidateCurrnetPluginAndDataContext()
        {
            return (ValidateCurrentPlugin() && ValidateCurrentPluginDataContext());
        }

        


        /// <summary>
        /// Runs the named command only when the current plugin's name equals pluginName. Otherwise
        /// the call does nothing.
        /// </summary>
        private void FindCommandFromDataContextAndExecute(string pluginName, string commandName, object param)
        {
            // check current plugin 
            if (this.PluginHost.PluginTree.CurrentPlugin.PluginName.Equals(pluginName))
            {
                FindPropertyInfoAndCommandThenExecute(commandName, param);
            }
        }

        /// <summary>
        /// Looks up the command by public property name, with reflection, on the current view's
        /// DataContext. A renamed or missing property makes the shortcut do nothing. So does a
        /// property that is not an ICommand, or a command that refuses CanExecute(param).
        /// </summary>
        private void FindPropertyInfoAndCommandThenExecute(string commandName, object param)
        {
            // find command from datacontext
            System.Reflection.PropertyInfo propInfo = this.PluginHost.PluginTree.CurrentPlugin.MainView.DataContext.GetType().GetProperty(commandName);

            if (propInfo != null)
            {
                ICommand command = propInfo.GetValue(this.PluginHost.PluginTree.CurrentPlugin.MainView.DataContext, null) as ICommand;

                if (command != null && command.CanExecute(param))
                    command.Execute(param);
            }
        }
        #endregion

        /// <summary>
        /// Stores the chosen file path and a LocalTest value of "true" under the per-user FUS key,
        /// creating the key if needed. Writes go through Registry.SetValue with the key's full
        /// name, which opens the key for writing on its own, so the read-only OpenSubKey handle
        /// does not block them. Any exception is traced and returns false.
        /// </summary>
        private bool CreateRegKey(string filePath)
        {
            RegistryKey r = null;
            string strDbgMsg = "";
            try
            {
                r = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\QUAVILOR\FUS");
                if (r == null)
                {
                    using (r = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\QUAVILOR\FUS"))
                    {
                        Microsoft.Win32.Registry.SetValue(r.Name, "LocalTest", "true");
                        Microsoft.Win32.Registry.SetValue(r.Name, "LocalBinary", filePath);
                    }
                }
                else
                {
                    Microsoft.Win32.Registry.SetValue(r.Name, "LocalTest", "true");
                    Microsoft.Win32.Registry.SetValue(r.Name, "LocalBinary", filePath);
                }
                if (r != null)
                    r.Close();
                return true;
            }
            catch (Exception e)
            {
                strDbgMsg = e.StackTrace;
                strDbgMsg += " Message : " + e.Message;
                System.Diagnostics.Trace.WriteLine(strDbgMsg);
                return false;
            }
        }
        /// <summary>
        /// Handles the window's keyboard shortcuts in a fixed order: two Ctrl+Alt letter chords
        /// read from keyboard state, F1, Ctrl+W, Delete and Backspace, Alt+F4, then Ctrl, Ctrl+Alt
        /// and Ctrl+Shift letters. Shortcuts map to menu commands found by localized header, or to
        /// commands looked up by name on the current plugin's view model. Several branches return
        /// early and skip the checks after them.
        /// </summary>
        public void PreviewKeyDownCommand_Execute(object sender)
        {
            KeyEventArgs ke = sender as KeyEventArgs;

			// Letter chords are checked with Keyboard.IsKeyDown because a KeyEventArgs names only
			// one key. The modifier test needs both Ctrl and Alt and lets an extra Shift through.
			if ((Keyboard.IsKeyDown(Key.L) && Keyboard.IsKeyDown(Key.F) && Keyboard.IsKeyDown(Key.U) &&
				(Keyboard.Modifiers & (ModifierKeys.Alt | ModifierKeys.Control)) == (ModifierKeys.Alt | ModifierKeys.Control)))
            {
				{
					//
					// Factory mode 지원 폼웨어 설치 팝업 실행 단축키
					// "Ctrl + Alt + L + F + U" 눌리는 경우,
					// Factory mode 지원 폼웨어 설치 팝업 활성화.
					//
					IList<IDeviceInfo> connectedList = PluginHost.DeviceCenter.GetConnectedDeviceList();
					string modelName;
					bool isBaboy2 = false;
					// The file picker opens only if one of the connected devices has the single
					// model name compared here, ignoring case. With no device, or no match,
					// nothing happens and the other key checks still run.
					foreach (IDeviceInfo deviceInfo in connectedList)
					{
						modelName = deviceInfo.ModelName;
						if (modelName.ToUpperInvariant().CompareTo("GT-I9200") == 0)
						{
							isBaboy2 = true;
						}
					}
					if (connectedList.Count > 0)
					{
						if (isBaboy2)
						{
							FirmUpSelect fs = new FirmUpSelect(PluginHost.CommonDialog.OpenFileDlg);
							// Cancelling the picker, or confirming it without a path, returns at
							// once and skips every other shortcut for this key press.
							bool? bResult = Kies.UI.Dialogs.KiesPopupFrame.Show(Application.Current.MainWindow, fs, "펌웨어 파일 선택");
							// Fimrware 업데이트 처리 - START
							if (bResult == true && !string.IsNullOrEmpty(fs.FilePath))
							{
								try
								{
									// The return value is not checked. The device center's local
									// popup check runs whether or not the registry write
									// succeeded.
									CreateRegKey(fs.FilePath);

									if (PluginHost.DeviceCenter != null)
										PluginHost.DeviceCenter.DofUSLocalPopUpCheckEvent();
								}
								catch (Exception ex)
								{
									string dbgMsg;
									dbgMsg = ex.StackTrace;
									dbgMsg += " Message : " + ex.Message;
									System.Diagnostics.Trace.WriteLine(dbgMsg);
								}
							}
							else
								return;
						}
					}
				}
            }

			// Ctrl+Alt+L+C flips IsEngMode under the per-user settings key. "true" becomes
			// "false", while "false", a missing value or any other text becomes "true", and the
			// user is told which mode is now active. If the key itself is absent, the method
			// returns and no other shortcut is handled.
			if (Keyboard.IsKeyDown(Key.L) && Keyboard.IsKeyDown(Key.C) &&
				(Keyboard.Modifiers & (ModifierKeys.Alt | ModifierKeys.Control)) == (ModifierKeys.Alt | ModifierKeys.Control))
			{
				string strPath;
				strPath = "HKEY_CURRENT_USER\\Software\\Quavilor\\SUABnR2.0\\";
				RegistryKey r = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Quavilor\SUABnR2.0");

				if (r == null)
					return;

				// The key is known to exist here, so Registry.GetValue gives the "" default for a
				// missing value rather than null, and ToString has a value to work on.
				string nowMode = Microsoft.Win32.Registry.GetValue(strPath, "IsEngMode", "").ToString();
				if (nowMode == "true")
				{
					Kies.UI.Dialogs.KiesMessageBox.Show(Application.Current.MainWindow, "Crash Log 전송현황을 확인할 수 없는 일반모드로 전환되었습니다", Res.MNU_Notice);
					Microsoft.Win32.Registry.SetValue(strPath, "IsEngMode", "false");
				}
				else if (nowMode == "false")
				{
					Kies.UI.Dialogs.KiesMessageBox.Show(Application.Current.MainWindow, "Crash Log 전송현황을 확인할 수 있는 모드로 전환되었습니다", Res.MNU_Notice);
					Microsoft.Win32.Registry.SetValue(strPath, "IsEngMode", "true");
				}
				else
				{
					Kies.UI.Dialogs.KiesMessageBox.Show(Application.Current.MainWindow, "Crash Log 전송현황을 확인할 수 있는 모드로 전환되었습니다", Res.MNU_Notice);
					Microsoft.Win32.Registry.SetValue(strPath, "IsEngMode", "true");
				}

				r.Close();
			}
            
            if (ke != null)
            {
                // F1 Key == Kies 도움말
                if (ke.Key == Key.F1)
                {
                    if (PluginHost != null && PluginHost.MainMenu != null && PluginHost.MainMenu.CategoryMenuItemList != null)
                    {
                        // Help opens only if a top-level menu has the localized Help header. The
                        // help command keeps a single window, so a second matching header adds
                        // nothing.
                        for (int i = 0; i < this.PluginHost.MainMenu.CategoryMenuItemList.Count; i++)
                        {
                            MenuItem item = this.PluginHost.MainMenu.CategoryMenuItemList[i];

                            if (item != null)
                            {
                                if (item.Header.Equals(Res.MNU_Help) == true)
                                {
                                    this.KiesHelpCommand_Execute();
                                }
                            }
                        }
                    }
                }

                // WIN32LIB_VK_CONTROL, WIN32LIB_VK_W = File -> Close
                // 닫기
                if (ke.Key == Key.W && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                {
                    // Starts the same deferred close as the Closing command: the real check runs a
                    // second later on the idle timer.
                    this.CloseMenuCommand_Execute();
                }

                // Delete 단축키가 이뤄지면..
                // 1. 노드가 선택되어지고, Playlist인경우는 Delete Playlist를 동작하고
                //    Playlist가 아닌경우는 Delete를 동작한다
                if (ke.Key == Key.Delete || ke.Key == Key.Back)
                {
					// 검색창에 글자가 있을때는 컨트롤 키 제어하지 않는다
					if (ke.OriginalSource is LenTextBox)
						return;

                    // Delete and Backspace act only when the key came from a tree item and the
                    // current plugin has a view model. Keys from other elements, such as list
                    // rows, are not handled here.
                    if (ValidateCurrnetPluginAndDataContext())
                    {
                        if (ke.OriginalSource is TreeViewItem)
                        {
                            TreeViewItem tvItem = ke.OriginalSource as TreeViewItem;

                            if (tvItem != null && tvItem.Header != null)
                            {
                                PluginPlaylistVM ppVm = tvItem.Header as PluginPlaylistVM;

                                if (ppVm != null)
                                {
                                    // Playlist를 대상으로 하는 것은 DeletePlaylistCommand
                                    MenuItem item = new MenuItem();
                                    // A new MenuItem is built only to carry the playlist view
                                    // model in its DataContext as the command parameter.
                                    item.DataContext = ppVm;

                                    FindPropertyInfoAndCommandThenExecute("DeletePlaylistCommand", item);
                                }
                                else
                                {
                                    // A tree item whose header is not a playlist view model runs
                                    // the view model's plain DeleteCommand with no parameter.
                                    FindPropertyInfoAndCommandThenExecute("DeleteCommand", null);
                                }
                            }
                        }
                    }
                }

				// With Alt held, F4 arrives as a system key, so SystemKey is tested rather than
				// Key. The close is deferred and no further shortcut runs.
				if (ke.KeyboardDevice.Modifiers == ModifierKeys.Alt && ke.SystemKey == Key.F4)
				{
					this.CloseMenuCommand_Execute();
					return;
				}

                // Exact comparison: Ctrl alone matches. Ctrl+Shift and Ctrl+Alt chords fall
                // through to the string checks further down.
                if (ke.KeyboardDevice.Modifiers == ModifierKeys.Control)
                {
                    switch (ke.Key)
                    {
                        case Key.A:
                            // select All
                            if (ke.OriginalSource is LenTextBox)
                                return;

                            if (!ValidateCurrnetPluginAndDataContext())
                                break;

                            // Runs the Edit menu's Select All, then moves focus to the
                            // MultiDragListView found under the current view, if that list is
                            // visible, so keyboard focus follows the selection.
                            this.FindICommandAndExecute(Res.MNU_Edit, Res.MNU_SelectAll);

                            ContentControl mainview = PluginHost.PluginTree.CurrentPlugin.MainView;
                            if (mainview == null)
                                break;

                            MultiDragListView mdListView = Kies.UI.Util.VisualTreeSearch.GetDescendantByType(mainview, typeof(MultiDragListView)) as MultiDragListView;
                            if (mdListView == null || mdListView.Visibility != Visibility.Visible)
                                break;
                            mdListView.Focus();

                            break;
                        case Key.C:
                            if (ValidateCurrnetPluginAndDataContext())
                            {
                                this.FindICommandAndExecute(Res.MNU_Edit, Res.MNU_Copy);
                            }
                            break;
                        case Key.E:
                            if (ValidateCurrnetPluginAndDataContext())
                            {
                                // The name passed is the current plugin's own, so the name check
                                // inside FindCommandFromDataContextAndExecute always passes. Only
                                // device-hosting plugins get DeviceCloseCommand.
                                string pluginName = this.PluginHost.PluginTree.CurrentPlugin.PluginName;
                                if (this.PluginHost.PluginTree.CurrentPlugin is IDeviceHost)
                                {
                                    this.FindCommandFromDataContextAndExecute(pluginName, "DeviceCloseCommand", null);
                                }
                            }
                            break;
                        case Key.I:
                            if (ValidateCurrnetPluginAndDataContext())
                            {
                                // Properties and Explorer use interfaces on the view model rather
                                // than reflection; a view model without the interface ignores the
                                // key.
                                IViewProperties iviewproperties = this.PluginHost.PluginTree.CurrentPlugin.MainView.DataContext as IViewProperties;

                                if (iviewproperties != null && iviewproperties.GetViewPropertiesCommand.CanExecute(null) == true)
                                {
                                    iviewproperties.GetViewPropertiesCommand.Execute(null);
                                }
                            }
                            break;
                        case Key.R:
                            if (ValidateCurrnetPluginAndDataContext())
                            {
                                IViewInWindowsExplorer iview = this.PluginHost.PluginTree.CurrentPlugin.MainView.DataContext as IViewInWindowsExplorer;

                                if (iview != null && iview.GetViewInWindowsExplorerCommand.CanExecute(null) == true)
                                {
                                    iview.GetViewInWindowsExplorerCommand.Execute(null);
                                }
                            }
                            break;
                        case Key.O:
                            if (ValidateCurrnetPluginAndDataContext())
                            {
                                this.FindICommandAndExecute(Res.MNU_File, Res.MNU_AddFile);
                            }
                            break;
                        case Key.V:
                            if (ValidateCurrnetPluginAndDataContext())
                            {
                                this.FindICommandAndExecute(Res.MNU_Edit, Res.MNU_Paste);
                            }
                            break;
                        case Key.N:
                            if (ValidateCurrnetPluginAndDataContext())
                            {
                                // Ctrl+N adds a playlist only in the music, photo and video
                                // plugins, matched by localized name. Other plugins ignore it.
                                if (this.PluginHost.PluginTree.CurrentPlugin.PluginName.Equals(Res.MNU_Music))
                                {
                                    this.FindCommandFromDataContextAndExecute(Res.MNU_Music, "AddPlaylistCommand", null);
                                }
                                else if (this.PluginHost.PluginTree.CurrentPlugin.PluginName.Equals(Res.MNU_Photo))
                                {
                                    this.FindCommandFromDataContextAndExecute(Res.MNU_Photo, "AddPlaylistCommand", null);
                                }
                                else if (this.PluginHost.PluginTree.CurrentPlugin.PluginName.Equals(Res.MNU_Video))
                                {
                                    this.FindCommandFromDataContextAndExecute(Res.MNU_Video, "AddPlaylistCommand", null);
                                }
                            }
                            break;
                    }
                }

                // A flags enum's text lists the set names in ascending value order, so Ctrl+Alt
                // gives "Alt, Control". This matches exactly those two modifiers; adding Shift
                // produces a different string.
                if (ke.KeyboardDevice.Modifiers.ToString().Equals("Alt, Control"))
                {
                    switch (ke.Key)
                    {
                        case Key.N:
                            if (ValidateCurrnetPluginAndDataContext())
                            {
                                // Only the music plugin in the local-content category offers a
                                // smart playlist.
                                if (this.PluginHost.PluginTree.CurrentPlugin.PluginName.Equals(Res.MNU_Music)
                                    && this.PluginHost.PluginTree.CurrentPlugin.CategoryType == PluginCategoryEnum.LOCAL_CONTENT)
                                {
                                    this.FindPropertyInfoAndCommandThenExecute("MakeSmartPlaylistCommand", null);
                                }
                            }
                            break;
                    }
                }

                // Ctrl+Shift gives "Control, Shift" for the same reason, so an extra Alt does not
                // match.
                if (ke.KeyboardDevice.Modifiers.ToString().Equals("Control, Shift"))
                {
                    switch (ke.Key)
                    {
                        case Key.O:
                            if (ValidateCurrnetPluginAndDataContext())
                            {
                                this.FindICommandAndExecute(Res.MNU_File, Res.MNU_AddFolder);
                            }
                            break;
                            
                        case Key.A:
                            // deSelect All
                            if (ke.OriginalSource is LenTextBox)
                                return;

                            if(ValidateCurrnetPluginAndDataContext())
                            {
                                this.FindICommandAndExecute(Res.MNU_Edit, Res.MNU_DeselectAll);
                            }
                            break;
                    }
                }
            }
        }
        #endregion
        #region Deactivated
        public ICommand DeactivatedCommand
        {
            get
            {
                if (_DeactivatedCommand == null)
                {
                    _DeactivatedCommand = new RelayCommand(
                        new Action<object>(DeactivatedCommand_Execute),
                        (object canexecute) => { return true; });
                }

                return _DeactivatedCommand;
            }
        }

        /// <summary>
        /// Losing activation also closes the volume slider, so it does not stay open behind another
        /// window.
        /// </summary>
        public void DeactivatedCommand_Execute(object sender)
        {
            IsActive = false;
            VolumeSliderClose();
        }
        #endregion
        public ICommand ActivatedCommand
        {
            get
            {
                if (_ActivatedCommand == null)
                {
                    _ActivatedCommand = new RelayCommand(
                        new Action<object>(ActivatedCommand_Execute),
                        (object canexecute) => { return true; });
                }

                return _ActivatedCommand;
            }
        }

        public void ActivatedCommand_Execute(object sender)
        {
            IsActive = true;
        }
        #region Minimize
        public ICommand MinimizeCommand
        {
            get
            {
                if (_MinimizeCommand == null)
                {
                    _MinimizeCommand = new RelayCommand(
                        new Action<object>(MinimizeCommand_Execute),
                        (object canexecute) => { return true; });
                }

                return _MinimizeCommand;
            }
        }

        /// <summary>
        /// Only a MainWindow sender is minimized; any other sender is ignored.
        /// </summary>
        public void MinimizeCommand_Execute(object sender)
        {
            MainWindow mw = sender as MainWindow;
            if (mw != null)
            {
                mw.WindowState = WindowState.Minimized;
            }
        } 
        #endregion

        #region Maximize
        public ICommand MaximizeCommand
        {
            get
            {
                if (_MaximizeCommand == null)
                {
                    _MaximizeCommand = new RelayCommand(
                        new Action<object>(MaximizeCommand_Execute),
                        (object canexecute) => { return true; });
                }

                return _MaximizeCommand;
            }
        }
        /// <summary>
        /// The view model's own maximized flag. The window is stretched to a work area by hand
        /// rather than through WindowState, so this flag, not the window, decides which way the
        /// next toggle goes.
        /// </summary>
        private bool IsMazimized
        {
            get;
            set;
        }
        /// <summary>
        /// Bounds to restore on the next toggle. MaximizeCommand_Execute captures them from the
        /// window, and InitWindowFullSize takes them from the saved settings.
        /// </summary>
        private double RememberedWidth
        {
            get;
            set;
        }
        private double RememberedHeight
        {
            get;
            set;
        }
        private double RememberedLeft
        {
            get { return _RememberedLeft; }
            set { _RememberedLeft = value; }
        }
        private double RememberedTop
        {
            get { return _RememberedTop; }
            set { _RememberedTop = value; }
        }

		/// <summary>
		/// Applies the saved size and position at start-up, re-centers a window that would be off
		/// screen, and clamps the size to the primary screen. In start-up-execute mode it sets the
		/// window to zero size and returns.
		/// </summary>
		private void SetWindowSizeFromSetting(object sender)
		{
			MainWindow mw = sender as MainWindow;

			if (mw == null)
				return;

			if (((App)Application.Current).IsStartUpExecute)
			{
				mw.Width = 0;
				mw.Height = 0;
				return;
			}

			// Minimums are set before the saved size is applied, so a smaller saved size is raised
			// to 720 by 460 by WPF.
			mw.MinHeight = 460;
			mw.MinWidth = 720;

			// A saved width also restores the left edge, and a missing width centers the window
			// vertically. A saved height restores the top, and a missing height centers it
			// horizontally. With neither saved, both centering steps run against the current size.
			if (Kies.Properties.Settings.Default.MainWidth != 0)
			{
				mw.Width = Kies.Properties.Settings.Default.MainWidth;
				mw.Left = Kies.Properties.Settings.Default.MainLeft;
			}
			else
			{
				double height = System.Windows.SystemParameters.FullPrimaryScreenHeight - mw.Height;
				mw.Top = height / 2;
			}

			if (Kies.Properties.Settings.Default.MainHeight != 0)
			{
				mw.Height = Kies.Properties.Settings.Default.MainHeight;
				mw.Top = Kies.Properties.Settings.Default.MainTop;
			}
			else
			{
				double width = System.Windows.SystemParameters.FullPrimaryScreenWidth - mw.Width;
				mw.Left = width / 2;
			}

			// Re-centered when the position is exactly (0,0), or when one monitor is present and
			// the left or top lies outside the primary screen. On a 1920-wide screen, Left = 2000
			// becomes (1920 - Width) / 2. With several monitors, negative or far positions are
			// kept.
			if ((mw.Left == 0 && mw.Top == 0) ||
				(System.Windows.Forms.SystemInformation.MonitorCount == 1 && (mw.Left < 0 || mw.Left > System.Windows.SystemParameters.FullPrimaryScreenWidth || mw.Top < 0 || mw.Top > System.Windows.SystemParameters.FullPrimaryScreenHeight)))
			{
				mw.WindowStartupLocation = WindowStartupLocation.CenterScreen;
				double width = System.Windows.SystemParameters.FullPrimaryScreenWidth - mw.Width;
				mw.Left = width / 2;
				double height = System.Windows.SystemParameters.FullPrimaryScreenHeight - mw.Height;
				mw.Top = height / 2;
			}

			try
			{
				// An oversize dimension is cut to the primary screen size and pinned to 0 on that
				// axis, so a 2500-wide window on a 1920 screen becomes 1920 wide at Left 0.
				double maxW = System.Windows.SystemParameters.FullPrimaryScreenWidth;
				double maxH = System.Windows.SystemParameters.FullPrimaryScreenHeight;

				if (mw.Width > maxW)
				{
					mw.Width = maxW;
					mw.Left = 0;
				}
				if (mw.Height > maxH)
				{
					mw.Height = maxH;
					mw.Top = 0;
				}
			}

			catch (Exception ex)
			{
				THNRLogger.Log(ex.Message);
			}
		}

		/// <summary>
		/// Toggles between the remembered bounds and a full work area. Maximizing stores the
		/// current bounds, then fills a monitor's working area: with one monitor the primary work
		/// area, with several the monitor chosen below. Restoring puts the stored bounds back. Both
		/// directions close the volume slider and record the state in settings without saving.
		/// </summary>
		public void MaximizeCommand_Execute(object sender)
        {
            VolumeSliderClose();
            MainWindow mw = sender as MainWindow;
            if (mw == null)
                return;

            if (IsMazimized == false)
            {
                IsMazimized = true;
                IsButtonMaximized = true;
                Kies.Properties.Settings.Default.IsMaximaized = true;

                RememberedLeft = mw.Left;
                RememberedTop = mw.Top;
                // ActualWidth and ActualHeight are used unless NaN, with Width and Height as the
                // fallback.
                RememberedWidth = double.IsNaN(mw.ActualWidth) ? mw.Width : mw.ActualWidth;
                RememberedHeight = double.IsNaN(mw.ActualHeight) ? mw.Height : mw.ActualHeight;

                if (Screen.AllScreens.Length > 1)
                {
                    Rectangle kiesRect = new Rectangle((int)RememberedLeft, (int)RememberedTop, (int)RememberedWidth, (int)RememberedHeight);

                    Rectangle display = new Rectangle();
                    bool is_find = false;
                    int max_left = 0;
                    int left_start_screen_idx = 0;

                    // When the window starts left of every screen's left edge, the leftmost screen
                    // is chosen. Otherwise the screen overlapping the window most is chosen. With
                    // screens at -1920 and 0, a window at Left -2000 goes to the -1920 screen, and
                    // a window at Left 100 goes to whichever screen it overlaps more.
                    GetMaxLeftFromScreen(ref max_left, ref left_start_screen_idx);
                    if (max_left > kiesRect.Left)
                    {
                        is_find = true;
                        display = Screen.AllScreens[left_start_screen_idx].WorkingArea;
                    }
                    else
                    {
                        display = FindScreen(kiesRect, ref is_find);
                    }
                    
                    if (is_find == true)
                    {
                        mw.Left = display.Left;
                        mw.Top = display.Top;
                        mw.Width = display.Width;
                        mw.Height = display.Height;
                    }
                    else
                    {
                        // No overlapping screen falls back to the primary work area from
                        // SystemParameters.
                        mw.Left = System.Windows.SystemParameters.WorkArea.Left;
                        mw.Top = System.Windows.SystemParameters.WorkArea.Top;
                        mw.Width = System.Windows.SystemParameters.WorkArea.Width;
                        mw.Height = System.Windows.SystemParameters.WorkArea.Height;
                    }
                }
                else
                {
                    mw.Left = System.Windows.SystemParameters.WorkArea.Left;
                    mw.Top = System.Windows.SystemParameters.WorkArea.Top;
                    mw.Width = System.Windows.SystemParameters.WorkArea.Width;
                    mw.Height = System.Windows.SystemParameters.WorkArea.Height;
                }
                // ResizeMode is CanMinimize in both states, so the system resize border stays off
                // whether maximized or not.
                mw.ResizeMode = System.Windows.ResizeMode.CanMinimize;
            }
            else
            {
                IsMazimized = false;
                IsButtonMaximized = false;
                Kies.Properties.Settings.Default.IsMaximaized = false;

                // Restores exactly what the last maximize stored, or what InitWindowFullSize took
                // from settings.
                mw.Left = RememberedLeft;
                mw.Top = RememberedTop;
                mw.Width = RememberedWidth;
                mw.Height = RememberedHeight;
                mw.ResizeMode = System.Windows.ResizeMode.CanMinimize;
            }
        }

        /// <summary>
        /// 여러개 스크린 모드에서 스크린의 priority 변경등으로 kies 맥스 기준스크린이 변경되는 경우가 발생하는 문제.
        /// 전체 스크린 중에서 가장 left값이 작은 스크린을 찾는다. 해당 스크린 left값이 화면 left값보다 작은 경우는 잘못된 경우이기 때문에
        /// 해당 스크린 최대화.
        /// </summary>
        private void GetMaxLeftFromScreen(ref int iMaxLeft, ref int iLeftStartScreenIndex)
        {
            // iMaxLeft must start at 0, so only screens with a negative left count. Screens at
            // -1920 and 0 give -1920 and that screen's index. With none negative, both outputs
            // keep the values passed in.
            for (int i = 0; i < Screen.AllScreens.Length; i++)
            {
                if (iMaxLeft > Screen.AllScreens[i].WorkingArea.Left)
                {
                    iMaxLeft = Screen.AllScreens[i].WorkingArea.Left;
                    iLeftStartScreenIndex = i;
                }
            }
        }
        /// <summary>
        /// Returns the working area of the screen that shares the largest area with kiesRect, and
        /// sets isFind. With no overlap at all, it returns an empty rectangle and isFind is false.
        /// </summary>
        private Rectangle FindScreen(Rectangle kiesRect, ref bool isFind)
        {
            Rectangle display = new Rectangle();
            int i = -1;
            double maxIntersectArea = 0.0;
            
            for (int index = 0; index < Screen.AllScreens.Length; index++)
            {
                display = Screen.AllScreens[index].WorkingArea;

                if (display.IntersectsWith(kiesRect) == true)
                {
                    // Intersect shrinks display to the overlap, so the area below is the shared
                    // area. An 800x600 window with half its width on a screen scores 400 x 600 =
                    // 240000.
                    display.Intersect(kiesRect);

                    double intersectArea = (double)display.Width * (double)display.Height;
                    if (intersectArea > maxIntersectArea)
                    {
                        maxIntersectArea = intersectArea;
                        i = index;
                    }
                }
            }

            if (i >= 0)
            {
                // The chosen screen's full working area is returned, not the overlap measured
                // above.
                display = Screen.AllScreens[i].WorkingArea;
                isFind = true;
            }
            else
            {
                display = new Rectangle();
                isFind = false;
            }

            return display;
        }
        #endregion
        #region Closing
        public ICommand ClosingCommand
        {
            get
            {
                if (_ClosingCommand == null)
                {
                    _ClosingCommand = new RelayCommand(new Action<object>(ClosingCommand_Execute),
                        (object canexecute) => { return true; });
                }

                return _ClosingCommand;
            }
        }

        /// <summary>
        /// Window closing only starts the deferred close check; the actual close happens on the
        /// timer tick.
        /// </summary>
        public void ClosingCommand_Execute(object sender)
        {
            CloseMenuCommand_Execute();
        }
        #endregion
        #region DefaultTheme
        public ICommand DefaultThemeCommand
        {
            get
            {
                if (_DefaultThemeCommand == null)
                {
                    _DefaultThemeCommand = new RelayCommand(
                        (object execute) => { DefaultThemeCommand_Execute(); }, 
                        (object canexecute) => { return true; });
                }

                return _DefaultThemeCommand;
            }
        }

        /// <summary>
        /// Assigning Source reloads the application dictionary from the default theme. Every
        /// resource it defines is replaced, and DynamicResource users update.
        /// </summary>
        public void DefaultThemeCommand_Execute()
        {
            Application.Current.Resources.Source = KiesTheme.ThemeList[Themes.Default];
        }
        #endregion
        #region SimpleTheme
        public ICommand SimpleThemeCommand
        {
            get
            {
                if (_SimpleThemeCommand == null)
                {
                    _SimpleThemeCommand = new RelayCommand(
                        (object execute) => { SimpleThemeCommand_Execute(); },
                        (object canexecute) => { return true; });
                }

                return _SimpleThemeCommand;
            }
        }

        /// <summary>
        /// Same as the default theme command, but loads the simple theme's dictionary.
        /// </summary>
        public void SimpleThemeCommand_Execute()
        {            
            Application.Current.Resources.Source = KiesTheme.ThemeList[Themes.Simple];
        }
        #endregion
        #region Closed
        public ICommand ClosedCommand
        {
            get
            {
                if (_ClosedCommand == null)
                {
                    _ClosedCommand = new RelayCommand(
                        (object execute) => { ClosedCommand_Execute(); },
                        (object canexecute) => { return true; });
                }

                return _ClosedCommand;
            }
        }
        /// <summary>
        /// When the helper is enabled, finds the tray agent's top-level window by its title and
        /// posts it the restart message. PostMessage queues the message and returns without
        /// waiting, and nothing is sent when no window is found. The local hWindow hides the field
        /// of the same name.
        /// </summary>
        public void SendKiesPreloadStart()
        {
            if (PluginHost != null)
            {
                if (PluginHost.EnvironVar != null && PluginHost.EnvironVar.IsEnableKiesHelper == true)
                {
                    IntPtr hWindow = Win32Api.FindWindow(null, "KiesTrayAgent");
                    if (hWindow != IntPtr.Zero)
                    {
                        THNRLogger.Log("[KiesRestart] UM_KIES_RESTART");
                        Win32Api.PostMessage(hWindow, Kies.Common.DeviceServiceLib.DeviceManagement.CoreWraper.WIN32Message.UM_KIES_RESTART, 0, 0);
                    }
                }
            }
        }
        /// <summary>
        /// Runs once: the host's NormalTerminate runs it before it shuts the application down,
        /// and the main window's Closed, which that shutdown raises, would run it again.
        /// </summary>
        public void ClosedCommand_Execute()
        {
            if (_isClosedCommandCalled)
            {
                return;
            }
            _isClosedCommandCalled = true;

            // The preload flag is cleared in the registry before the tray agent is told to
            // restart.
            RegistryManager.SetValue<int>(String.Empty, "IsKiesPreloadActiveStart", 0, RegistryValueKind.DWord);
            SendKiesPreloadStart();
            if (_MediaControllerVM != null)
            {
                _MediaControllerVM.Dispose();
            }
            // Host services are closed last, after the media controller view model built on the
            // host has been disposed.
            PluginHost.CloseHostService();
        }
        #endregion
        public ICommand SidebarDragDeltaCommand
        {
            get
            {
                if (this._SidebarDragDeltaCommand == null)
                {
                    this._SidebarDragDeltaCommand = new RelayCommand(
                        new Action<object>(SidebarDragDeltaCommand_Execute),
                        new Predicate<object>((canexecute) => { return true; }));
                }

                return this._SidebarDragDeltaCommand;
            }
        }

        /// <summary>
        /// Derives both sidebar values from the dock panel's width. With a 1200 px dock panel and a
        /// 900 px content area, the maximum becomes 626 and the sidebar 300, which is saved to
        /// settings at once. The drag values themselves are not read; only the event's type is
        /// checked.
        /// </summary>
        public void SidebarDragDeltaCommand_Execute(object sender)
        {
            VolumeSliderClose();
            System.Windows.Controls.Primitives.DragDeltaEventArgs dde = sender as System.Windows.Controls.Primitives.DragDeltaEventArgs;
            if (dde != null)
            {
                double calcWidth = MainDockPanelWidth - 574;
                this.SideBarMaxWidth = calcWidth;
                this.SideBarWidth = MainDockPanelWidth - ContentAreaWidth;
            }
        }

        public ICommand RightThumbResizeDragDeltaCommand
        {
            get
            {
                if (this._RightThumbResizeDragDeltaCommand == null)
                {
                    this._RightThumbResizeDragDeltaCommand = new RelayCommand(
                        new Action<object>(RightThumbResizeDragDeltaCommand_Execute),
                        new Predicate<object>((canexecute) => { return true; }));
                }

                return this._RightThumbResizeDragDeltaCommand;
            }
        }

        /// <summary>
        /// Widens or narrows the main window by the thumb's horizontal change, never below
        /// MinWidth. With MinWidth 720, ActualWidth 800 and a change of -120, the result is 720,
        /// not 680.
        /// </summary>
        public void RightThumbResizeDragDeltaCommand_Execute(object sender)
        {
            System.Windows.Controls.Primitives.DragDeltaEventArgs dde = sender as System.Windows.Controls.Primitives.DragDeltaEventArgs;
            Window mw = Application.Current.MainWindow;
            if (dde != null && mw != null)
            {
                mw.Width = Math.Max(mw.MinWidth, mw.ActualWidth + dde.HorizontalChange);
            }
        }


        #region Check Kies Emergency Notify & Live Update

        public bool IsAlreadyExecuteLiveUpdate
        {
            get
            {
                return _isAlreadyExecuteLiveUpdate;
            }
        }

        #endregion

        #region Tray Menu Action

        public ICommand CloseMenuCommand
        {
            get
            {
                if (_CloseMenuCommand == null)
                {
                    _CloseMenuCommand = new RelayCommand(
                      (object execute) => { CloseMenuCommand_Execute(); },
                      (object canexecute) => { return true; });

                }

                return _CloseMenuCommand;
            }
        }

        /// <summary>
        /// Defers the close to a one-second timer at SystemIdle priority, so it runs after pending
        /// dispatcher work. Each call creates its own timer, so two quick calls run the close check
        /// twice.
        /// </summary>
        public void CloseMenuCommand_Execute()
        {
            System.Windows.Threading.DispatcherTimer dm = new System.Windows.Threading.DispatcherTimer(System.Windows.Threading.DispatcherPriority.SystemIdle);
            dm.Interval = TimeSpan.FromSeconds(1);
            dm.Tick += new EventHandler(ForDalradexCloseTimer);
            dm.Start();
        }

        /// <summary>
        /// Runs the deferred close. It confirms with the user if any device has a running task,
        /// lets the host refuse, then closes the main window or shuts down the dispatcher.
        /// </summary>
        private void ForDalradexCloseTimer(object sender, EventArgs e)
        {
            System.Windows.Threading.DispatcherTimer dt = sender as System.Windows.Threading.DispatcherTimer;

            if (dt != null)
            {
                // Stopping on the first tick makes the timer fire only once.
                dt.Stop();
                dt = null;
            }

            bool isReallyClose = false;
            IList<IDeviceInfo> list = PluginHost.DeviceCenter.GetConnectedDeviceList();
            if (list != null)
            {
                foreach (IDeviceInfo info in list)
                {
                    IDeviceHelper device = PluginHost.DeviceCenter.GetDeviceHelper(info);
                    if (device != null)
                    {
                        // The first busy device triggers the confirmation. Cancel aborts the whole
                        // close and leaves every task running; OK cancels that device's work.
                        if(device.GetCurrentTask() != "" && !isReallyClose)
                        {
                            MessageBoxResult result = KiesMessageBox.Show(Res.MSG_WarnCloseWhileWorking + "\r\n" + Res.MSG_AskClosing, Res.MNU_Notify, MessageBoxButton.OKCancel, MessageBoxImage.Exclamation);
                            if (result == MessageBoxResult.Cancel)
                                return;
                            else
                            {
                                isReallyClose = true;
                                device.CancelOperations();
                            }
                        }
                        else if (device.GetCurrentTask() != "")
                        {
                            // The close is confirmed already: the other phones' tasks stop too.
                            device.CancelOperations();
                        }
                    }
                }
            }

            // The host can still refuse the close, in which case the window simply stays open.
            if (PluginHost.IsReadyToClose() == false)
            {
                return;
            }

            if (Application.Current != null)
            {
                if (Application.Current.MainWindow != null)
                {
                    Application.Current.MainWindow.Close();
                }
                else
                {
                    // With no main window left, the dispatcher is shut down directly.
                    Application.Current.Dispatcher.InvokeShutdown();
                }
            }
        }

        #endregion

        #region Toggle Button Event

        #region ModelChange

        public ICommand ModeChangeCommand
        {
            get
            {
                if (_ModeChangeCommandd == null)
                {
                    _ModeChangeCommandd = new RelayCommand(
                                (p) => { ModeChangeCommand_Executed(); },
                                (canexecute) => { return true; });
                }

                return _ModeChangeCommandd;
            }
        }

        public void ModeChangeCommand_Executed()
        {
        }

        #endregion

        #region UpdateConfirm

        public ICommand UpdateConfirmCommand
        {
            get
            {
                if (_UpdateConfirmCommand == null)
                {
                    _UpdateConfirmCommand = new RelayCommand(
                        (object execute) => { UpdateConfirmCommand_Execute(); },
                        (object canexecute) => { return true; });
                }

                return _UpdateConfirmCommand;
            }
        }

        public void UpdateConfirmCommand_Execute()
        {
        }

        #endregion

        #region SerialSearch

        public ICommand SerialSearchCommand
        {
            get
            {
                if (_SerialSearchCommand == null)
                {
                    _SerialSearchCommand = new RelayCommand(
                                (object execute) => { SerialSearchCommand_Execute(); });
                }

                return _SerialSearchCommand;
            }
        }

        /// <summary>
        /// Shows the search popup over the native device search: each device found is listed as
        /// "name|address" with the connection state the search gives it, the search's end puts the
        /// popup back to idle, and the one the user connects is connected by that name and address.
        /// The popup is modal, so the search is stopped once it has closed.
        /// </summary>
        public void SerialSearchCommand_Execute()
        {
            // A fresh popup and view model are created on each run. The event handlers read them
            // from these fields.
            _serialSearchVM = new SerialSearchVM();
            _serialSearch = new SerialSearch();
            _serialSearch.DataContext = _serialSearchVM;

            try
            {
                _deviceSearch = new DeviceSearchLib.DeviceSearch();
                _deviceSearch.SearchDeviceEvent += new DeviceSearchLib._IDeviceSearchEvents_SearchDeviceEventEventHandler(DeviceSearch_SearchDeviceEvent);
                _deviceSearch.SearchCompleteEvent += new DeviceSearchLib._IDeviceSearchEvents_SearchCompleteEventEventHandler(DeviceSearch_SearchCompleteEvent);
                _serialSearchVM.OnFindDevice += new EventHandler(SerialSearchVM_OnFindDevice);
                _serialSearchVM.OnConnectDevice += new EventHandler<SerialSearchEventArgs>(SerialSearchVM_OnConnectDevice);

                KiesPopupFrame.Show(Application.Current.MainWindow, _serialSearch, Res.MNU_ConnectedDevice);

                // Reached after the modal popup closes, whether the user closed it or a connect
                // did. The search handlers are detached before the search is stopped.
                _deviceSearch.SearchDeviceEvent -= new DeviceSearchLib._IDeviceSearchEvents_SearchDeviceEventEventHandler(DeviceSearch_SearchDeviceEvent);
                _deviceSearch.SearchCompleteEvent -= new DeviceSearchLib._IDeviceSearchEvents_SearchCompleteEventEventHandler(DeviceSearch_SearchCompleteEvent);
                _deviceSearch.SearchStop();
            }
            catch (Exception e)
            {
                KiesLogger.Log("SerialSearchCommand_Execute : " + e.ToString());
            }
        }

        private void DeviceSearch_SearchDeviceEvent(DeviceSearchLib.SEARCHEDMEDIATYPE mediaType, DeviceSearchLib.SEARCHEDDEVICETYPE deviceType, DeviceSearchLib.SEARCHEDCONNECTIONSTATE connectionState, DeviceSearchLib.SEARCHEDBTPAIRINGSTATE pairingState, string deviceName, string deviceAddress, int g, int h)
        {
            // The view model is captured before the dispatcher hop, so each result goes to the
            // popup that was open when it arrived. The connection state is set on the list's last
            // item, which relies on OnSerialSearch_Event having appended the new entry.
            SerialSearchVM serialSearchVM = _serialSearchVM;
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                serialSearchVM.OnSerialSearch_Event(_deviceSearch, new SerialSearchEventArgs(deviceName + "|" + deviceAddress, "ITEM"));
                serialSearchVM.SearchListItems.Last().ConnectState = connectionState;
            }));
        }

        private void DeviceSearch_SearchCompleteEvent()
        {
            SerialSearchVM serialSearchVM = _serialSearchVM;
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Only a search still marked SEARCHING drops to IDLE; any other state the popup
                // has set meanwhile is kept.
                if (serialSearchVM.SearchState == SearchState.SEARCHING)
                {
                    serialSearchVM.SearchState = SearchState.IDLE;
                }
            }));
        }

        private void SerialSearchVM_OnFindDevice(object sender, EventArgs e)
        {
            // The popup's find action starts a new native search on the object created in
            // SerialSearchCommand_Execute.
            _deviceSearch.SearchDevice();
        }

        private void SerialSearchVM_OnConnectDevice(object sender, SerialSearchEventArgs e)
        {
            // The hwid must match a listed item, or First throws. The device is connected by that
            // item's name and HWID, then the popup is closed, which hands control back to
            // SerialSearchCommand_Execute.
            SerialDeviceItem item = _serialSearchVM.SearchListItems.First(i => i.HWID == e.hwid);
            _deviceSearch.ConnectByName(item.DisplayName, item.HWID);
            _serialSearch.Close();
        }
        #endregion

        #region Connect to Bluetooth device
        public ICommand ConnectToBluetoothDeviceCommand
        {
            get
            {
                if (_ConnectToBluetoothDeviceCommand == null)
                {
                    _ConnectToBluetoothDeviceCommand = new RelayCommand(
                                (object execute) => { ConnectToBluetoothDeviceCommand_Execute(); },
                                (object canexecute) => { return this.ConnectToBluetoothDeviceCommand_CanExecute; });
                }

                return _ConnectToBluetoothDeviceCommand;
            }
        }

        public void ConnectToBluetoothDeviceCommand_Execute()
        {
        }

        public bool ConnectToBluetoothDeviceCommand_CanExecute
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region Kies Help
        public ICommand KiesHelpCommand
        {
            get
            {
                if (_kiesHelpCommand == null)
                {
                    _kiesHelpCommand = new RelayCommand(
                        (object execute) => { KiesHelpCommand_Execute(); },
                        (object canexecute) => { return true; });
                }

                return _kiesHelpCommand;
            }
        }

        /// <summary>
        /// Keeps a single help window. It needs both locale and region from the host's environment;
        /// if either is empty, no window opens. The owner is set only when the main window is a
        /// MainWindow.
        /// </summary>
        public void KiesHelpCommand_Execute()
        {
            if(_helpWin == null)
            {
                if (String.IsNullOrEmpty(this.PluginHost.EnvironVar.Locale) || 
                    String.IsNullOrEmpty(this.PluginHost.EnvironVar.Region))
                    return;
                
                _helpWin = new Kies.Popup.HelpWindow(this.PluginHost.EnvironVar.Locale, this.PluginHost.EnvironVar.Region);
                _helpWin.Closed += new EventHandler(_helpWin_Closed);

                if (Application.Current.MainWindow is MainWindow) 
                    _helpWin.Owner = Application.Current.MainWindow;
                _helpWin.Show();
            }
        }

        void _helpWin_Closed(object sender, EventArgs e)
        {
            // Detaches the handler and clears the field, so the next help request creates a new
            // window.
            _helpWin.Closed -= new EventHandler(_helpWin_Closed);
            _helpWin = null;
        }
        #endregion

        #region Start Restore Menu
        public void SetRestoreMenu()
        {
        }

        public void StartRestoreMenuItemClickCommand_Execute(object sender)
        {
        }
        #endregion

        #region ALL SHARE
        public ICommand ExecAllShareCommand
        {
            get
            {
                if (_execAllShareCommand == null)
                {
                    _execAllShareCommand = new RelayCommand(
                                        new Action<object>(ExecAllShareCommand_Execute),
                                        new Predicate<object>(ExecAllShareCommand_CanExecute));
                }

                return _execAllShareCommand;
            }
        }

        private bool ExecAllShareCommand_CanExecute(object sender)
        {
            return true;
        }

        /// <summary>
        /// Opens the address stored in the registry, or the built-in default, through the shell. A
        /// shell failure is shown as a missing default browser. Without any network, the
        /// connect-failure message is shown instead.
        /// </summary>
        public void ExecAllShareCommand_Execute(object sender)
        {
            if (System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable() == true)
            {
                try
                {
                    System.Diagnostics.Process.Start(RegistryManager.GetValue(string.Empty, "AllShareURL", "http://www.media-play.example"));
                }
                catch (Exception)
                {
                    KiesMessageBox.Show(Kies.Locale.Resources.Res.MSG_DefaultBrowserNotExist, Kies.Locale.Resources.Res.MNU_Notice);
                }
            }
            else
            {
                KiesMessageBox.Show(Kies.Locale.Resources.Res.MSG_WebSyncLoginConnectFailRetry);
            }
        }
        #endregion

        #region Force Crash
        public ICommand ForceCrashMenuCommand
        {
            get
            {
                if (this._forceCrashMenuCommand == null)
                    _forceCrashMenuCommand = new RelayCommand(
                        new Action<object>(ForceCrashMenuCommand_Execute),
                        new Predicate<object>(ForceCrashMenuCommand_CanExecute));

                return this._forceCrashMenuCommand;
            }
        }

        private bool ForceCrashMenuCommand_CanExecute(object sender)
        {
            return true;
        }

        /// <summary>
        /// Throws on every call, so the exception reaches whatever unhandled-exception handling the
        /// application has.
        /// </summary>
        public void ForceCrashMenuCommand_Execute(object sender)
        {
            throw new NullReferenceException();
        }
        #endregion

        #region Video Guide
        public ICommand ExecKiesVideoGuideCommand
        {
            get
            {
                if (this._execKiesVideoGuideCommand == null)
                {
                    this._execKiesVideoGuideCommand = new RelayCommand(
                        (object execute) => { ExecKiesVideoGuideCommand_Execute(); },
                        (object canexecute) => { return true; });
                }

                return this._execKiesVideoGuideCommand;
            }
        }

        /// <summary>
        /// Starts the tutorial program from the install folder with a fixed argument, but only if
        /// the file exists. Start failures are only traced.
        /// </summary>
        public void ExecKiesVideoGuideCommand_Execute()
        {
            string installPath = this.PluginHost.EnvironVar.InstallPath.Trim();
            string igPath = "External"+ Path.DirectorySeparatorChar +"DeviceModules"+ Path.DirectorySeparatorChar + "Kies_Tutorial.exe";
            string lastChar = installPath.Substring(installPath.Length - 1, 1); 
            
            // Adds a separator only when the install path lacks one: "C:\App" becomes
            // "C:\App\External\...", and "C:\App\" keeps its own separator.
            if (!lastChar.Contains("\\"))
                igPath = "\\" + igPath;
            
            string path = installPath + igPath;

            try
            {
                if (File.Exists(path) == true)
                {
                    Process p = new Process()
                    {
                        StartInfo =
                        {
                            UseShellExecute = true,
                            FileName = path,
                            Arguments = "Kies_Tutorial"
                        }
                    };
                    p.Start();
                }

            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("ExecKiesVideoGuideCommand_Execute : " + e.Message);
            }
        }
        #endregion

        #region Kies Air Message
        public ICommand ExecKiesAirMessageCommand
        {
            get
            {
                if (_execKiesAirMessageCommand == null)
                {
                    _execKiesAirMessageCommand = new RelayCommand(
                        (object execute) => { ExecKiesAirMessageCommand_Execute(); },
                        new Predicate<object>((canexecute) => { return true; }));
                }

                return _execKiesAirMessageCommand;
            }
        }

        /// <summary>
        /// Launches the add-on if both of its files sit in the install folder. Otherwise it asks to
        /// install, starts the web download, and shows a modal progress popup. The download's
        /// Finished handler then reports success and launches the add-on.
        /// </summary>
        public void ExecKiesAirMessageCommand_Execute()
        {
            string path = Assembly.GetExecutingAssembly().Location;
            // The install folder is the assembly path with the executable's file name removed, so
            // the trailing separator stays.
            _installPath = path.Replace("Kies.exe", "");

            bool isExisted = false;
            bool isMessageCtlExisted = false;

            // Both the executable and its control library must be present to launch directly. Only
            // one of them counts as not installed.
            string[] files = Directory.GetFiles(_installPath);

            foreach (string file in files)
            {
                FileInfo fi = new FileInfo(file);

                if (fi.Name == "KiesAirMessage.exe")
                    isExisted = true;

                if (fi.Name == "KiesAirMessageCtl.dll")
                    isMessageCtlExisted = true;

                if (isExisted && isMessageCtlExisted)
                    break;
            }


            if (isExisted && isMessageCtlExisted)
            {
                Process.Start(_installPath + "\\KiesAirMessage.exe");
                return;
            }
            
            if (_moduleDownloadInfo != null)
                _moduleDownloadInfo = null;

            _moduleDownloadInfo = new WebDownLoaingPopupVM();

            AirMessageInstallPopup Am = new AirMessageInstallPopup();

            // Installation goes ahead only on an explicit confirm; cancel or close leaves
            // everything as it was.
            bool? isInstallConfirm = Kies.UI.Dialogs.KiesPopupFrame.Show(System.Windows.Application.Current.MainWindow, Am, "Kies Air Message");

            if (isInstallConfirm == true)
            {
                if (_moduleDownloadInfo != null)
                {
                    _moduleDownloadInfo.Reset();
                    _moduleDownloadInfo.DownLoadingProgressMessage = string.Format(Kies.Locale.Resources.Res.MSG_ProcessDownload, "Kies Air Message");
                    _moduleDownloadInfo.DownLoadingErrMessage = Kies.Locale.Resources.Res.MSG_DownLoadLanguageWebNotify;
                    _webDownload = new WebDownloader(PluginHost.EnvironVar);
                    // The temp folder sits under the roaming application data folder; the download
                    // path fields are set on each attempt.
                    _tempDownloadPath = string.Format("{0}\\Quavilor\\SUABnR\\TempFiles\\KAM", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
                    _webDownload.Finished += new DownloadFileCompletedHandler(ModuleDownloaderBase_Finished);
                    _webDownload.DownloadProgressChanged += new DownloadFileProgressChangedHandler(ModuleDownloaderBase_DownloadProgressChanged);
                    // On a successful start, a modal progress popup bound to _moduleDownloadInfo
                    // is shown; closing it early cancels a busy download through BPC_Closed. If
                    // the start fails, the handlers are detached and nothing else is shown.
                    if (_webDownload.StartDownloadFiles(WebDownloader.KIES_APPID_TYPE))
                    {
                        if (BPC != null)
                            BPC = null;
                        BPC = new BasicProgressControl();
                        BPC.Closed += new Kies.UI.Dialogs.Close(BPC_Closed);
                        BPC.DataContext = _moduleDownloadInfo;

                        Kies.UI.Dialogs.KiesPopupFrame.Show(System.Windows.Application.Current.MainWindow, BPC, "Kies Air Message");
                        return;
                    }
                    else
                    {
                        _webDownload.Finished -= new DownloadFileCompletedHandler(ModuleDownloaderBase_Finished);
                        _webDownload.DownloadProgressChanged -= new DownloadFileProgressChangedHandler(ModuleDownloaderBase_DownloadProgressChanged);
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Cancels only while the downloader reports itself busy. A popup closed after completion
        /// changes nothing.
        /// </summary>
        private void BPC_Closed()
        {
            if (_webDownload != null && _webDownload.IsBusy)
            {
               _webDownload.Cancel();
            }
        }

        /// <summary>
        /// On success, the completion message and the launch are queued to the UI dispatcher. The
        /// add-on is launched only if its executable now exists in the install folder.
        /// </summary>
        void ModuleDownloaderBase_Finished(object sender, bool isSuccess)
        {
            try
            {
                if (isSuccess)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        Kies.UI.Dialogs.KiesMessageBox.Show(Res.MSG_INSTALL_COMPLETE_KIESAIRMESSAGE, Res.MSG_INSTALL_COMPLETE);
                        if (File.Exists(_installPath + "\\KiesAirMessage.exe"))
                        {
                            Process.Start(_installPath + "\\KiesAirMessage.exe");
                        }
                    }));
                }
            }

            catch(Exception ex)
            {
                KiesLogger.Log(ex.ToString());
            }

            finally
            {
                // The progress popup is closed and the handlers are removed whether or not the
                // download succeeded, and even if queuing the success work threw.
                if (BPC != null)
                {
                    BPC.Close();
                    BPC = null;
                }
                WebDownloader downloader = sender as WebDownloader;
                if (downloader != null)
                {
                    downloader.Finished -= new DownloadFileCompletedHandler(ModuleDownloaderBase_Finished);
                    downloader.DownloadProgressChanged -= new DownloadFileProgressChangedHandler(ModuleDownloaderBase_DownloadProgressChanged);
                }
            }
        }

        /// <summary>
        /// Feeds byte counts to the progress popup's view model.
        /// </summary>
        void ModuleDownloaderBase_DownloadProgressChanged(object sender, long bytesReceived, long totalBytesToReceive)
        {
            if (_moduleDownloadInfo != null)
            {
                _moduleDownloadInfo.BytesReceived = bytesReceived;
                // The total is stored only while the stored value is still 0. After a non-zero
                // total is kept, later totals are ignored.
                if (_moduleDownloadInfo.TotalBytesToReceive == 0)
                {
                    _moduleDownloadInfo.TotalBytesToReceive = totalBytesToReceive;                    
                }
            }
        }


        /// <summary>
        /// Maps the three cab downloads onto one bar. Step 0 scales its own 0 to 100 percent into 0
        /// to 10, step 1 shows a fixed 10, and step 2 a fixed 91. At step 0 with 450 of 1000 bytes,
        /// 45 percent becomes 4.
        /// </summary>
        void downloadClient_KAMDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            KiesLogger.OutputDebugString(e.ProgressPercentage.ToString());

            // An unknown total of -1 gives a negative percent, which step 0 turns into 0. Over 100
            // is clipped to 100.
            long percent = e.BytesReceived * 100 / e.TotalBytesToReceive;
            if (percent > 100)
                percent = 100;

            if (_downloadStep == 0)
            {
                if (percent > 0)
                    percent /= 10;
                else
                    percent = 0;
            }
            else if (_downloadStep == 1)
            {
                percent = 10;
            }
            else if (_downloadStep == 2)
            {
                percent = 91;
            }
            SetDownLoadProgressNumber((int)percent);
        }

        /// <summary>
        /// Each completion signals the shared event and advances the step. Steps 1 and 2 start the
        /// next file. After the third file, the handlers come off the client and the cabs are
        /// extracted.
        /// </summary>
        void downloadClient_KAMDownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            _downloadWait.Set();

            _downloadStep++;
            if (_downloadStep <= 2)
            {
                DownloadKAMFile();
                return;
            }



            if (_downloadClient != null)
            {
                _downloadClient.DownloadFileCompleted -= new AsyncCompletedEventHandler(downloadClient_KAMDownloadFileCompleted);
                _downloadClient.DownloadProgressChanged -= new DownloadProgressChangedEventHandler(downloadClient_KAMDownloadProgressChanged);
            }

            ExtractCabFiles();
        }

        
        /// <summary>
        /// Picks the file for the current step and starts its asynchronous download. The address is
        /// the server base, "/" and the file name, and the file is saved under _tempDownloadPath
        /// with the same name. A step outside 0 to 2 leaves the name empty.
        /// </summary>
        private void DownloadKAMFile()
        {
            string fileName= string.Empty;
            switch (_downloadStep)
            {
                case 0:
                    fileName = "KiesAirMessage.exe.cab";
                    break;
                case 1:
                    fileName = "KiesAirMessageCtl.dll.cab";
                    break;
                case 2:
                    fileName = "Not_support_model_list.ini.cab";
                    break;
            }

            _downloadClient.DownloadFileAsync(new Uri(_downLoadUrl + "/" + fileName), Path.Combine(_tempDownloadPath, fileName));
        }

        /// <summary>
        /// Extracts every file at the top level of the temp folder into its Extract subfolder, then
        /// moves the extracted files into the install folder. Files inside Extract are not read
        /// again, since GetFiles lists only the top level.
        /// </summary>
        private void ExtractCabFiles()
        {
            string extractPath = _tempDownloadPath + "\\Extract";
            if (!Directory.Exists(extractPath))
            {
                Directory.CreateDirectory(extractPath);
            }

            CabLib.Extract ext = new Extract();
            
            string[] fileList = Directory.GetFiles(_tempDownloadPath);

            foreach (string cabFilePath in fileList)
            {
                ext.ExtractFile(cabFilePath, extractPath);
            }
            FileManager.FileMove(extractPath, _installPath);
        }

        /// <summary>
        /// An int formatted with "{0}" never contains a percent sign, so the text always ends up as
        /// the number plus "%": 45 gives "45%".
        /// </summary>
        private void SetDownLoadProgressNumber(int value)
        {
            DownLoadingProgressValue = value;
            DownLoadingProgressValueText = string.Format("{0}", DownLoadingProgressValue); ;
            if (!DownLoadingProgressValueText.Contains("%"))
            {
                DownLoadingProgressValueText = _DownLoadingProgressValue.ToString() + "%";
            }
            else
            {
                DownLoadingProgressValueText = _DownLoadingProgressValue.ToString();
            }
        }

        /// <summary>
        /// Builds the servlet query from the registry's ServerURL and UpdateMode with fixed version
        /// and region parameters. It then reads the download server address from the
        /// /PluginHost/Resp/Url node of the XML reply. An empty reply returns an empty string.
        /// </summary>
        private string GetDownloadServerUrl()
        {
            string subKey = @"HKEY_CURRENT_USER\Software\Quavilor\SUABnR2.0";
            string url = Microsoft.Win32.Registry.GetValue(subKey, "ServerURL", string.Empty) as string;
            string updateMode = Microsoft.Win32.Registry.GetValue(subKey, "UpdateMode", string.Empty) as string;
            string strQuery = url + "/PluginHostServlet?sdk_version=2.0.4.10142_17&region=KR" + "&mode=" + updateMode + "&adu=NO";
            THNRLogger.Log(strQuery);
            
            string strResult = RequestHttpQuery(strQuery);
            THNRLogger.Log(strResult);
            
            string downServerUrl = string.Empty;
            if (!string.IsNullOrEmpty(strResult))
            {
                XmlDocument xmlDoc = new XmlDocument();
                // A null resolver keeps the parser from fetching any external DTD or entity the
                // reply refers to.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(strResult);

                XmlElement root = xmlDoc.DocumentElement;
                XmlNode node = root.SelectSingleNode("/PluginHost/Resp/Url");
                downServerUrl = node.InnerText;
            }
            return downServerUrl;
        }

        /// <summary>
        /// Performs one GET with a 20 s request timeout and a 15 s read timeout and reads the body
        /// as UTF-8. Any exception is logged and returns an empty string.
        /// </summary>
        private string RequestHttpQuery(string queryUrl)
        {
            string querResponse = string.Empty;

            try
            {
                HttpWebRequest httpRequest = (HttpWebRequest)HttpWebRequest.Create(queryUrl);
                httpRequest.Timeout = 20000;
                httpRequest.Method = "GET";
                httpRequest.UserAgent = "QUAVILOR_KIES";

                // Only a well-formed original URL is requested. Otherwise the empty result is
                // returned without any network call.
                if (httpRequest.Address.IsWellFormedOriginalString() == true)
                {
                    using (HttpWebResponse httpResponse = (HttpWebResponse)httpRequest.GetResponse())
                    {
                        Stream responseStream = httpResponse.GetResponseStream();
                        responseStream.ReadTimeout = 15000;

                        using (StreamReader readStream = new StreamReader(responseStream, Encoding.UTF8))
                        {
                            querResponse = readStream.ReadToEnd();
                        }

                        httpResponse.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                THNRLogger.Log(ex.ToString());
                querResponse = string.Empty;
            }

            return querResponse;
        }

        #endregion

        #endregion


        #region internal functions

        /// <summary>
        /// Starts the window maximized. It records the maximized state, takes the restore bounds
        /// from the saved settings, and stretches the window over a working area.
        /// </summary>
        internal void InitWindowFullSize(MainWindow mw)
        {
            VolumeSliderClose();
            IsMazimized = true;
            IsButtonMaximized = true;
            Kies.Properties.Settings.Default.IsMaximaized = true;

            RememberedHeight = Kies.Properties.Settings.Default.MainHeight;
            RememberedWidth = Kies.Properties.Settings.Default.MainWidth;
            RememberedTop = Kies.Properties.Settings.Default.MainTop;
            RememberedLeft = Kies.Properties.Settings.Default.MainLeft;

            if (Screen.AllScreens.Length > 1)
            {
                // With several screens, the saved bounds pick the screen with the most overlap, as
                // in MaximizeCommand_Execute.
                Rectangle kiesRect = new Rectangle((int)Kies.Properties.Settings.Default.MainLeft, (int)Kies.Properties.Settings.Default.MainTop,
                                    (int)Kies.Properties.Settings.Default.MainWidth, (int)Kies.Properties.Settings.Default.MainHeight);

                bool is_find = false;
                Rectangle display = FindScreen(kiesRect, ref is_find);
                // With no screen overlapping the saved bounds, the first entry of
                // Screen.AllScreens is used.
                if (is_find == false)
                    display = Screen.AllScreens[0].WorkingArea;

                mw.Left = display.Left;
                mw.Top = display.Top;
                mw.Width = display.Width;
                mw.Height = display.Height;
            }
            else
            {
                mw.Left = System.Windows.SystemParameters.WorkArea.Left;
                mw.Top = System.Windows.SystemParameters.WorkArea.Top;
                mw.Width = System.Windows.SystemParameters.WorkArea.Width;
                mw.Height = System.Windows.SystemParameters.WorkArea.Height;
            }

            // Set to CanMinimize as in MaximizeCommand_Execute, so the resize border is off from
            // the start.
            mw.ResizeMode = System.Windows.ResizeMode.CanMinimize;
        }

        #endregion
    }
}
