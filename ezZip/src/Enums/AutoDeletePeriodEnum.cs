/*
 * Six auto-delete periods; each member name gives its length in days.
 */
namespace ezZip.Enums;

public enum AutoDeletePeriodEnum
{
    Days7,
    Days14,
    Days30,
    Days60,
    Days90,
    Days180,
}
