/*
 * Stand-in for one connection point of the native COM servers: it keeps the advised sinks by
 * cookie and fires an event by calling the source interface method on every advised sink. Like a
 * server's, it is handed out as a COM object: an unmanaged object whose IConnectionPoint vtable
 * calls back into this class, so the caller holds a runtime callable wrapper that
 * Marshal.ReleaseComObject releases, and the object is freed with its last reference.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace ComConnectionPoints
{
    public class ConnectionPoint
    {
        /// <summary>
        /// CONNECT_E_NOCONNECTION, what a server answers to Unadvise with an unknown cookie.
        /// </summary>
        private const int ConnectENoConnection = unchecked((int)0x80040200);
        private const int ENoInterface = unchecked((int)0x80004002);
        private const int ENotImpl = unchecked((int)0x80004001);

        private static readonly Guid IidIUnknown = new Guid("00000000-0000-0000-C000-000000000046");

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate int QueryInterfaceMethod(IntPtr self, ref Guid iid, out IntPtr ppv);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate int SelfMethod(IntPtr self);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate int AdviseMethod(IntPtr self, IntPtr pUnkSink, out int pdwCookie);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate int UnadviseMethod(IntPtr self, int dwCookie);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate int OutMethod(IntPtr self, IntPtr result);

        /// <summary>
        /// The live COM objects by address; each keeps its point until its last reference goes.
        /// </summary>
        private static readonly Dictionary<IntPtr, ConnectionPoint> ComObjects = new Dictionary<IntPtr, ConnectionPoint>();

        /// <summary>
        /// IUnknown, then IConnectionPoint in its vtable order: GetConnectionInterface,
        /// GetConnectionPointContainer, Advise, Unadvise, EnumConnections. Nothing calls the
        /// three that answer E_NOTIMPL. Static, so they outlive every wrapper's finalizer.
        /// </summary>
        private static readonly Delegate[] Methods =
        {
            new QueryInterfaceMethod(QueryInterface), new SelfMethod(AddRef), new SelfMethod(Release),
            new OutMethod(NotImplemented), new OutMethod(NotImplemented),
            new AdviseMethod(Advise), new UnadviseMethod(Unadvise), new OutMethod(NotImplemented),
        };

        private static readonly IntPtr VTable = CreateVTable();

        private int lastCookie;
        private IntPtr comObject;

        /// <summary>
        /// Advised sinks by cookie, in the order they were advised.
        /// </summary>
        public SortedDictionary<int, object> Sinks { get; } = new SortedDictionary<int, object>();

        /// <summary>
        /// References held on the COM object that stands for this point; 0 once it is released.
        /// </summary>
        public int References { get; private set; }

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

        /// <summary>
        /// What FindConnectionPoint hands out: the wrapper of this point's COM object, made again
        /// once an earlier one has been released.
        /// </summary>
        internal IConnectionPoint GetComObject()
        {
            lock (ComObjects)
            {
                if (References == 0)
                {
                    comObject = Marshal.AllocHGlobal(IntPtr.Size);
                    Marshal.WriteIntPtr(comObject, VTable);
                    ComObjects.Add(comObject, this);
                }
                References++;
            }
            IConnectionPoint wrapper = (IConnectionPoint)Marshal.GetObjectForIUnknown(comObject);
            Marshal.Release(comObject);
            return wrapper;
        }

        private static IntPtr CreateVTable()
        {
            IntPtr vtable = Marshal.AllocHGlobal(IntPtr.Size * Methods.Length);
            for (int i = 0; i < Methods.Length; i++)
            {
                Marshal.WriteIntPtr(vtable, i * IntPtr.Size, Marshal.GetFunctionPointerForDelegate(Methods[i]));
            }
            return vtable;
        }

        private static ConnectionPoint Of(IntPtr self)
        {
            lock (ComObjects)
            {
                return ComObjects[self];
            }
        }

        private static int QueryInterface(IntPtr self, ref Guid iid, out IntPtr ppv)
        {
            if (iid == IidIUnknown || iid == typeof(IConnectionPoint).GUID)
            {
                AddRef(self);
                ppv = self;
                return 0;
            }
            ppv = IntPtr.Zero;
            return ENoInterface;
        }

        private static int AddRef(IntPtr self)
        {
            lock (ComObjects)
            {
                return ++ComObjects[self].References;
            }
        }

        private static int Release(IntPtr self)
        {
            lock (ComObjects)
            {
                ConnectionPoint point = ComObjects[self];
                if (--point.References == 0)
                {
                    ComObjects.Remove(self);
                    Marshal.FreeHGlobal(self);
                }
                return point.References;
            }
        }

        private static int Advise(IntPtr self, IntPtr pUnkSink, out int pdwCookie)
        {
            ConnectionPoint point = Of(self);
            pdwCookie = ++point.lastCookie;
            point.Sinks.Add(pdwCookie, Marshal.GetObjectForIUnknown(pUnkSink));
            return 0;
        }

        private static int Unadvise(IntPtr self, int dwCookie)
        {
            return Of(self).Sinks.Remove(dwCookie) ? 0 : ConnectENoConnection;
        }

        private static int NotImplemented(IntPtr self, IntPtr result)
        {
            return ENotImpl;
        }
    }
}
