namespace ConnectionManagerLib
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Coclass interface with IConnectionList's GUID; new ConnectionList() creates a
    /// ConnectionListClass. The coclass has no event source.
    /// </summary>
    [ComImport, Guid("5F6FB66F-E468-4C8D-8788-FBD6ADA04238"), CoClass(typeof(ConnectionListClass))]
    public interface ConnectionList : IConnectionList
    {
    }
}
