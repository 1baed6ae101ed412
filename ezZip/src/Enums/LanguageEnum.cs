/*
 * Language choices: System, plus four named countries or regions.
 */
namespace ezZip.Enums;

public enum LanguageEnum
{
    System,
    Korea,

    Japan,

    UnitedStates,

    Taiwan
}
