// Stand-in for one connection point of the native COM servers: it keeps the advised sinks by
// cookie and fires an event by calling the source interface method on every advised sink.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace ComConnectionPoints
{
    public class ConnectionPoint : IConnectionPoint
    {
        /// <summary>
        /// CONNECT_E_NOCONNECTION, what a server answers to Unadvise with an unknown cookie.
        /// </summary>
        private const int ConnectENoConnection = unchecked((int)0x80040200);

        private readonly IConnectionPointContainer container;
        private readonly Guid iid;
        private int lastCookie;

        public ConnectionPoint(IConnectionPointContainer container, Guid iid)
        {
            this.container = container;
            this.iid = iid;
        }

        /// <summary>
        /// Advised sinks by cookie, in the order they were advised.
        /// </summary>
        public SortedDictionary<int, object> Sinks { get; } = new SortedDictionary<int, object>();

        public void Advise(object pUnkSink, out int pdwCookie)
        {
            pdwCookie = ++lastCookie;
            Sinks.Add(pdwCookie, pUnkSink);
        }

        public void Unadvise(int dwCookie)
        {
            if (!Sinks.Remove(dwCookie))
            {
                throw new COMException("No sink is advised with this cookie.", ConnectENoConnection);
            }
        }

        public void GetConnectionInterface(out Guid pIID)
        {
            pIID = iid;
        }

        public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC)
        {
            ppCPC = container;
        }

        /// <summary>
        /// Nothing enumerates the connections; a server may answer E_NOTIMPL here.
        /// </summary>
        public void EnumConnections(out IEnumConnections ppEnum)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Fires an event as the server does: call, for example
        /// sink => ((IConnectionEvent)sink).OnDeviceDisconnect(id), runs on every advised sink.
        /// </summary>
        public void Raise(Action<object> call)
        {
            foreach (object sink in new List<object>(Sinks.Values))
            {
                call(sink);
            }
        }
    }
}
