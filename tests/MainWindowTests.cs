/*
 * Tests of the main window's jobs that load without WPF. The sidebar tree that saves the current
 * plugin as the start page (PluginTree.CurrentPlugin) does not load here; what it saves is kept
 * in the program's settings, which the next start reads (KiesPluginHost.LoadPluginConfiguration).
 */
using System;
using System.Configuration;
using System.IO;
using Kies.MainFrame;
using Xunit;

namespace Kies.Tests
{
    public class MainWindowTests : IDisposable
    {
        // Kies.Properties.Settings, internal to the program.
        private static readonly Type _settingsType = typeof(EnvironVar).Assembly.GetType("Kies.Properties.Settings");

        // Mono keeps the user settings under XDG_DATA_HOME: each test saves into its own folder.
        private readonly string _oldData = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        private readonly string _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        public MainWindowTests()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _folder);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _oldData);
            DefaultSettings().Reload();
            Directory.Delete(_folder, true);
        }

        private static ApplicationSettingsBase DefaultSettings()
        {
            return (ApplicationSettingsBase)_settingsType.GetProperty("Default").GetValue(null, null);
        }

        [Fact]
        public void TheSavedStartPageIsReadByTheNextStart()
        {
            ApplicationSettingsBase settings = DefaultSettings();
            settings["CurrentPlugin"] = "Kies.Plugin.DeviceHost.DeviceHost";
            settings.Save();
            settings["CurrentPlugin"] = "Kies.Plugin.Other";

            settings.Reload();

            Assert.Equal("Kies.Plugin.DeviceHost.DeviceHost", settings["CurrentPlugin"]);
        }
    }
}
