/*
 * Entry selection filter: all entries, files only, or directories only.
 */
namespace ezZip.Enums;

public enum EntrySelectModeEnum
{
    All,
    File,
    Directory
}
