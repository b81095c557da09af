/*
 * Describes one plugin. Most members are plain settable fields. Two lookups are lazy and cache
 * their first non-null result. PluginType resolves through PluginAssembly, so reading PluginType
 * may load the plugin DLL from the working folder. A failure in either lookup is caught and not
 * rethrown, the property returns null, and the next read tries again.
 */
using System;
using System.Xml.Serialization;
using Kies.Interface.Framework;
using System.Reflection;


namespace Kies.MainFrame
{
    public class KiesPluginInfo : IPluginInfo, ICloneable
    {
        private Assembly _PluginAssembly;
        public string PluginVersion { get; set; }
        public string SDKVersion { get; set; }
        public string DllName { get; set; }
        public string PluginName { get; set; }
        public PluginCategoryEnum CategoryType { get; set; }
        public DeviceServiceEnum DeviceServiceType { get; set; }
        public int OrderInCategory { get; set; }
        public string ServerURL { get; set; }
        public Assembly PluginAssembly {
            get
            {
                if (_PluginAssembly == null)
                {
                    try
                    {
                        // The first character of DllName is dropped before joining it to
                        // WorkingFolder. For example, "\Plugin.dll" gives WorkingFolder followed
                        // by "Plugin.dll". An empty DllName makes Substring throw, which is
                        // caught.
                        string strAssemblyPath = Kies.Common.Util.RegistryManager.WorkingFolder + DllName.Substring(1);
                        _PluginAssembly = Assembly.LoadFrom(strAssemblyPath);
                    }
                    catch (Exception ex)
                    {
                        string strErr = ex.Message;
                    }
                }

                return _PluginAssembly;
            }
        }

        public PluginTypeEnum PluginTypeEnum { get; set; }
        private Type _PluginType;
        public Type PluginType
        {
            get
            {
                if (_PluginType == null)
                {
                    try
                    {
                        // The DeviceHost is built into Kies; any other name is a type of the
                        // plugin's own assembly, and null when that assembly does not hold it.
                        switch (PluginName)
                        {
                            case "Kies.Plugin.DeviceHost.DeviceHost":
                                _PluginType = typeof(Kies.Plugin.DeviceHost.DeviceHost);
                                break;
                            default:
                                // If PluginAssembly is null this line throws. The exception is
                                // caught below, and PluginType stays null until a later read
                                // succeeds.
                                _PluginType = PluginAssembly.GetType(PluginName);
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        string strErr = ex.Message;
                    }
                }

                return _PluginType;
            }
        }


        /// <summary>
        /// Excluded from XmlSerializer output, as are UpdateFullURL and UpdateDesc below.
        /// </summary>
        [XmlIgnore]
        public IPlugin Plugin{get;set;}

        #region ICloneable Members

        public object Clone()
        {
            // MemberwiseClone copies references, so the clone shares the same Plugin, Assembly and
            // Type objects as the original.
            return this.MemberwiseClone();
        }
        #endregion

        [XmlIgnore]
        public string UpdateFullURL { get; set; }
        [XmlIgnore]
        public string UpdateDesc { get; set; }

    }
}
