namespace DevFileServiceLib
{
    /// <summary>
    /// State of a transfer job, read from IJob.State and returned by IJob.Cancel. The values come
    /// from the native service and no code names one, so none is declared; a value still passes
    /// through as its number.
    /// </summary>
    public enum JobState
    {
    }
}
