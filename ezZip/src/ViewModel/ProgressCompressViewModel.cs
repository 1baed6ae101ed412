/*
 * Compresses each job's input paths into its archive using one format, level, volume size and
 * optional password, all fixed at construction. Each job's compress result is recorded, and a test
 * of the made archive follows only when compression succeeded and testing was asked for. The
 * second constructor rebuilds the same run from a RerunCompressModel. CreateHistory turns the
 * finished jobs into a compress record.
 */
using ezZip.Enums;
using ezZip.Enums.Extensions;
using ezZip.Model;
using ezZip.Util;
using Fenravik.Core.Enums;
using SevenZipCore.Common.Enums;

namespace ezZip.ViewModel;

/// <summary>
/// Compresses each job into its archive with the chosen format, level, volumes and password, and
/// tests each archive made when asked to.
/// </summary>
public sealed class ProgressCompressViewModel : BaseProgressViewModel
{
    private readonly SevenZipCompressFormatEnum _compressFormat;
    private readonly SevenZipCompressLevelEnum _compressLevel;
    /// <summary>
    /// Worked out once from the split choice and its custom size and unit, then passed unchanged to
    /// every job.
    /// </summary>
    private readonly long? _volumeBytes;
    private readonly string? _password;
    private readonly bool _testAfterCompression;

    /// <summary>
    /// True when the compress window started the work.
    /// </summary>
    public bool InflowCompressWindow { get; }

    public ProgressCompressViewModel(IEnumerable<JobCompressModel> jobs, SevenZipCompressFormatEnum compressFormat, SevenZipCompressLevelEnum compressLevel, SplitSizeEnum splitSize, string? customSplitSize, UnitEnum? customSplitCustomUnit, string? password, bool testAfterCompression, bool inflowCompressWindow, TriggerSourceEnum triggerSource)
        : base(jobs, triggerSource)
    {
        _compressFormat = compressFormat;
        _compressLevel = compressLevel;
        _volumeBytes = splitSize.ToVolumeBytes(customSplitSize, customSplitCustomUnit);
        _password = password;
        _testAfterCompression = testAfterCompression;
        InflowCompressWindow = inflowCompressWindow;
    }

    /// <summary>
    /// Copies every setting of a recorded run, so a rerun behaves like the first run.
    /// </summary>
    public ProgressCompressViewModel(RerunCompressModel model)
        : this(model.Jobs, model.CompressFormat, model.CompressLevel, model.SplitSize, model.CustomSplitSize, model.CustomSplitCustomUnit, model.Password, model.TestAfterCompression, model.InflowCompressWindow, model.TriggerSource)
    {
    }

    protected override async Task RunJobAsync(BaseJobModel job)
    {
        var compressJob = (JobCompressModel)job;
        // The constructor's password wins over the job's own: with "a" given here and "b" on the
        // job, "a" is used; with null here, the job's password is used.
        var password = _password ?? job.Password;
        var result = await Executor.CompressAsync(job.ArchivePath, compressJob.InputPaths, _compressFormat, _compressLevel, _volumeBytes, password);
        AddResult(job, ProgressTypeEnum.Compress, result);

        // The test runs only after a successful compression, when testing was asked for, and when
        // GetActualArchivePath finds the path to test.
        if (result == SevenZipResultEnum.Success && _testAfterCompression && ArchiveUtil.GetActualArchivePath(job.ArchivePath, out var actualPath))
        {
            // Progress is reset so the test's progress starts from zero rather than where
            // compression ended.
            Progress = 0;
            AddResult(job, ProgressTypeEnum.Test, await Executor.TestAsync(actualPath!, password));
        }
    }

    protected override BaseHistoryModel CreateHistory() => new HistoryCompressModel(Jobs);
}
