/*
 * Kinds of progress-tracked operations, from compression through to virus scanning.
 */
namespace ezZip.Enums;

public enum ProgressTypeEnum
{
    Compress,
    Decompress,
    Test,
    Archive_Load,
    Archive_Add,
    Archive_Delete,

    ScanVirus,
}
