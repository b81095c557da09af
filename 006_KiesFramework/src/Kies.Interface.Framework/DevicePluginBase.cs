/*
 * Base of the plugins that show one kind of content of a connected device. It is created with the
 * host and the device host it belongs to, and reaches the device through that device host.
 */
using Kies.Interface.Device;

namespace Kies.Interface.Framework
{
    public abstract class DevicePluginBase : PluginBase, IDevicePlugin
    {
        protected DevicePluginBase(IPluginHost pluginHost, IDeviceHost deviceHost)
            : base(pluginHost)
        {
            DeviceHost = deviceHost;
        }

        public IDeviceHost DeviceHost { get; private set; }

        /// <summary>
        /// The device host's current helper, so a helper set on the host later is seen here.
        /// </summary>
        public IDeviceHelper DeviceHelper
        {
            get { return DeviceHost.DeviceHelper; }
        }

        /// <summary>
        /// Set by the derived plugin when it unloads; its view model stops working from then on.
        /// </summary>
        public bool IsDispose { get; protected set; }

        /// <summary>
        /// True while the plugin's view model reads metadata from the device.
        /// </summary>
        public bool IsGetMetaData { get; set; }

        /// <summary>
        /// Shows the text as a message in the host's status bar; an empty text shows nothing.
        /// </summary>
        public string StatusBarMessage
        {
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    PluginHost.ProgressManager.RegisterMessage(value);
                }
            }
        }
    }
}
