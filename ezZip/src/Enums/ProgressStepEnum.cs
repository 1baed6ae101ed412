/*
 * Three progress states: in progress, succeeded, and failed.
 */
namespace ezZip.Enums;

public enum ProgressStepEnum
{
    Progress,
    Success,
    Failed
}
