/*
 * Declares the column identifiers for photo, music and video lists, plus two enumerations with
 * explicit integer values. The column enums number their members by position from zero, so
 * inserting or reordering a member shifts every later value.
 */
namespace Kies.Plugin.DeviceCommonLib
{
    public enum EPhotoColumnType
    {
        Image,
        FileName,
        Date,
        DateModified,
        FileSize,
        Width,
        Height,
        Position,
        FilePath,
        VolumeInfo,
    }

    public enum EMusicColumnType
    {
        FileName,
        FileSize,
        Title,
        Artist,
        Album,
        Genre,
        PlayTime,
        Position,
        FilePath,
        OriPlayTime,
        VolumeInfo,
    }

    public enum EVideoColumnType
    {
        FileName,
        PlayLength,
        Date,
        DateModified,
        FileSize,
        Width,
        Position,
        FilePath,
        VolumeInfo,
    }

    /// <summary>
    /// The values are fixed explicitly from 0 to 5, so they stay the same if members are reordered.
    /// </summary>
    public enum EMemoryType
    {
        Whole = 0,
        Internal = 1,
        Internal_Add2 = 2,
        Internal_Add3 = 3,
        External_Add1 = 4,
        External_Add2 = 5
    }

    /// <summary>
    /// Explicit values 0 to 2 keep the integers stable wherever they are stored or compared as
    /// numbers.
    /// </summary>
    public enum ETransErrorType
    {
        NotEnoughMemory_None = 0,
        NotEnoughMemory_totally = 1,
        NotEnoughMemory_partly = 2
    }
}
