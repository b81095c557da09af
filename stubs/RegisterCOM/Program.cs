/*
 * Stand-in for the native device service's registration tool (RegisterCOM.exe in
 * External\DeviceModules), which registers the device-manager and device-file-service COM servers.
 * The stand-in phone of stubs/DevicePhone needs no COM server, so this tool only records the two
 * services as registered for the current user: it writes the class and interface keys that
 * KiesPluginHost.IsDeviceManagerCOMRegistered looks for under HKCU\Software\Classes, which Windows
 * shows in HKEY_CLASSES_ROOT.
 *   RegisterCOM.exe /DEVICEMANAGER     the device manager
 *   RegisterCOM.exe /DEVFILESERVICE    the device file service
 */
using System;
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
