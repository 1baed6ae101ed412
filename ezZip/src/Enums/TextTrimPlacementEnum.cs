/*
 * Where text trimming happens: left, center, or right.
 */
namespace ezZip.Enums;

public enum TextTrimPlacementEnum
{
    Left,

    Center,

    Right
}
