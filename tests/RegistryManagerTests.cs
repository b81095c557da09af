/*
 * Tests of Kies.Common.Util.RegistryManager: the settings under
 * HKEY_CURRENT_USER\Software\Quavilor\SUABnR2.0. Each test works in a sub-key of its own and
 * deletes it at the end.
 */
using System;
using Kies.Common.Util;
using Microsoft.Win32;
using Xunit;

namespace Kies.Tests
{
    /// <summary>
    /// Checks that RegistryManager reads back the values it writes under a sub-key of the settings
    /// key. It also checks that a missing value, or one that cannot be converted, reads as the
    /// caller's default, and that numbers and strings convert into each other where they can. xUnit
    /// creates a new instance for each test, so each test gets a fresh random sub-key. Dispose then
    /// deletes that sub-key's whole tree.
    /// </summary>
    public class RegistryManagerTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, so the name is one plain key segment
        /// that no other test instance shares.
        /// </summary>
        private readonly string _subKey = "Test_" + Guid.NewGuid().ToString("N");

        public void Dispose()
        {
            // With false, deleting a sub-key that was never created does not throw, so Dispose
            // also succeeds after a test that wrote nothing.
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\Quavilor\SUABnR2.0\" + _subKey, false);
        }

        [Fact]
        public void ValuesWrittenAreReadBack()
        {
            RegistryManager.SetValue<int>(_subKey, "CR_Count", 3, RegistryValueKind.DWord);
            // A value written again replaces the earlier one.
            RegistryManager.SetValue<int>(_subKey, "MonitorPosition", 1, RegistryValueKind.DWord);
            RegistryManager.SetValue<int>(_subKey, "MonitorPosition", 0, RegistryValueKind.DWord);
            RegistryManager.SetValue<string>(_subKey, "LastSentException", "boom", RegistryValueKind.String);
            // This overload is called without a RegistryValueKind. The kind it produces is checked
            // at the end of the test.
            RegistryManager.SetValue<int>(_subKey, "RunDayOfYear", 42);

            Assert.Equal(3, RegistryManager.GetValue<int>(_subKey, "CR_Count", 0));
            Assert.Equal("boom", RegistryManager.GetValue<string>(_subKey, "LastSentException", ""));
            Assert.Equal(42, RegistryManager.GetValue(_subKey, "RunDayOfYear", -1));
            // The default 5 differs from both written values. Reading 0 therefore shows that the
            // second write replaced the 1, and that the read did not fall back to the default.
            Assert.Equal(0, RegistryManager.GetValue(_subKey, "MonitorPosition", 5));

            // The three-argument SetValue stores an int as a DWORD.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Quavilor\SUABnR2.0\" + _subKey))
            {
                Assert.Equal(RegistryValueKind.DWord, key.GetValueKind("RunDayOfYear"));
            }
        }

        [Fact]
        public void MissingValuesReadAsTheDefault()
        {
            // At this point neither the sub-key nor the value exists, so this covers a read from a
            // key that is absent.
            Assert.Equal(-1, RegistryManager.GetValue<int>(_subKey, "RunDayOfYear", -1));
            Assert.Equal("A", RegistryManager.GetValue(_subKey, "UpdateMode", "A"));

            // The sub-key exists now, the value still does not.
            RegistryManager.SetValue<string>(_subKey, "Other", "x");
            Assert.Equal(7, RegistryManager.GetValue(_subKey, "IsAutoScan", 7));
        }

        [Fact]
        public void ValueOfAnotherTypeIsConvertedOrReadAsTheDefault()
        {
            RegistryManager.SetValue<string>(_subKey, "LogLevel", "2", RegistryValueKind.String);
            RegistryManager.SetValue<string>(_subKey, "AutoRun", "yes", RegistryValueKind.String);
            RegistryManager.SetValue<int>(_subKey, "SDKVersion", 10, RegistryValueKind.DWord);

            // The string "2" is converted to the int 2 that the default's type asks for.
            Assert.Equal(2, RegistryManager.GetValue(_subKey, "LogLevel", 0));
            // "yes" cannot become an int, so the read returns the default -1 instead of throwing.
            Assert.Equal(-1, RegistryManager.GetValue(_subKey, "AutoRun", -1));
            // The DWORD 10, read with a string default, comes back as "10". The default's type
            // decides the result type.
            Assert.Equal("10", RegistryManager.GetValue(_subKey, "SDKVersion", ""));
        }
    }
}
