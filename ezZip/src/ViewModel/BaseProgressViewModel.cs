using System.Collections.ObjectModel;
using AntiVirus;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ezZip.Enums;
using ezZip.Model;
using ezZip.Service;
using ezZip.Util;
using Fenravik.Core.Enums;
using Fenravik.Core.Wpf.ViewModels;
using SevenZipCore.Common.Enums;
using SevenZipCore.Exe;

namespace ezZip.ViewModel;

/// <summary>
/// The work of a progress window: its jobs run one after another through one executor, each job
/// records its results, and the window ends on Success or Failed with a history record. It holds
/// no WPF type, so the window only binds to it.
/// </summary>
public abstract partial class BaseProgressViewModel : CoreDialogViewModel
{
    protected readonly ArchiveExecutor Executor = new();

    private bool _stopped;

    public IReadOnlyList<BaseJobModel> Jobs { get; }

    public TriggerSourceEnum TriggerSource { get; }

    protected bool IsMulti => Jobs.Count > 1;

    [ObservableProperty]
    private ProgressStepEnum step = ProgressStepEnum.Progress;

    [ObservableProperty]
    private int progress;

    [ObservableProperty]
    private string? currentArchiveName;

    [ObservableProperty]
    private int currentJobNumber;

    [ObservableProperty]
    private BaseHistoryModel? history;

    /// <summary>
    /// The files in which the scan found a virus, as "archive : file".
    /// </summary>
    public ObservableCollection<string> DetectedFiles { get; } = new();

    public IEnumerable<ResultModel> Results => Jobs.SelectMany(i => i.Results);

    protected BaseProgressViewModel(IEnumerable<BaseJobModel> jobs, TriggerSourceEnum triggerSource)
    {
        Jobs = jobs.ToList();
        TriggerSource = triggerSource;
        Executor.ProgressChanged += (_, e) =>
        {
            if (!e.IsGarbage)
            {
                Progress = e.Progress;
            }
        };
    }

    /// <summary>
    /// Runs every job, then saves the history record and does what the work asks for at its end.
    /// </summary>
    public async Task RunAsync()
    {
        foreach (var job in Jobs)
        {
            if (_stopped)
            {
                break;
            }
            CurrentJobNumber++;
            CurrentArchiveName = job.ArchiveName;
            Progress = 0;
            await RunJobAsync(job);
        }

        var history = CreateHistory();
        HistoryHelper.SaveHistory(history);
        History = history;
        OnPropertyChanged(nameof(Results));
        Step = history.IsError || history.IsCancel || history.DetectVirus ? ProgressStepEnum.Failed : ProgressStepEnum.Success;
        await OnFinishedAsync();
    }

    protected abstract Task RunJobAsync(BaseJobModel job);

    protected abstract BaseHistoryModel CreateHistory();

    protected virtual Task OnFinishedAsync() => Task.CompletedTask;

    /// <summary>
    /// Records what 7z gave for one step of a job: a wrong password and a stop get their own
    /// kinds.
    /// </summary>
    protected void AddResult(BaseJobModel job, ProgressTypeEnum progressType, SevenZipResultEnum result)
    {
        ProgressErrorTypeEnum? progressError = result switch
        {
            SevenZipResultEnum.WrongPassword => ProgressErrorTypeEnum.Wrong_Password,
            SevenZipResultEnum.UserCancelled => ProgressErrorTypeEnum.Cancel,
            _ => null,
        };
        job.AddResult(progressType, IsMulti, progressError, result == SevenZipResultEnum.Success ? null : result);
        job.AggregateSameProgressResult(progressType);
    }

    /// <summary>
    /// Extracts the archive to a temporary folder and hands each file to the antivirus engine;
    /// a found virus sets the job's DetectVirus.
    /// </summary>
    protected async Task<SevenZipResultEnum> ScanVirusAsync(BaseJobModel job)
    {
        var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        try
        {
            var result = await Executor.ExtractAsync(job.ArchivePath, folder, job.Password);
            if (result == SevenZipResultEnum.Success)
            {
                foreach (var file in ExplorerUtil.SafeEnumerateFiles(folder, "*", SearchOption.AllDirectories))
                {
                    if (AntiVirusEngine.ScanFile(file) != null)
                    {
                        job.DetectVirus = true;
                        DetectedFiles.Add($"{job.ArchiveName} : {Path.GetRelativePath(folder, file)}");
                    }
                }
            }
            return result;
        }
        finally
        {
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }
    }

    [RelayCommand]
    private void Stop()
    {
        _stopped = true;
        Executor.Stop();
    }

    [RelayCommand]
    private void OpenInputFolder() => JobUtil.OpenInputInExplorer(Jobs);

    [RelayCommand]
    private void OpenOutputFolder() => JobUtil.OpenOutputInExplorer(Jobs);

    [RelayCommand]
    private Task CopyAsync() => JobUtil.CopyAsync(Jobs);

    [RelayCommand]
    private void RemoveVirusArchives() => JobUtil.RemoveDetectVirusArchive(Jobs.Where(i => i.DetectVirus));
}
