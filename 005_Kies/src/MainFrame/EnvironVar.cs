/*
 * Keeps the application's settings in the registry through RegistryManager and creates each
 * missing value with a first-use default when a getter reads it. Most getters follow the same
 * sequence: read the value, write a default if the read comes back empty or -1, read it again, and
 * copy the result into a backing field. For those getters the field only mirrors the last read,
 * and the registry decides the value. The media folder getters are all built on DefaultFolder.
 * DefaultFolder tries a list of candidate paths until one exists or can be created, then stores
 * the path it chose. A few flags live only in memory, so each new instance starts them at false.
 */
using System;
using System.Linq;
using Kies.Interface.Framework;
using Microsoft.Win32;
using Kies.Common.Util;
using System.Globalization;


namespace Kies.MainFrame
{
    /// <summary>
    /// 환경 설정 및 환경 변수 
    /// </summary>
    public class EnvironVar : IEnvironVar
    {

        #region region
        /// <summary>
        /// Once this is non-empty, Region returns it without reading the registry again for the
        /// life of the instance.
        /// </summary>
        private string _region = string.Empty;

        public string Region
        {
            get
            {
                // On the first read, the stored "Region" value is used. If that is empty too, the
                // result of GetRegionTwoLetter is written and read back, so later runs keep that
                // first value.
                if (string.IsNullOrEmpty(_region))
                {
                    string region = RegistryManager.GetValue(string.Empty, "Region", string.Empty);
                    if (string.IsNullOrEmpty(region))
                    {
                        RegistryManager.SetValue<string>(string.Empty, "Region"
                            , RegistryManager.GetRegionTwoLetter(),
                           Microsoft.Win32.RegistryValueKind.String);
                        region = RegistryManager.GetValue(string.Empty, "Region", RegistryManager.GetRegionTwoLetter());
                    }
                    _region = region;
                }
                return _region;
            }
        }
        #endregion

        #region DefaultFolder

        /// <summary>
        /// Clearing the field makes the next DefaultFolder read fail its check on the empty path
        /// and run the candidate search again. The search may pick a different folder and rewrite
        /// the stored "DefaultFolder" value.
        /// </summary>
        public void InitDefaultFolder()
        {
            _defaultFolder = string.Empty;
        }

        /// <summary>
        /// Empty until DefaultFolder first succeeds; afterwards it holds the path chosen by
        /// CreateDefaultFolder.
        /// </summary>
        private string _defaultFolder = string.Empty;
        public string DefaultFolder
        {
            get
            {
                // An empty field fails this check, so the first read always goes to the search. On
                // later reads a deleted folder is simply created again, and the search runs only
                // when even that fails. If every candidate fails, the previous value is returned,
                // which is empty on the first read.
                if (!CreateDirectoryIfNotExist(_defaultFolder))
                {
                    CreateDefaultFolder();

                }
                return _defaultFolder;
            }
        }

        private bool CreateDefaultFolder()
        {
            // Candidates in priority order: the path saved in the registry, then one fixed
            // subfolder under the user's documents, local application data, common application
            // data, common program files and the executable's folder. The saved entry comes first
            // so a folder chosen once is reused across runs. An empty saved value is rejected by
            // CreateDirectoryIfNotExist and skipped.
            string[] paths = new string[]{RegistryManager.GetValue(string.Empty, "DefaultFolder", string.Empty),
                                         System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\samsung\SUABnR",
                                         System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\samsung\SUABnR",
                                         System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\samsung\SUABnR",
                                         System.Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles) + @"\samsung\SUABnR",
                                         System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + @"\samsung\SUABnR"};
            for (int i = 0; i < paths.Length; i++)
            {
                string tempPath = paths[i];

                // The first candidate that exists or can be created wins. It is written back to
                // the registry, so the next run tries it first.
                if (CreateDirectoryIfNotExist(tempPath))
                {
                    _defaultFolder = tempPath;
                    RegistryManager.SetValue<string>(string.Empty, "DefaultFolder", _defaultFolder,
                             Microsoft.Win32.RegistryValueKind.String);
                    return true;
                }
            }
            // Reached only when every candidate is empty or cannot be created; _defaultFolder is
            // left unchanged.
            THNRLogger.Log("Create Default Folder Fail...");
            return false;
        }

        /// <summary>
        /// Returns true when the path ends up as a directory. An existing directory passes straight
        /// through. A file sitting at the path is renamed aside before the directory is created.
        /// Any rename or create failure is logged and reported as false. Example: a file at
        /// ...\Photo becomes ...\Photo_ followed by the current DateTime.Now.Ticks, and an empty
        /// ...\Photo folder takes its place.
        /// </summary>
        public bool CreateDirectoryIfNotExist(string directoryPath)
        {
            // Empty or null paths count as failure. This is what makes an unset _defaultFolder
            // start the search in DefaultFolder.
            if (string.IsNullOrEmpty(directoryPath))
            {
                return false;
            }

            // Directory.Exists is true only for directories, so this branch is taken for every
            // existing folder, and the next one for a file that stands in the folder's place.
            if (System.IO.Directory.Exists(directoryPath) && IsDirectory(directoryPath))
            {
                return true;
            }
            else if (System.IO.File.Exists(directoryPath) 
                && !IsDirectory(directoryPath))
            {
                try
                {
                    // The rename moves the file out of the way and keeps its contents rather than
                    // deleting it.
                    System.IO.File.Move(directoryPath, directoryPath + "_" + DateTime.Now.Ticks);
                }
                catch( Exception ex)
                {
                    THNRLogger.Log("CreateDirectoryIfNotExist already exist : " + ex.ToString());
                    return false;
                }
            }

            try
            {
                // Also reached when nothing exists at the path. CreateDirectory creates any
                // missing parent folders as well.
                System.IO.Directory.CreateDirectory(directoryPath);
            }
            catch (Exception ex)
            {
                THNRLogger.Log("CreateDirectoryIfNotExist CreateDirectory : " + ex.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Paths that are not existing directories return false before GetAttributes is called, so
        /// GetAttributes is never asked about a missing path.
        /// </summary>
        private bool IsDirectory(string directoryPath)
        {
            if (!System.IO.Directory.Exists(directoryPath))
            {
                return false;
            }
            return (System.IO.File.GetAttributes(directoryPath) & System.IO.FileAttributes.Directory) != 0;
        }

        private string _defaultPhotoFolder = string.Empty;
        public string DefaultPhotoFolder
        {
            get
            {
                // Rebuilt on every read from the current DefaultFolder, so a changed base folder
                // is picked up at once. The subfolder is created on demand. If creating it fails,
                // the failure is only logged and the path is still returned.
                _defaultPhotoFolder = DefaultFolder + @"\Photo";
                CreateDirectoryIfNotExist(_defaultPhotoFolder);
                return _defaultPhotoFolder;
            }
        }

        private string _defaultVideoFolder = string.Empty;
        public string DefaultVideoFolder
        {
            get
            {
                // Same pattern as DefaultPhotoFolder, using the Video subfolder.
                _defaultVideoFolder = DefaultFolder + @"\Video";
                CreateDirectoryIfNotExist(_defaultVideoFolder);
                return _defaultVideoFolder;
            }
        }

        private string _defaultAudioFolder = string.Empty;
        public string DefaultAudioFolder
        {
            get
            {
                // The audio subfolder is named Music, not Audio.
                _defaultAudioFolder = DefaultFolder + @"\Music";
                CreateDirectoryIfNotExist(_defaultAudioFolder);
                return _defaultAudioFolder;
            }
        }

        private string _defaultPIMSFolder = string.Empty;
        public string DefaultPIMSFolder
        {
            get
            {
                // Same derive-and-create pattern, using the PIMS subfolder.
                _defaultPIMSFolder = DefaultFolder + @"\PIMS";
                CreateDirectoryIfNotExist(_defaultPIMSFolder);
                return _defaultPIMSFolder;
            }
        }

        private string _defaultBackupFolder = string.Empty;
        public string DefaultBackupFolder
        {
            get
            {
                // Same pattern; the backup subfolder sits directly under DefaultFolder.
                _defaultBackupFolder = DefaultFolder + @"\Backup";
                CreateDirectoryIfNotExist(_defaultBackupFolder);
                return _defaultBackupFolder;
            }
        }

        private string _defaultPodcastFolder = string.Empty;
        public string DefaultPodcastFolder
        {
            get
            {
                _defaultPodcastFolder = DefaultFolder + @"\Podcast";
                CreateDirectoryIfNotExist(_defaultPodcastFolder);
                return _defaultPodcastFolder;
            }
        }

        private string _defaultEbookFolder = string.Empty;
        public string DefaultEbookFolder
        {
            get
            {
                // The folder name is spelt EBook. Windows file names ignore case, so an existing
                // folder spelt differently is reused.
                _defaultEbookFolder = DefaultFolder + @"\EBook";
                CreateDirectoryIfNotExist(_defaultEbookFolder);
                return _defaultEbookFolder;
            }
        }

        private string _defaultApplicationFolder = string.Empty;
        public string DefaultApplicationFolder
        {
            get
            {
                _defaultApplicationFolder = DefaultFolder + @"\Application";
                CreateDirectoryIfNotExist(_defaultApplicationFolder);
                return _defaultApplicationFolder;
            }
        }

        private string _defaultRingtoneFolder = string.Empty;
        public string DefaultRingtoneFolder
        {
            get
            {
                // Same pattern, using the Ringtone subfolder.
                _defaultRingtoneFolder = DefaultFolder + @"\Ringtone";
                CreateDirectoryIfNotExist(_defaultRingtoneFolder);
                return _defaultRingtoneFolder;
            }
        }
        #endregion

        #region Locale
        /// <summary>
        /// Reads the stored "Language" value and seeds it on first use from the current culture's
        /// name, for example "de-DE". The value is then checked against the supported list before
        /// it is returned.
        /// </summary>
        public string Locale
        {
            get
            {
                string locale = RegistryManager.GetValue(string.Empty, "Language", string.Empty);
                if (string.IsNullOrEmpty(locale))
                {
                    RegistryManager.SetValue<string>(string.Empty, "Language"
                        , CultureInfo.CurrentCulture.ToString(), Microsoft.Win32.RegistryValueKind.String);
                    locale = RegistryManager.GetValue(string.Empty, "Language", CultureInfo.CurrentCulture.ToString());
                }
                // CheckLanguage resets the registry to "en-GB" for an unsupported culture, and
                // this call returns "en-GB" as well.
                if (!CheckLanguage(locale))
                {
                    locale = "en-GB";
                }
                return locale;
            }

        }
        /// <summary>
        /// Full culture names the getter accepts. A neutral name such as "en" is not listed, so it
        /// falls back to "en-GB".
        /// </summary>
        string[] languages = new string[]
            {"ar-AE", "bg-BG", "zh-TW", "cs-CZ", "da-DK", "de-DE", "el-GR", "en-US", "fi-FI", "fr-FR", "he-IL",
            "hu-HU", "it-IT", "ja-JP", "ko-KR", "nl-NL", "nb-NO", "pl-PL", "pt-BR", "ro-RO", "ru-RU", "hr-HR",
            "sk-SK", "sl-SI", "sv-SE", "th-TH", "tr-TR", "id-ID", "uk-UA", "vi-VN", "hi-IN", "ms-MY","zh-CN",
            "en-GB", "es-MX", "pt-PT", "zh-HK", "es-ES", "fr-CA", 
            "et-EE", "lv-LV", "lt-LT"
            };
        private bool CheckLanguage(string language)
        {

            foreach (string lang in languages)
            {
                // String.CompareTo uses culture-aware, case-sensitive comparison, so "en-us" does
                // not match "en-US".
                if (language.CompareTo(lang) == 0)
                {
                    return true;
                }
            }

            RegistryManager.SetValue<string>(string.Empty, "Language"
                    , "en-GB", Microsoft.Win32.RegistryValueKind.String);
            return false;
        }
        #endregion

        #region SDKVersion  
        public string SDKVersion
        {
            get
            {
                string sdkVersion = RegistryManager.GetValue(string.Empty, "SDKVersion", string.Empty);
                if (string.IsNullOrEmpty(sdkVersion))
                {
                    RegistryManager.SetValue<string>(string.Empty, "SDKVersion", "1.0.0.0",
                            Microsoft.Win32.RegistryValueKind.String);
                }
                _sdkVersion = RegistryManager.GetValue(string.Empty, "SDKVersion", "1.0.0.0");
                return _sdkVersion;
            }
        }
        private string _sdkVersion = string.Empty;

        #endregion

        #region ServerURL  
        /// <summary>
        /// Same seed-then-read pattern, with the built-in update address as the initial value. A
        /// value already stored takes precedence and is returned unchanged.
        /// </summary>
        public string ServerURL
        {
            get
            {
                string versionCheckserver = RegistryManager.GetValue(string.Empty, "ServerURL", string.Empty);
                if (string.IsNullOrEmpty(versionCheckserver))
                {
                    RegistryManager.SetValue<string>(string.Empty, "ServerURL", @"http://update.example",
                           Microsoft.Win32.RegistryValueKind.String);
                }
                _serverURL = RegistryManager.GetValue(string.Empty, "ServerURL", @"http://update.example");
                return _serverURL;
            }
        }
        private string _serverURL = string.Empty;

        #endregion

        #region UpdateMode  
        /// <summary>
        /// The initial value is "A". Any other stored text is returned as it is, without checking.
        /// </summary>
        public string UpdateMode
        {
            get
            {
                string updateMode = RegistryManager.GetValue(string.Empty, "UpdateMode", string.Empty);
                if (string.IsNullOrEmpty(updateMode))
                {
                    RegistryManager.SetValue<string>(string.Empty, "UpdateMode", "A",
                          Microsoft.Win32.RegistryValueKind.String);
                }
                _updateMode = RegistryManager.GetValue(string.Empty, "UpdateMode", "A");
                return _updateMode;
            }
        }
        private string _updateMode = string.Empty;

        #endregion


        #region IsAutoRun  
        /// <summary>
        /// On the first read, the initial "AutoRun" value is copied from the device-service
        /// setting: 1 if IsAutoStartWhenDeviceConnect returns true, else 0. After that only the
        /// stored value counts.
        /// </summary>
        public bool IsAutoRun
        {
            get
            {
                int autoRun = RegistryManager.GetValue(string.Empty, "AutoRun", -1);
                if (autoRun == -1)
                {
                    if (Kies.Common.DeviceServiceLib.DeviceDataService.RegistryManager.IsAutoStartWhenDeviceConnect())
                    {
                        RegistryManager.SetValue<int>(string.Empty, "AutoRun", 1, Microsoft.Win32.RegistryValueKind.DWord);
                    }
                    else
                    {
                        RegistryManager.SetValue<int>(string.Empty, "AutoRun", 0, Microsoft.Win32.RegistryValueKind.DWord);
                    }
                }

                // Only a read of exactly 1 gives true; 0, 2 or any other number give false.
                if (RegistryManager.GetValue(string.Empty, "AutoRun", 1) == 1)
                {
                    _isAutoRun = true;
                }
                else
                {
                    _isAutoRun = false;
                }

                return _isAutoRun;
            }
        }
        private bool _isAutoRun = false;
        #endregion

        #region IsAutoScan  
        
        
        /// <summary>
        /// Seeded to 0 (off) on the first read. The setter writes 1 or 0 straight through, so the
        /// next get reflects it. The field is overwritten on every get and set, so it only mirrors
        /// the last value.
        /// </summary>
        public bool IsAutoScan
        {
            get
            {
                
                int autoScan = RegistryManager.GetValue(string.Empty, "IsAutoScan", -1);
                if (autoScan == -1)
                {
                    RegistryManager.SetValue<int>(string.Empty, "IsAutoScan", 0, Microsoft.Win32.RegistryValueKind.DWord);
                }

                if (RegistryManager.GetValue(string.Empty, "IsAutoScan", 1) == 1)
                {
                    _isAutoScan = true;
                }
                else
                {
                    _isAutoScan = false;
                }
                return _isAutoScan;
            }
            set
            {
                _isAutoScan = value;
                if (_isAutoScan)
                {
                    RegistryManager.SetValue<int>(string.Empty, "IsAutoScan", 1, Microsoft.Win32.RegistryValueKind.DWord);
                }
                else
                {
                    RegistryManager.SetValue<int>(string.Empty, "IsAutoScan", 0, Microsoft.Win32.RegistryValueKind.DWord);
                }
            }
        }
        bool _isAutoScan = false;
        #endregion

        #region IsEnableKiesHelper
        /// <summary>
        /// Seeded to 0 on the first read. The field's initial true is never returned, because the
        /// getter always assigns the field from the registry before returning it.
        /// </summary>
        public bool IsEnableKiesHelper
        {
            get
            {
                int iskieshelper = RegistryManager.GetValue(string.Empty, "IsEnableKiesHelper", -1);

                if (iskieshelper == -1)
                {
                    RegistryManager.SetValue<int>(string.Empty, "IsEnableKiesHelper", 0, Microsoft.Win32.RegistryValueKind.DWord);
                }

                if (RegistryManager.GetValue(string.Empty, "IsEnableKiesHelper", 1) == 1)
                {
                    _isEnableKiesHelper = true;
                }
                else
                {
                    _isEnableKiesHelper = false;
                }

                return _isEnableKiesHelper;
            }
        }
        private bool _isEnableKiesHelper = true;
        #endregion


        #region IsNotifyUpdate
        /// <summary>
        /// Seeded to 1, so the getter returns true until the stored value is changed to something
        /// other than 1.
        /// </summary>
        public bool IsNotifyUpdate
        {
            get
            {
                int isnotifyupdate = RegistryManager.GetValue(string.Empty, "NotifyUpdate", -1);

                if (isnotifyupdate == -1)
                {
                    RegistryManager.SetValue<int>(string.Empty, "NotifyUpdate", 1, Microsoft.Win32.RegistryValueKind.DWord);
                }

                if (RegistryManager.GetValue(string.Empty, "NotifyUpdate", 1) == 1)
                {
                    _isNotifyUpdate = true;
                }
                else
                {
                    _isNotifyUpdate = false;
                }

                return _isNotifyUpdate;
            }
        }
        private bool _isNotifyUpdate = false;
        #endregion

        #region IsSyncRemovedWarning
        /// <summary>
        /// Seeded to 1 as well, so it reads true by default, like IsNotifyUpdate.
        /// </summary>
        public bool IsSyncRemovedWarning
        {
            get
            {
                int isSyncRemovedWarning = RegistryManager.GetValue(string.Empty, "SyncRemovedWarning", -1);

                if (isSyncRemovedWarning == -1)
                {
                    RegistryManager.SetValue<int>(string.Empty, "SyncRemovedWarning", 1, Microsoft.Win32.RegistryValueKind.DWord);
                }

                if (RegistryManager.GetValue(string.Empty, "SyncRemovedWarning", 1) == 1)
                {
                    _isSyncRemovedWarning = true;
                }
                else
                {
                    _isSyncRemovedWarning = false;
                }

                return _isSyncRemovedWarning;
            }
        }
        private bool _isSyncRemovedWarning = false;
        #endregion

        #region IsDemoMode
        /// <summary>
        /// Seeded to 0, and the read-back passes 0 as its fallback rather than 1. Only a stored 1
        /// turns the flag on.
        /// </summary>
        public bool IsDemoMode
        {
            get
            {
                int isDemoMode = RegistryManager.GetValue(string.Empty, "IsDemoMode", -1);

                if (isDemoMode == -1)
                {
                    RegistryManager.SetValue<int>(string.Empty, "IsDemoMode", 0, Microsoft.Win32.RegistryValueKind.DWord);
                }

                if (RegistryManager.GetValue(string.Empty, "IsDemoMode", 0) == 1)
                {
                    _isDemoMode = true;
                }
                else
                {
                    _isDemoMode = false;
                }

                return _isDemoMode;
            }
        }
        private bool _isDemoMode = false;
        #endregion

        #region IsBetaMode
        public bool IsBetaMode
        {
            get
            {
                string key = "HKEY_CURRENT_USER\\Software\\Quavilor\\SUABnR\\Connect";
                // Read straight from the registry, not through RegistryManager. A missing value
                // or key gives "false"; any string containing "true", in any case, turns beta mode
                // on. A non-string value type would make the cast throw.
                string isBeta = (string)Microsoft.Win32.Registry.GetValue(key, "BETA", "false") ?? "false";
                // The flag starts as true and is cleared when no "true" is found. For example,
                // "True", "TRUE" and "notrue" all count as beta, while "1" and "yes" do not.
                _isBetaMode = true;
                if (!isBeta.ToLower().Contains("true"))
                {
                    _isBetaMode = false;
                }

                return _isBetaMode;
            }
        }
        private bool _isBetaMode = false;
        #endregion

        #region IsAutoCrashReport
        /// <summary>
        /// Unlike the flags around it, this getter never writes a value. Only a read of exactly 1
        /// gives true.
        /// </summary>
        public bool IsAutoCrashReport
        {
            get
            {
                int isAutoReport = RegistryManager.GetValue(string.Empty, "IsAutoCrashReport", -1);
                if (isAutoReport == 1)
                {
                    return true;
                }

                return false;
            }
        }
        #endregion

        #region IsAutoResizeImage  
        /// <summary>
        /// Seeded to 1 on the first read, so it reads true until the stored value is changed.
        /// </summary>
        public bool IsAutoResizeImage
        {
            get
            {
                int resizeimage = RegistryManager.GetValue(string.Empty, "AutoResizeImage", -1);
                if (resizeimage == -1)
                {
                    RegistryManager.SetValue<int>(string.Empty, "AutoResizeImage", 1, Microsoft.Win32.RegistryValueKind.DWord);
                }

                if (RegistryManager.GetValue(string.Empty, "AutoResizeImage", 1) == 1)
                {
                    _isAutoResizeImage = true;
                }
                else
                {
                    _isAutoResizeImage = false;
                }

                return _isAutoResizeImage;
            }
        }
        private bool _isAutoResizeImage = false;
        #endregion

        #region IsVideoAutoTranscoding  
        /// <summary>
        /// A registry flag seeded to 1. It is separate from EnableVideoAutoTranscoding below, which
        /// lives only in memory.
        /// </summary>
        public bool IsVideoAutoTranscoding
        {
            get
            {
                int videotranscoding = RegistryManager.GetValue(string.Empty, "VideoAutoTranscoding", -1);
                if (videotranscoding == -1)
                {
                    RegistryManager.SetValue<int>(string.Empty, "VideoAutoTranscoding", 1, Microsoft.Win32.RegistryValueKind.DWord);
                }

                if (RegistryManager.GetValue(string.Empty, "VideoAutoTranscoding", 1) == 1)
                {
                    _isVideoAutoTranscoding = true;
                }
                else
                {
                    _isVideoAutoTranscoding = false;
                }

                return _isVideoAutoTranscoding;
            }
        }
        private bool _isVideoAutoTranscoding = false;
        #endregion

        #region EnableVideoAutoTranscoding
        /// <summary>
        /// In-memory only: starts false for each new instance and is never written to the registry.
        /// </summary>
        bool _enableVideoAutoTranscoding = false;
        public bool EnableVideoAutoTranscoding
        {
            get
            {
                return _enableVideoAutoTranscoding;
            }
            set
            {
                _enableVideoAutoTranscoding = value;
            }
        }
        #endregion


        #region DoNotAskLaterDRM
        /// <summary>
        /// Same in-memory pattern as EnableVideoAutoTranscoding; the value is lost with the
        /// instance.
        /// </summary>
        bool _doNotAskLaterDRM = false;
        public bool DoNotAskLaterDRM
        {
            get
            {
                return _doNotAskLaterDRM;
            }
            set
            {
                _doNotAskLaterDRM = value;
            }
        }
        #endregion

        #region IsNotAskDuplicateFile
        /// <summary>
        /// In-memory flag with no registry backing; false for each new instance.
        /// </summary>
        bool _isNotAskDuplicateFile = false;
        public bool IsNotAskDuplicateFile
        {
            get
            {
                return _isNotAskDuplicateFile;
            }
            set
            {
                _isNotAskDuplicateFile = value;
            }
        }
        #endregion

        #region IsNotAskConvertDelay
        /// <summary>
        /// In-memory flag with no registry backing; false for each new instance.
        /// </summary>
        bool _isNotAskConvertDelay = false;
        public bool IsNotAskConvertDelay
        {
            get
            {
                return _isNotAskConvertDelay;
            }
            set
            {
                _isNotAskConvertDelay = value;
            }
        }
        #endregion

        #region IsNotAskVideoConvert
        /// <summary>
        /// In-memory flag with no registry backing; false for each new instance.
        /// </summary>
        bool _isNotAskVideoConvert = false;
        public bool IsNotAskVideoConvert
        {
            get
            {
                return _isNotAskVideoConvert;
            }
            set
            {
                _isNotAskVideoConvert = value;
            }
        }
        #endregion


        #region IsTransferVideoAfterConvert
        /// <summary>
        /// In-memory flag with no registry backing; false for each new instance.
        /// </summary>
        bool _isTransferVideoAfterConvert = false;
        public bool IsTransferVideoAfterConvert
        {
            get
            {
                return _isTransferVideoAfterConvert;
            }
            set
            {
                _isTransferVideoAfterConvert = value;
            }
        }
        #endregion
 
        #region InstallPath  
        /// <summary>
        /// Repairs the stored "InstallPath" before returning it. An empty path, or one that no
        /// longer exists, is replaced by the executing assembly's folder, or by the current
        /// directory when that lookup yields nothing. A trailing backslash is trimmed, so
        /// LocalVer's append of "\KiesVersion.txt" gives a single separator.
        /// </summary>
        public string InstallPath
        {
            get
            {
                string strinstallPath = RegistryManager.GetValue(string.Empty, "InstallPath", string.Empty);
                if (string.IsNullOrEmpty(strinstallPath) || !System.IO.Directory.Exists(strinstallPath))
                {
                    string assemblyPath = string.Empty;
                    try
                    {
                        // Any exception here is only logged. assemblyPath then stays empty, and
                        // the current directory is used below.
                        assemblyPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                    }
                    catch (Exception ex)
                    {
                        THNRLogger.Log("EnvironVar Get InstallPath Error : " + ex.ToString());
                    }
                    
                    if (string.IsNullOrEmpty(assemblyPath))
                    {
                        assemblyPath = Environment.CurrentDirectory;
                    }
                    // Stored without a trailing backslash, the same form the else branch enforces
                    // for an existing value.
                    RegistryManager.SetValue<string>(string.Empty, "InstallPath", assemblyPath.TrimEnd('\\'), Microsoft.Win32.RegistryValueKind.String);
                }
                else if (strinstallPath.EndsWith(@"\"))
                {
                    strinstallPath = strinstallPath.TrimEnd('\\');
                    RegistryManager.SetValue<string>(string.Empty, "InstallPath", strinstallPath, Microsoft.Win32.RegistryValueKind.String);

                }

                // Read back after any write so the caller gets the stored value. The current
                // directory is passed as the fallback.
                _installPath = RegistryManager.GetValue(string.Empty, "InstallPath", Environment.CurrentDirectory);
                return _installPath;

            }
        }
        private string _installPath = string.Empty;
        #endregion

        #region LocalVer  
        public string LocalVer
        {
            get
            {
                string localVer = string.Empty;

                try
                {
                    string varFilePath = this.InstallPath.TrimEnd('\\') + @"\KiesVersion.txt";

                    if (System.IO.File.Exists(varFilePath))
                    {
                        System.IO.StreamReader objReader;
                        objReader = System.IO.File.OpenText(varFilePath);
                        localVer = objReader.ReadLine();
                        objReader.Close();
                    }
                    else
                    {
                        localVer = Microsoft.Win32.Registry.GetValue(
                            @"HKEY_LOCAL_MACHINE\" + @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{758C8301-2696-4855-AF45-534B1200980A}",
                            "DisplayVersion", string.Empty).ToString();
                    }
                }
                catch (Exception ex)
                {
                    THNRLogger.Log("EnvironVar Get LocalVer Error : " + ex.ToString());
                }
                if (string.IsNullOrEmpty(localVer))
                {
                    localVer = "1.0.0.0";
                }

                RegistryManager.SetValue<string>(string.Empty, "LocalVer", localVer, Microsoft.Win32.RegistryValueKind.String);
                _localVersion = RegistryManager.GetValue(string.Empty, "LocalVer", "1.0.0.0");
                return _localVersion;
            }
        }
        private string _localVersion = string.Empty;
        #endregion


        #region ServerVersion
        private string _serverVersion = string.Empty;
        public string ServerVersion
        {
            get
            {
                // Seeds an empty "UpdateVersion" when missing, so the getter returns an empty
                // string until a version is stored.
                string serverVer = RegistryManager.GetValue(string.Empty, "UpdateVersion", string.Empty);
                if (string.IsNullOrEmpty(serverVer))
                {
                    RegistryManager.SetValue<string>(string.Empty, "UpdateVersion", string.Empty,
                          Microsoft.Win32.RegistryValueKind.String);
                }
                _serverVersion = RegistryManager.GetValue(string.Empty, "UpdateVersion", string.Empty);
                return _serverVersion;
            }
        }
        #endregion

        #region UpdateStatus
        private string _updateStatus = string.Empty;
        public string UpdateStatus
        {
            get
            {
                // Same pattern as ServerVersion: an empty "UpdateStatus" is seeded and returned
                // until a status is stored.
                string status = RegistryManager.GetValue(string.Empty, "UpdateStatus", string.Empty);
                if (string.IsNullOrEmpty(status))
                {
                    RegistryManager.SetValue<string>(string.Empty, "UpdateStatus", string.Empty,
                           Microsoft.Win32.RegistryValueKind.String);
                }
                _updateStatus = RegistryManager.GetValue(string.Empty, "UpdateStatus", string.Empty);
                return _updateStatus;
            }
        }
        #endregion

        /// <summary>
        /// Absolute key path read with Registry.GetValue directly, outside RegistryManager.
        /// </summary>
        static readonly string _PhotoEditorRoot = @"HKEY_CURRENT_USER\" + @"Software\Quavilor\PhotoEditor";

        string _PhotoEditorPath = string.Empty;
        /// <summary>
        /// Returns the "InstallPath" value under that key, or empty when it is not set. A missing
        /// key makes GetValue return null and ToString throw, and the bare catch turns that into an
        /// empty result. The field is updated only when a non-empty path is found.
        /// </summary>
        public string PhotoEditorExePath
        {
            get
            {
                string Path = string.Empty;
                try
                {
                    Path = Microsoft.Win32.Registry.GetValue(
                        _PhotoEditorRoot,
                        "InstallPath", "").ToString();

                    if (String.IsNullOrEmpty(Path))
                        return string.Empty;
                }
                catch
                {
                    return string.Empty;
                }

                _PhotoEditorPath = Path;

                return _PhotoEditorPath;
            }
        }

        #region IsAddToPCLibrary
        bool _isAddToPCLibrary = true;
        public bool IsAddToPCLibrary
        {
            get
            {
                // Stored as the strings "true" or "false" rather than a DWORD. Any text other than
                // "false", in any case, counts as true. An empty read keeps the last cached value.
                var value = RegistryManager.GetValue(string.Empty, "AddToPCLibrary", "true");
                if (!string.IsNullOrEmpty(value))
                {
                    if (value.ToLower().Equals("false"))
                        _isAddToPCLibrary = false;
                    else
                        _isAddToPCLibrary = true;
                }

                return _isAddToPCLibrary;
            }
            set
            {
                // Writes only when value differs from the cached field, and that field reflects
                // the last get or set.
                if (_isAddToPCLibrary != value)
                    RegistryManager.SetValue<string>(string.Empty, "AddToPCLibrary",
                        value.ToString().ToLower(), RegistryValueKind.String);

                _isAddToPCLibrary = value;
            }
        }
        #endregion

        #region IsNotAskAddToPCLib
        bool _isNotAskAddToPCLib = false;
        public bool IsNotAskAddToPCLib
        {
            get
            {
                // Mirror image of IsAddToPCLibrary: defaults to "false", and only a stored "true"
                // in any case gives true.
                var value = RegistryManager.GetValue(string.Empty, "IsNotAskAddToPCLib", "false");
                if (!string.IsNullOrEmpty(value))
                {
                    if (value.ToLower().Equals("true"))
                        _isNotAskAddToPCLib = true;
                    else
                        _isNotAskAddToPCLib = false;
                }

                return _isNotAskAddToPCLib;
            }
            set
            {
                if (_isNotAskAddToPCLib != value)
                    RegistryManager.SetValue<string>(string.Empty, "IsNotAskAddToPCLib",
                        value.ToString().ToLower(), RegistryValueKind.String);

                _isNotAskAddToPCLib = value;
            }
        }
        #endregion
    }
}
