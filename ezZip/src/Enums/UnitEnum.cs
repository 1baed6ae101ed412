/*
 * Size units from bytes up to gigabytes.
 */
namespace ezZip.Enums;

public enum UnitEnum
{
    Bytes,
    KB,
    MB,
    GB
}
