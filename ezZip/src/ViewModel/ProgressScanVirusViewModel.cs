/*
 * Scans each job's archive for viruses through the base class's ScanVirusAsync, and records the
 * scan result only when no virus was found. CreateHistory makes a scan record from the jobs.
 */
using ezZip.Enums;
using ezZip.Model;
using Fenravik.Core.Enums;

namespace ezZip.ViewModel;

/// <summary>
/// Scans each archive's files for viruses.
/// </summary>
public sealed class ProgressScanVirusViewModel : BaseProgressViewModel
{
    public ProgressScanVirusViewModel(IEnumerable<JobScanVirusModel> jobs, TriggerSourceEnum triggerSource) : base(jobs, triggerSource)
    {
    }

    protected override async Task RunJobAsync(BaseJobModel job)
    {
        var result = await ScanVirusAsync(job);
        if (!job.DetectVirus)
        {
            AddResult(job, ProgressTypeEnum.ScanVirus, result);
        }
    }

    protected override BaseHistoryModel CreateHistory() => new HistoryScanVirusModel(Jobs);
}
