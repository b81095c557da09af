/*
 * Stand-in for the native COM servers (connection manager, device file service, device search)
 * as event sources: a managed connection point container that hands out one connection point per
 * source interface, as a COM object, and records each interface ID it is asked for.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices.ComTypes;

namespace ComConnectionPoints
{
    public class ConnectionPointContainer : IConnectionPointContainer
    {
        /// <summary>
        /// Interface IDs asked for through FindConnectionPoint, one entry per call, in call order.
        /// </summary>
        public List<Guid> Lookups { get; } = new List<Guid>();

        /// <summary>
        /// The connection point of each interface ID looked up so far.
        /// </summary>
        public Dictionary<Guid, ConnectionPoint> Points { get; } = new Dictionary<Guid, ConnectionPoint>();

        /// <summary>
        /// Like a server, returns the same connection point every time an interface ID is asked for.
        /// </summary>
        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            Lookups.Add(riid);
            ConnectionPoint point;
            if (!Points.TryGetValue(riid, out point))
            {
                point = new ConnectionPoint();
                Points.Add(riid, point);
            }
            ppCP = point.GetComObject();
        }

        /// <summary>
        /// Nothing enumerates the points; a server may answer E_NOTIMPL here.
        /// </summary>
        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum)
        {
            throw new NotImplementedException();
        }
    }
}
