// Tests of plugin loading as KiesPluginHost.LoadPluginConfiguration does it: each
// Plugins\<folder>\*.xml under the working folder is a KiesPluginInfo, whose PluginType is looked
// up in the assembly that DllName names and is created with the host. Under Mono the host's
// loading methods cannot be compiled (they reach the WPF message box and plugin tree), so the test
// takes the host's steps over KiesPluginInfo itself.
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Kies.Common.Util;
using Kies.MainFrame;
using Microsoft.CSharp;
using Microsoft.Win32;
using Xunit;

public class PluginLoadingTests
{
    private const string Root = @"Software\Quavilor\SUABnR2.0";

    [Fact]
    public void PluginOfADescriptorInThePluginsFolderIsMadeFromItsOwnAssemblyWithTheHost()
    {
        // The working folder is the test's own, as KiesPluginInfoTests also sets it.
        string folder = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
        string name = "Plugin" + Guid.NewGuid().ToString("N");
        string pluginFolder = Path.Combine(folder, "Plugins", name);
        string dll = Path.Combine(folder, name + ".dll");
        object saved;
        using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Root))
        {
            saved = key.GetValue("WorkingFolder");
            key.SetValue("WorkingFolder", folder);
        }
        try
        {
            CompilerResults compiled = new CSharpCodeProvider().CompileAssemblyFromSource(new CompilerParameters(new string[0], dll),
                "namespace " + name + " { public class SamplePlugin { public object Host; public SamplePlugin(object host) { Host = host; } } }");
            Assert.False(compiled.Errors.HasErrors);
            Directory.CreateDirectory(pluginFolder);
            File.WriteAllText(Path.Combine(pluginFolder, name + ".xml"), "<KiesPluginInfo><SDKVersion>1.0.0.0</SDKVersion><DllName>\\" + name
                + ".dll</DllName><PluginName>" + name + ".SamplePlugin</PluginName><CategoryType>LOCAL_CONTENT</CategoryType></KiesPluginInfo>");

            // The host's scan: every *.xml in each folder of the working folder's Plugins.
            string descriptor = Assert.Single(Directory.GetFiles(Path.Combine(RegistryManager.WorkingFolder, "Plugins", name), "*.xml"));
            KiesPluginInfo info;
            using (StreamReader reader = new StreamReader(descriptor))
            {
                info = (KiesPluginInfo)new XmlSerializer(typeof(KiesPluginInfo)).Deserialize(reader);
            }
            // The host's constructor needs the WPF application; its plugins only keep it.
            object host = FormatterServices.GetUninitializedObject(typeof(KiesPluginHost));
            object plugin = Activator.CreateInstance(info.PluginType, host);

            // The runner may run a shadow copy; the code base is the file that was loaded.
            Assert.Equal(dll, new Uri(plugin.GetType().Assembly.CodeBase).LocalPath);
            Assert.Same(host, plugin.GetType().GetField("Host").GetValue(plugin));
        }
        finally
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Root))
            {
                if (saved == null)
                    key.DeleteValue("WorkingFolder", false);
                else
                    key.SetValue("WorkingFolder", saved);
            }
            if (Directory.Exists(pluginFolder))
                Directory.Delete(pluginFolder, true);
            File.Delete(dll);
        }
    }
}
