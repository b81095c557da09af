/*
 * Tests of Kies.MainFrame.EnvironVar: settings kept under HKCU\Software\Quavilor\SUABnR2.0 (Mono
 * keeps the registry in files). EnvironVar has no other root, so each test puts back the values it
 * touched.
 */
using System;
using System.IO;
using Kies.MainFrame;
using Microsoft.Win32;
using Xunit;

namespace Kies.Tests
{
    /// <summary>
    /// xUnit calls Dispose after each test, which puts back the values the constructor removed.
    /// </summary>
    public class EnvironVarTests : IDisposable
    {
        private const string Root = @"Software\Quavilor\SUABnR2.0";
        /// <summary>
        /// Every value the tests read or write. A value not listed here would neither be cleared
        /// before a test nor restored after it.
        /// </summary>
        private static readonly string[] Names = { "SDKVersion", "UpdateMode", "NotifyUpdate", "IsAutoScan", "Language", "DefaultFolder" };
        /// <summary>
        /// The value each name had before the test, where null means it was absent.
        /// </summary>
        private readonly object[] _saved = new object[Names.Length];

        /// <summary>
        /// Clears each listed value so EnvironVar finds them missing and writes its defaults.
        /// Passing false stops DeleteValue from throwing when a value does not exist.
        /// </summary>
        public EnvironVarTests()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Root))
            {
                for (int i = 0; i < Names.Length; i++)
                {
                    _saved[i] = key.GetValue(Names[i]);
                    key.DeleteValue(Names[i], false);
                }
            }
        }

        /// <summary>
        /// A null saved value means the test created that value, so it is deleted rather than left
        /// behind.
        /// </summary>
        public void Dispose()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Root))
            {
                for (int i = 0; i < Names.Length; i++)
                {
                    if (_saved[i] == null)
                        key.DeleteValue(Names[i], false);
                    else
                        key.SetValue(Names[i], _saved[i]);
                }
            }
        }

        /// <summary>
        /// Reads the registry directly, bypassing EnvironVar. The constructor has already created
        /// the key, so OpenSubKey finds it.
        /// </summary>
        private static object Stored(string name)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(Root))
            {
                return key.GetValue(name);
            }
        }

        private static void Store(string name, object value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Root))
            {
                key.SetValue(name, value);
            }
        }

        [Fact]
        public void MissingSettingsAreWrittenWithTheirDefaultsAndStoredOnesAreReadBack()
        {
            EnvironVar environ = new EnvironVar();

            Assert.Equal("1.0.0.0", environ.SDKVersion);
            Assert.Equal("A", environ.UpdateMode);
            Assert.True(environ.IsNotifyUpdate);
            Assert.False(environ.IsAutoScan);
            Assert.Equal("1.0.0.0", Stored("SDKVersion"));
            // Convert.ToInt32 lets the check pass whether the flag was stored as a number or as a
            // string.
            Assert.Equal(1, Convert.ToInt32(Stored("NotifyUpdate")));
            Assert.Equal(0, Convert.ToInt32(Stored("IsAutoScan")));

            // These values change behind EnvironVar's back. The reads below still see them, so the
            // getters read the registry on each call.
            Store("UpdateMode", "B");
            Store("NotifyUpdate", 0);
            // The setter writes through to the registry, as the check on the stored IsAutoScan
            // confirms.
            environ.IsAutoScan = true;

            Assert.Equal("B", environ.UpdateMode);
            Assert.False(environ.IsNotifyUpdate);
            Assert.True(environ.IsAutoScan);
            Assert.Equal(1, Convert.ToInt32(Stored("IsAutoScan")));
        }

        [Fact]
        public void UnsupportedLanguageIsReplacedByEnGb()
        {
            // A supported culture is kept as stored, while an unknown one is replaced and the
            // replacement is written back.
            Store("Language", "ko-KR");
            Assert.Equal("ko-KR", new EnvironVar().Locale);

            Store("Language", "xx-XX");

            Assert.Equal("en-GB", new EnvironVar().Locale);
            Assert.Equal("en-GB", Stored("Language"));
        }

        [Fact]
        public void MediaFoldersLieUnderTheStoredDefaultFolderAndAreCreated()
        {
            // A random, not-yet-existing folder, so the test can tell that EnvironVar created the
            // Photo folder.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Store("DefaultFolder", folder);
            try
            {
                EnvironVar environ = new EnvironVar();

                Assert.Equal(folder, environ.DefaultFolder);
                Assert.Equal(folder + @"\Photo", environ.DefaultPhotoFolder);
                Assert.True(Directory.Exists(folder + @"\Photo"));
            }
            finally
            {
                // Under Mono the "\Photo" folder sits beside the default folder, not inside it.
                Directory.Delete(folder, true);
                // The existence check stops the cleanup from throwing where Photo was already
                // removed along with its parent.
                if (Directory.Exists(folder + @"\Photo"))
                    Directory.Delete(folder + @"\Photo", true);
            }
        }
    }
}
