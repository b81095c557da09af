/*
 * Tests of Kies.MainFrame.KiesPluginInfo: plugin descriptors read from XML as KiesPluginHost reads
 * them, and the plugin type a descriptor names.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Kies.Interface.Framework;
using Kies.MainFrame;
using Microsoft.Win32;
using Xunit;

namespace Kies.Tests
{
    /// <summary>
    /// An empty public type that the descriptor test asks to be found by name in this test
    /// assembly.
    /// </summary>
    public class SamplePlugin
    {
    }

    public class KiesPluginInfoTests
    {
        /// <summary>
        /// Reads a descriptor with XmlSerializer, mapping elements to KiesPluginInfo properties.
        /// </summary>
        private static KiesPluginInfo Read(TextReader reader)
        {
            return (KiesPluginInfo)new XmlSerializer(typeof(KiesPluginInfo)).Deserialize(reader);
        }

        [Fact]
        public void ShippedDeviceHostDescriptorNamesTheBuiltInDeviceHost()
        {
            // The DeviceHost descriptor in the output folder's Plugins/DeviceHost folder.
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugins", "DeviceHost", "DeviceHost.xml");
            KiesPluginInfo info;
            using (StreamReader reader = new StreamReader(path))
            {
                info = Read(reader);
            }

            Assert.Equal(PluginCategoryEnum.DeviceHost, info.CategoryType);
            Assert.Equal("1.0.0.0", info.SDKVersion);
            // PluginType resolves to the built-in device host type named by the descriptor.
            Assert.Equal("Kies.Plugin.DeviceHost.DeviceHost", info.PluginType.FullName);
        }

        [Fact]
        public void OtherPluginTypesComeFromTheAssemblyNamedByDllName()
        {
            // WorkingFolder is set to the test output folder without a trailing separator, and the
            // DllName below supplies the leading one.
            const string Root = @"Software\Quavilor\SUABnR2.0";
            string folder = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
            object saved;
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Root))
            {
                saved = key.GetValue("WorkingFolder");
                key.SetValue("WorkingFolder", folder);
            }
            try
            {
                // {0} takes the plugin type name, so the two descriptors differ only in
                // PluginName.
                string xml = "<KiesPluginInfo><SDKVersion>1.0.0.0</SDKVersion><DllName>" + Path.DirectorySeparatorChar + "Kies.Tests.dll</DllName>"
                    + "<PluginName>{0}</PluginName><CategoryType>LOCAL_CONTENT</CategoryType><OrderInCategory>2</OrderInCategory></KiesPluginInfo>";
                KiesPluginInfo found = Read(new StringReader(string.Format(xml, "Kies.Tests.SamplePlugin")));
                KiesPluginInfo missing = Read(new StringReader(string.Format(xml, "NoSuchPlugin")));

                Assert.Equal(2, found.OrderInCategory);
                Assert.Equal(typeof(SamplePlugin).AssemblyQualifiedName, found.PluginType.AssemblyQualifiedName);
                // A type name that cannot be found gives a null PluginType rather than an
                // exception.
                Assert.Null(missing.PluginType);
            }
            finally
            {
                // Restores WorkingFolder, or removes it if it did not exist before the test.
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Root))
                {
                    if (saved == null)
                        key.DeleteValue("WorkingFolder", false);
                    else
                        key.SetValue("WorkingFolder", saved);
                }
            }
        }
    }
}
