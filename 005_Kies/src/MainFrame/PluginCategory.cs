/*
 * Describes one side-bar category: its kind, a display name taken from a fixed table by the enum's
 * numeric value, and a plugin list that callers fill through PluginList.
 */
using Kies.Interface.Framework;
using System.Collections.Generic;
using System;

namespace Kies.MainFrame
{
    public class PluginCategory
    {
        /// <summary>
        /// Indexed by (int)PluginCategoryEnum, so the entry order must match the enum values. A
        /// value past the eighth entry makes the constructor throw IndexOutOfRangeException.
        /// </summary>
        private static string[] _pluginCategoryNames =
        {
            Kies.Locale.Resources.Res.MNU_ConnectedDevice,
            Kies.Locale.Resources.Res.MNU_Library,
            Kies.Locale.Resources.Res.MNU_Store,
            "Device",
            "Device",
            Kies.Locale.Resources.Res.MNU_AllShare,
            "Test",
            "Etc"
        };

        public PluginCategory(PluginCategoryEnum type)
        {
            this.Type = type;
            this.Name = PluginCategory._pluginCategoryNames[(int)type];
        }

        public string Name { get; private set; }
        public PluginCategoryEnum Type { get; private set; }

        readonly List<IPlugin> _pluginList = new List<IPlugin>();

        public List<IPlugin> PluginList
        {
            get
            {
                return this._pluginList;
            }
        }
    }
}
