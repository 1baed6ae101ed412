/*
 * Theme choices: follow the system setting, or force light or dark.
 */
namespace Fenravik.Core.Wpf.Enums;

public enum CoreThemeEnum
{
    System,
    Light,
    Dark
}
