/*
 * Two password-entry modes: Archive and History_Compress.
 */
namespace ezZip.Enums;

public enum EnterPasswordModeEnum
{
    Archive,

    History_Compress
}
