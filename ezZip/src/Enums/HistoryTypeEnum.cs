/*
 * History record kinds: All, followed by seven specific operations.
 */
namespace ezZip.Enums;

public enum HistoryTypeEnum
{
    All,

    OpenArchive,

    Compress,

    Decompress,

    AddFile,

    DeleteFile,

    Test,


    ScanVirus,
}
