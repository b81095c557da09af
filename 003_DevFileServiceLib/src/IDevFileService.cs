namespace DevFileServiceLib
{
    /// <summary>
    /// The device file service itself, as IJob.Owner returns it. No code calls a member on it and
    /// none names its interface ID, so it declares no members and is not a ComImport type.
    /// </summary>
    public interface IDevFileService
    {
    }
}
