// Stand-in for the SevenZipCore library's enums: the formats, levels and results of the 7z command.
namespace SevenZipCore.Common.Enums;

public enum SevenZipCompressFormatEnum
{
    SevenZip,
    Zip,
    Tar,
    Gzip,
    Bzip,
    Xz,
}

/// <summary>
/// Each value is the 7z -mx level it stands for.
/// </summary>
public enum SevenZipCompressLevelEnum
{
    Store = 0,
    Fastest = 1,
    Fast = 3,
    Normal = 5,
    Maximum = 7,
    Ultra = 9,
}

public enum SevenZipResultEnum
{
    Success,
    Warning,
    WrongPassword,
    DataError,
    CrcError,
    UnexpectedEnd,
    CannotOpenArchive,
    CommandLineError,
    OutOfMemory,
    FatalError,
    /// <summary>
    /// 7z ended by itself as a stopped process.
    /// </summary>
    Abort,
    /// <summary>
    /// Stopped through ArchiveExecutor.Stop.
    /// </summary>
    UserCancelled,
}

public static class SevenZipCompressFormatEnumExtensions
{
    public static string ToExtension(this SevenZipCompressFormatEnum format) => format switch
    {
        SevenZipCompressFormatEnum.SevenZip => ".7z",
        SevenZipCompressFormatEnum.Zip => ".zip",
        SevenZipCompressFormatEnum.Tar => ".tar",
        SevenZipCompressFormatEnum.Gzip => ".gz",
        SevenZipCompressFormatEnum.Bzip => ".bz2",
        SevenZipCompressFormatEnum.Xz => ".xz",
        _ => throw new ArgumentOutOfRangeException(nameof(format)),
    };

    /// <summary>
    /// The name of the format for the 7z -t switch.
    /// </summary>
    internal static string ToTypeSwitch(this SevenZipCompressFormatEnum format) => format switch
    {
        SevenZipCompressFormatEnum.SevenZip => "7z",
        SevenZipCompressFormatEnum.Gzip => "gzip",
        SevenZipCompressFormatEnum.Bzip => "bzip2",
        _ => format.ToString().ToLowerInvariant(),
    };
}
