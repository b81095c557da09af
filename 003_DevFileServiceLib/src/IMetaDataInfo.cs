namespace DevFileServiceLib
{
    /// <summary>
    /// Media metadata that a job reports with JobMetaData and IJob._InvokeEvent. No code reads a
    /// member or names its interface ID, so it declares no members and is not a ComImport type.
    /// </summary>
    public interface IMetaDataInfo
    {
    }
}
