using System;

namespace Kies.Interface.Device
{
    /// <summary>
    /// Error carried by CallbackInfo.Error; None means the step succeeded.
    /// </summary>
    public enum CallError
    {
        None,
        AlreadyDeleted,
        AlreadyExist,
        DRM_ERROR,
        FILTERED,
        PROHIBIT,
        Restricted,
        WRONG_PATH,
    }

    /// <summary>
    /// Key by which IDeviceHelper.DeleteCacheFile finds the cached entry.
    /// </summary>
    public enum CompareDuplicateCache
    {
        PUOID,
    }

    /// <summary>
    /// Reason given by IDeviceConnectionInfo.OpenStateEvent.
    /// </summary>
    public enum DeviceConnectionErrorCode
    {
        InternalDiskRemoval,
    }

    /// <summary>
    /// How the device as a whole is connected, as IDevice.DeviceConnectionMode reports it.
    /// </summary>
    public enum DeviceConnectMode
    {
        Connected_MTP,
        Connected_OpenMTP,
        KiesOverWIFI,
        KiesOverBluetooth,
    }

    /// <summary>
    /// Operation that IDevice.CheckWorking asks about.
    /// </summary>
    public enum DeviceOperation
    {
        Transfer,
        UPLOAD,
        MetadataLoading,
    }

    /// <summary>
    /// Kind of device, as IDevice.Type reports it.
    /// </summary>
    public enum DeviceType
    {
        MB,
        MassStorage,
    }

    /// <summary>
    /// Who closed the connection, passed to IDevice.Close.
    /// </summary>
    public enum DisconnectionOrigin
    {
        USER_MANUAL,
    }

    /// <summary>
    /// What happened to the file named by FileServiceEventArgs.FileInfo.
    /// </summary>
    public enum EventMode
    {
        Access,
        Created,
        Updated,
        Delete,
        FileRename,
        DownloadEnd,
        PODPlayListItemDel,
    }

    /// <summary>
    /// Answer to the privacy lock prompt. Anything but Unlock, such as a cancelled prompt, keeps
    /// the content locked; Cancel comes first so that an unset answer does not unlock.
    /// </summary>
    public enum LockResponseInfo
    {
        Cancel,
        Unlock,
    }

    /// <summary>
    /// Content guarded by the privacy lock.
    /// </summary>
    public enum PrivacyLockType
    {
        LockMedia,
    }

    /// <summary>
    /// Options of IDeviceHelper.TransferToDevice; callers combine them with |.
    /// </summary>
    [Flags]
    public enum TransferDeviceASyncFlag
    {
        PC2Device = 0x01,
        Override = 0x02,
        HasOverwriteOption = 0x04,
        NoResultMessage = 0x08,
        NoEndErrorMessage = 0x10,
        CHECK_CONTENT_TYPE = 0x20,
        SHOW_NOTIFY_MSG_ACTION = 0x40,
    }

    /// <summary>
    /// What the paths given to IDeviceHelper.TransferToPC name.
    /// </summary>
    public enum TransferPCFlag
    {
        PLAYLIST,
    }

    /// <summary>
    /// Which memory a connection reaches; its name is stored as text in the VolumeInfo column.
    /// </summary>
    public enum VolumeInfo
    {
        Internal,
        External,
    }
}
