/*
 * A plugin of the host: a page in the sidebar tree with its own main view. Plugin classes are
 * created with Activator.CreateInstance(type, host), so they need a public constructor that takes
 * the host, and ToString gives the type's full name, which the host compares with configured names.
 */
using System.Windows.Controls;
using GongSolutions.Wpf.DragDrop;

namespace Kies.Interface.Framework
{
    public interface IPlugin
    {
        IPluginHost PluginHost { get; }

        IPluginInfo PluginInfo { get; set; }

        string PluginName { get; set; }

        PluginCategoryEnum CategoryType { get; }

        int OrderInCategory { get; }

        bool IsServiceAvailable { get; }

        bool IsLoading { get; set; }

        bool IsPluginTreeItemSelected { set; }

        /// <summary>
        /// The ID of the automated test (BAT) request being answered; empty outside a test.
        /// </summary>
        string BatActionID { get; }

        ContentControl MainView { get; }

        void LoadPlugin();

        void UnloadPlugin();

        void SetModeChange();

        void OnPluginTreeItemSelected(bool isSelected);

        bool OnReceivePluginMessage(object param);

        void DragOver(DropInfo dropInfo);

        void Drop(DropInfo dropInfo);
    }
}
