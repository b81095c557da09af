namespace ConnectionManagerLib
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Coclass interface: it carries IConnection's GUID, so new Connection() creates a
    /// ConnectionClass, and it adds the events of the default source _IConnectionEvent.
    /// </summary>
    [ComImport, Guid("79BCF1F1-FDB3-41A0-9563-D24F41772CE3"), CoClass(typeof(ConnectionClass))]
    public interface Connection : IConnection, _IConnectionEvent_Event
    {
    }
}
