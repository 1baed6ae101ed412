/*
 * Entry kinds; the sort comparers pin BackWards entries and group Directory entries.
 */
namespace ezZip.Enums;

public enum EntryDisplayTypeEnum
{
    File,
    Group_QuickAccess,
    Group_MyPc,
    Directory,
    Root,
    BackWards,
    Search,
    Ellipsis
}
