namespace DevFileServiceLib
{
    /// <summary>
    /// Error code of a transfer job, read from IJob.Error. The values come from the native service
    /// and no code names one, so none is declared; a value still passes through as its number.
    /// </summary>
    public enum JobError
    {
    }
}
