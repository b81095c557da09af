/*
 * Base of the tests of the framework services that read the settings
 * (HKCU\Software\Quavilor\SUABnR2.0) or write under the application data folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using Xunit;

// Tests share the process's settings, registry and folders (XDG_CONFIG_HOME under Mono), so
// they run one at a time; these put back what they change.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Kies.Tests
{
    public abstract class SettingsTest : IDisposable
    {
        private readonly Dictionary<string, object> _saved = new Dictionary<string, object>();
        private readonly string _oldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        private readonly string _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        protected SettingsTest()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _folder);
        }

        public void Dispose()
        {
            foreach (KeyValuePair<string, object> value in _saved)
            {
                Set(value.Key, value.Value);
            }
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _oldConfig);
            Directory.Delete(_folder, true);
        }

        // Stores the setting, or removes it for null.
        protected void Set(string name, object value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Quavilor\SUABnR2.0"))
            {
                if (!_saved.ContainsKey(name))
                    _saved[name] = key.GetValue(name);
                if (value == null)
                    key.DeleteValue(name, false);
                else
                    key.SetValue(name, value);
            }
        }
    }
}
