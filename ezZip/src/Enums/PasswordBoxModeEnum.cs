/*
 * Two password box modes: ToggleMasking and FocusMasking.
 */
namespace ezZip.Enums;

public enum PasswordBoxModeEnum
{
    ToggleMasking,

    FocusMasking
}
