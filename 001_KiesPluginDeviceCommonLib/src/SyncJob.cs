/*
 * A DeviceJob that also implements ISyncJob and carries a task provider and an untyped parameter
 * as plain stored values with no checks.
 */
using Kies.Interface.Device;
using Kies.Interface.MainUI;


namespace Kies.Plugin.DeviceCommonLib
{
    public class SyncJob : DeviceJob, ISyncJob
    {
        private ITaskProvider _provider;
        private object _parameter;

        public ITaskProvider provider
        {
            get { return this._provider; }
            set { this._provider = value; }
        }

        public object Parameter
        {
            get { return this._parameter; }
            set { this._parameter = value; }
        }
    }
}
