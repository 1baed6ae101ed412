/*
 * Progress error kinds: wrong password, open, add and delete failures, and Cancel.
 */
namespace ezZip.Enums;

public enum ProgressErrorTypeEnum
{
    Wrong_Password,

    Open_Archive,

    Add_File,

    Delete_File,

    Cancel
}
