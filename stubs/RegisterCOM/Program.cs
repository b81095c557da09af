/*
 * Stand-in for the native device service's registration tool (RegisterCOM.exe in
 * External\DeviceModules), which registers the device-manager and device-file-service COM servers.
 * The stand-in phone of stubs/DevicePhone needs no COM server, so this tool records the two
 * services as registered for the current user: it writes the class and interface keys that
 * KiesPluginHost.IsDeviceManagerCOMRegistered looks for under HKCU\Software\Classes, which Windows
 * shows in HKEY_CLASSES_ROOT. With the device manager it registers the one class of it that the
 * program creates, the device search (stubs/DeviceSearchServer, beside this tool), as a .NET
 * class that mscoree.dll loads.
 *   RegisterCOM.exe /DEVICEMANAGER     the device manager
 *   RegisterCOM.exe /DEVFILESERVICE    the device file service
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

namespace RegisterCOM
{
    public static class Program
    {
        private const string ClassesKey = @"Software\Classes\";

        // The automation marshaler, which proxies interfaces described by a type library.
        private const string AutomationProxyStub = "{00020424-0000-0000-C000-000000000046}";
        // The stand-in has no type library of its own; this ID names it.
        private const string StandInTypeLib = "{647E0330-DB7F-4EE6-8C91-562C67C46CFB}";

        public static int Main(string[] args)
        {
            string option = (args.Length == 1) ? args[0].ToUpperInvariant() : string.Empty;
            switch (option)
            {
                case "/DEVICEMANAGER":
                    Register(@"CLSID\{E0B46273-3EDF-40b5-BF4E-04AFE5BAD334}", "DeviceManager");
                    Register(@"Interface\{9DD16637-5B4D-410F-9B6A-72FD161E277F}", "IDeviceManagerFactory");
                    RegisterManagedClass(@"CLSID\{369773B6-B67A-4C67-A2A6-E590834F6533}", "DeviceSearchServer.DeviceSearch", "DeviceSearchServer.dll");
                    return 0;
                case "/DEVFILESERVICE":
                    Register(@"CLSID\{AE6923B9-72BF-41be-BE4B-33AD0C49D449}", "DevFileService");
                    Register(@"Interface\{52170B60-04D6-4b82-B85A-C73C03F1ECC0}", "IDevFileServiceFactory");
                    Register(@"Interface\{52170B60-04D6-4b82-B85A-C73C03F1ECC0}\ProxyStubClsid32", AutomationProxyStub);
                    Register(@"Interface\{52170B60-04D6-4b82-B85A-C73C03F1ECC0}\TypeLib", StandInTypeLib);
                    return 0;
                default:
                    Console.Error.WriteLine("usage: RegisterCOM /DEVICEMANAGER | /DEVFILESERVICE");
                    return 1;
            }
        }

        /// <summary>
        /// Registers a .NET class of an assembly in this tool's folder as an in-process server:
        /// mscoree.dll creates it from the assembly that CodeBase names.
        /// </summary>
        private static void RegisterManagedClass(string key, string className, string fileName)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
            Register(key, className);
            using (RegistryKey server = Registry.CurrentUser.CreateSubKey(ClassesKey + key + @"\InprocServer32"))
            {
                server.SetValue(string.Empty, "mscoree.dll");
                server.SetValue("ThreadingModel", "Both");
                server.SetValue("Class", className);
                server.SetValue("Assembly", AssemblyName.GetAssemblyName(path).FullName);
                server.SetValue("RuntimeVersion", "v4.0.30319");
                server.SetValue("CodeBase", new Uri(path).AbsoluteUri);
            }
        }

        /// <summary>
        /// Creates the key under the user's classes with the given default value.
        /// </summary>
        private static void Register(string key, string value)
        {
            using (RegistryKey classKey = Registry.CurrentUser.CreateSubKey(ClassesKey + key))
            {
                classKey.SetValue(string.Empty, value);
            }
        }
    }
}
