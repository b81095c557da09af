namespace DevFileServiceLib
{
    /// <summary>
    /// Kind of notification that IJob._InvokeEvent raises. No code names a value, so none is
    /// declared; a value still passes through as its number.
    /// </summary>
    public enum EventType
    {
    }
}
