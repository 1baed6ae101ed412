/*
 * Tests each job's archive with its password and records the result. CreateHistory makes a test
 * record from the jobs.
 */
using ezZip.Enums;
using ezZip.Model;
using ezZip.Util;
using Fenravik.Core.Enums;

namespace ezZip.ViewModel;

/// <summary>
/// Tests each archive's integrity.
/// </summary>
public sealed class ProgressTestViewModel : BaseProgressViewModel
{
    public ProgressTestViewModel(IEnumerable<JobTestModel> jobs, TriggerSourceEnum triggerSource) : base(jobs, triggerSource)
    {
    }

    protected override async Task RunJobAsync(BaseJobModel job)
    {
        // When GetActualArchivePath returns true, its actual path is tested; otherwise the
        // recorded path is tested.
        var path = ArchiveUtil.GetActualArchivePath(job.ArchivePath, out var actualPath) ? actualPath! : job.ArchivePath;
        AddResult(job, ProgressTypeEnum.Test, await Executor.TestAsync(path, job.Password));
    }

    protected override BaseHistoryModel CreateHistory() => new HistoryTestModel(Jobs);
}
