namespace ConnectionManagerLib
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Coclass interface with IFsUsbDevice's GUID; new FsUsbDevice() creates a FsUsbDeviceClass.
    /// </summary>
    [ComImport, Guid("4AA88460-C4A2-4613-8572-878E4F42261A"), CoClass(typeof(FsUsbDeviceClass))]
    public interface FsUsbDevice : IFsUsbDevice
    {
    }
}
