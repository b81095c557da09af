/*
 * Reads and writes the program's settings in the registry, under
 * HKEY_CURRENT_USER\Software\Quavilor\SUABnR2.0. A sub-key of "" names that key itself; other
 * sub-keys (such as "Setting") lie under it. A missing value, or one that does not convert to the
 * asked type, reads as the given default.
 */
using System;
using System.Globalization;
using System.IO;
using Microsoft.Win32;

namespace Kies.Common.Util
{
    public static class RegistryManager
    {
        private const string RootKey = @"Software\Quavilor\SUABnR2.0";

        #region Settings

        /// <summary>
        /// The folder the program runs from, ending in a separator so a file name can be appended.
        /// The program's own folder when no WorkingFolder is stored.
        /// </summary>
        public static string WorkingFolder
        {
            get
            {
                string folder = GetValue(string.Empty, "WorkingFolder", AppDomain.CurrentDomain.BaseDirectory);
                if (!folder.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    folder += Path.DirectorySeparatorChar;
                }
                return folder;
            }
        }

        /// <summary>
        /// The installed version that EnvironVar stores as LocalVer; empty until it is stored.
        /// </summary>
        public static string LocalVersion
        {
            get { return GetValue(string.Empty, "LocalVer", string.Empty); }
        }

        /// <summary>
        /// The culture of the stored Language, or the machine's culture when none or an unknown
        /// one is stored.
        /// </summary>
        public static CultureInfo LanguageCulture
        {
            get
            {
                string language = GetValue(string.Empty, "Language", string.Empty);
                try
                {
                    return string.IsNullOrEmpty(language) ? CultureInfo.CurrentCulture : new CultureInfo(language);
                }
                catch (CultureNotFoundException)
                {
                    return CultureInfo.CurrentCulture;
                }
            }
        }

        /// <summary>
        /// The highest LOG_LEVEL that is written to the log; 0 turns logging off. Everything is
        /// logged when no LogLevel is stored.
        /// </summary>
        public static int LogLevel
        {
            get { return GetValue(string.Empty, "LogLevel", (int)LOG_LEVEL.INFO); }
        }

        /// <summary>
        /// The two-letter code of the machine's region, such as "KR".
        /// </summary>
        public static string GetRegionTwoLetter()
        {
            return RegionInfo.CurrentRegion.TwoLetterISORegionName;
        }

        #endregion

        #region Values

        public static T GetValue<T>(string subKey, string name, T defaultValue)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(GetKeyPath(subKey)))
            {
                object value = key == null ? null : key.GetValue(name);
                if (value == null)
                {
                    return defaultValue;
                }

                try
                {
                    return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
                }
                catch (FormatException)
                {
                    return defaultValue;
                }
                catch (InvalidCastException)
                {
                    return defaultValue;
                }
                catch (OverflowException)
                {
                    return defaultValue;
                }
            }
        }

        /// <summary>
        /// Stores the value with the registry kind that its type implies (an int as a DWORD, a
        /// string as a string).
        /// </summary>
        public static void SetValue<T>(string subKey, string name, T value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(GetKeyPath(subKey)))
            {
                key.SetValue(name, value);
            }
        }

        public static void SetValue<T>(string subKey, string name, T value, RegistryValueKind kind)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(GetKeyPath(subKey)))
            {
                key.SetValue(name, value, kind);
            }
        }

        private static string GetKeyPath(string subKey)
        {
            return string.IsNullOrEmpty(subKey) ? RootKey : RootKey + @"\" + subKey;
        }

        #endregion
    }
}
