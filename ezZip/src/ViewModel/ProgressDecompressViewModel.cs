/*
 * Extracts each job's archive into its output folder. RunJobAsync first makes sure the job has a
 * password, then optionally scans for viruses and stops that job on a found virus, an error or a
 * cancel, and only then extracts. OnFinishedAsync then either removes the archives or schedules
 * them for automatic deletion, and on full success can open the output folders and set
 * DialogResult.
 */
using CommunityToolkit.Mvvm.Input;
using ezZip.Enums;
using ezZip.Model;
using ezZip.Service;
using ezZip.Util;
using Fenravik.Core.Enums;

namespace ezZip.ViewModel;

/// <summary>
/// Extracts each archive into its output folder, scanning it for viruses first when asked to; a
/// found virus stops that archive's extraction.
/// </summary>
public sealed partial class ProgressDecompressViewModel : BaseProgressViewModel
{
    private readonly bool _scanVirus;
    private readonly bool _afterClose;
    private readonly bool _afterOpenFolder;
    private readonly bool _afterDeleteArchive;

    public ProgressDecompressViewModel(IEnumerable<JobDecompressModel> jobs, bool scanVirus, bool afterClose, bool afterOpenFolder, bool afterDeleteArchive, TriggerSourceEnum triggerSource)
        : base(jobs, triggerSource)
    {
        _scanVirus = scanVirus;
        _afterClose = afterClose;
        _afterOpenFolder = afterOpenFolder;
        _afterDeleteArchive = afterDeleteArchive;
    }

    /// <summary>
    /// Each job gets the password at its own index. ElementAtOrDefault gives null past the end, so
    /// with 3 jobs and 2 passwords the third job gets null, and RunJobAsync then asks for it.
    /// </summary>
    public ProgressDecompressViewModel(RerunDecompressModel model)
        : this(model.Jobs.Select((job, i) =>
        {
            job.Password = model.Passwords.ElementAtOrDefault(i);
            return job;
        }), model.ScanVirus, model.AfterClose, model.AfterOpenFolder, model.AfterDeleteArchive, model.TriggerSource)
    {
    }

    protected override async Task RunJobAsync(BaseJobModel job)
    {
        // Archives extracted together come without a password; a saved one or the user gives it.
        if (job.Password == null)
        {
            // Refusing the password prompt records a Wrong_Password failure for this job and skips
            // it.
            if (!PasswordManager.Instance.TryGetArchivePassword(job.ArchivePath, out var password, true))
            {
                job.AddResult(ProgressTypeEnum.Decompress, IsMulti, ProgressErrorTypeEnum.Wrong_Password);
                return;
            }
            job.Password = password;
        }

        if (_scanVirus)
        {
            var scanResult = await ScanVirusAsync(job);
            // When a virus is found, the job ends here, before this method adds any scan result.
            if (job.DetectVirus)
            {
                return;
            }
            AddResult(job, ProgressTypeEnum.ScanVirus, scanResult);
            // Any error or cancel recorded so far stops the job before extraction.
            if (job.Results.Any(i => i.IsError || i.IsCancel))
            {
                return;
            }
        }

        // Progress is reset so extraction starts from zero after the scan.
        Progress = 0;
        AddResult(job, ProgressTypeEnum.Decompress, await Executor.ExtractAsync(job.ArchivePath, ((JobDecompressModel)job).OutputPath, job.Password));
    }

    protected override BaseHistoryModel CreateHistory() => new HistoryDecompressModel(Jobs);

    protected override async Task OnFinishedAsync()
    {
        // Either removal or auto-delete scheduling happens whatever the outcome, before the
        // success check below.
        if (_afterDeleteArchive)
        {
            JobUtil.RemoveArchives(Jobs);
        }
        else
        {
            await AutoDeleteTaskHelper.AddAutoDeleteTaskAsync(Jobs);
        }

        // Opening folders and setting DialogResult happen only when the whole run ended in
        // Success.
        if (Step != ProgressStepEnum.Success)
        {
            return;
        }
        if (_afterOpenFolder)
        {
            JobUtil.OpenOutputInExplorer(Jobs);
        }
        if (_afterClose)
        {
            DialogResult = true;
        }
    }

    [RelayCommand]
    private void DeleteArchive()
    {
        JobUtil.RemoveArchives(Jobs);
    }

    [RelayCommand]
    private Task ScheduleAutoDeleteAsync() => AutoDeleteTaskHelper.AddAutoDeleteTaskAsync(Jobs);
}
