/*
 * Base of the plugins. It keeps the host it was created with and the state the host sets on it,
 * and takes the ID of an automated test (BAT) request that arrives as a plugin message. What the
 * plugin shows and does is left to the derived plugin.
 */
using System.Windows.Controls;
using GongSolutions.Wpf.DragDrop;

namespace Kies.Interface.Framework
{
    public abstract class PluginBase : IPlugin
    {
        protected PluginBase(IPluginHost pluginHost)
        {
            PluginHost = pluginHost;
        }

        #region IPlugin

        public IPluginHost PluginHost { get; private set; }

        public IPluginInfo PluginInfo { get; set; }

        public virtual string PluginName { get; set; }

        public bool IsLoading { get; set; }

        public bool IsPluginTreeItemSelected { get; set; }

        public string BatActionID { get; protected set; }

        public abstract PluginCategoryEnum CategoryType { get; }

        public abstract int OrderInCategory { get; }

        public abstract bool IsServiceAvailable { get; }

        public abstract ContentControl MainView { get; }

        public abstract void LoadPlugin();

        public abstract void UnloadPlugin();

        public abstract void SetModeChange();

        public abstract void OnPluginTreeItemSelected(bool isSelected);

        public abstract void DragOver(DropInfo dropInfo);

        public abstract void Drop(DropInfo dropInfo);

        /// <summary>
        /// A BAT request sets BatActionID, so the results the plugin sends later answer it. Returns
        /// whether the message was a BAT request; a derived plugin handles the message after this.
        /// </summary>
        public virtual bool OnReceivePluginMessage(object param)
        {
            ActionRequest request = param as ActionRequest;
            if (request == null)
            {
                return false;
            }

            BatActionID = request.ActionID;
            return true;
        }

        #endregion
    }
}
