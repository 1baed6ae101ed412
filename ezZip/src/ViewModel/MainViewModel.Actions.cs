/*
 * Runs the main window's commands on the open archive: adding files, deleting entries, extracting,
 * testing and virus scanning, plus the history list and the default-program banner. Adding and
 * deleting both go through ModifyAsync, which takes the shared ArchivePath and _password, reports
 * progress, records a history entry and then updates the tree. The history list is rebuilt
 * whenever the filter changes. A history record can be retried by record type, and any type not
 * handled separately reopens its archive through OpenArchiveAsync.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ezZip.Enums;
using ezZip.Model;
using ezZip.Service;
using ezZip.Util;
using ezZip.View;
using Fenravik.Core.Enums;
using Fenravik.Core.Foundation.Views;
using Fenravik.Core.Wpf.Services;
using SevenZipCore.Common.Enums;

namespace ezZip.ViewModel;

/// <summary>
/// The main window's actions on the open archive, its history list and the default-program banner.
/// </summary>
public sealed partial class MainViewModel
{
    /// <summary>
    /// True only while ModifyAsync is changing the archive.
    /// </summary>
    [ObservableProperty]
    private bool isBusy;

    /// <summary>
    /// Fed by the modify helper's ProgressChanged events, and set back to 0 once the change ends.
    /// </summary>
    [ObservableProperty]
    private int progress;

    /// <summary>
    /// Setting this reloads the list through OnHistoryFilterChanged.
    /// </summary>
    [ObservableProperty]
    private HistoryTypeEnum historyFilter = HistoryTypeEnum.All;

    /// <summary>
    /// Replaced as a whole by LoadHistories rather than edited in place, so bindings get one change
    /// notification.
    /// </summary>
    [ObservableProperty]
    private ObservableCollection<BaseHistoryModel> histories = new();

    /// <summary>
    /// Read by OpenHistoryFolder and RetryHistoryAsync; each does nothing when it is null.
    /// </summary>
    [ObservableProperty]
    private BaseHistoryModel? selectedHistory;

    /// <summary>
    /// Shown while a supported format is not yet opened by the program, until closed.
    /// </summary>
    [ObservableProperty]
    private bool showFileAssocBanner = AnyFormatNotTheProgramsYet();

    /// <summary>
    /// The banner field's initializer has already run when this body starts, so both the banner and
    /// the history list are ready before the window first binds.
    /// </summary>
    public MainViewModel()
    {
        LoadHistories();
    }

    partial void OnHistoryFilterChanged(HistoryTypeEnum value) => LoadHistories();

    [RelayCommand]
    private void LoadHistories()
    {
        Histories = new(HistoryHelper.GetHistories(HistoryFilter));
    }

    [RelayCommand]
    private async Task AddFilesAsync()
    {
        // There is no archive to add files to until one has been opened.
        if (ArchivePath == null)
        {
            return;
        }
        var viewModel = FileExplorerViewModel.GetInstance_OpenFiles(null, null, Properties.Resources.Main_AddFiles_Title, true);
        if (CoreViewManager.Instance.ShowDialog<FileExplorerWindow>(viewModel))
        {
            // The files go into the folder currently shown, or into the empty path when no folder
            // is selected.
            var folder = SelectedFolder?.EntryPath ?? string.Empty;
            await ModifyAsync(ProgressTypeEnum.Archive_Add, helper => helper.AddFileAsync(ArchivePath, viewModel.SeletedFiles, folder, _password!));
        }
    }

    [RelayCommand]
    private async Task DeleteEntriesAsync()
    {
        // Items in the selection that are not EntryModel are skipped.
        var paths = SelectedEntries.OfType<EntryModel>().Select(i => i.EntryPath).ToList();
        // Nothing happens with no open archive or an empty selection, so ModifyAsync never runs
        // with nothing to delete.
        if (ArchivePath == null || paths.Count == 0)
        {
            return;
        }
        await ModifyAsync(ProgressTypeEnum.Archive_Delete, helper => helper.DeleteFileAsync(ArchivePath, paths, _password!));
    }

    /// <summary>
    /// 7z rewrites the archive, so it is unlocked while the change runs; the tree then takes the
    /// new listing, and the change is recorded.
    /// </summary>
    private async Task ModifyAsync(ProgressTypeEnum progressType, Func<ArchiveModifyHelper, Task> modify)
    {
        // Both callers check ArchivePath for null before calling.
        var archivePath = ArchivePath!;
        var helper = new ArchiveModifyHelper();
        helper.ProgressChanged += (_, e) => Progress = e;
        // The job is created before the change runs so that the history record saved afterwards
        // can hold it.
        var job = helper.InitExeJob(progressType, archivePath);

        IsBusy = true;
        ArchiveUtil.TryUnlockArchive(archivePath);
        await modify(helper);
        // The lock is taken back before IsBusy clears, so the window is not usable again while the
        // archive is still unlocked.
        ArchiveUtil.TryLockArchive(archivePath);
        IsBusy = false;
        Progress = 0;

        // Archive_Add is saved as an add record; any other type, which here can only be
        // Archive_Delete, is saved as a delete record.
        HistoryHelper.SaveHistory(progressType == ProgressTypeEnum.Archive_Add ? new HistoryAddFileModel([job]) : new HistoryDeleteFileModel([job]));
        // After an add, the existing tree is extended with the new listing and its entry indexes
        // updated, rather than rebuilt. After a delete, ReloadAsync rebuilds the tree and keeps
        // the shown folder when it still exists.
        if (progressType == ProgressTypeEnum.Archive_Add)
        {
            var (_, entries) = await new SevenZipCore.Exe.ArchiveExecutor().ListAsync(archivePath, _password);
            await _entryHelper.AddTreeToArchiveEntryAsync(entries);
            await _entryHelper.ChangeEntriesIndexAsync(entries);
        }
        else
        {
            await ReloadAsync();
        }
    }

    [RelayCommand]
    private void Extract()
    {
        if (ArchivePath == null)
        {
            return;
        }
        // The dialog starts in the archive's own folder and suggests a name from the archive's
        // file name without its extensions.
        var viewModel = FileExplorerViewModel.GetInstance_SaveFolder(Path.GetDirectoryName(ArchivePath)!, ArchiveUtil.GetFileNameWithoutExtensions(ArchivePath), Properties.Resources.Common_Decompress);
        if (CoreViewManager.Instance.ShowDialog<FileExplorerWindow>(viewModel))
        {
            // Settings are read again on every extraction, so changes take effect without
            // reopening the window. The first path picked in the dialog becomes the output folder.
            var setting = SettingHelper.GetSetting();
            ArchiveProgressHelper.Decompress([ArchivePath], setting.ScanVirusBeforeDecompress, !setting.NotCloseWindowAfterDecompress, setting.OpenFolderAfterDecompress, false,
                TriggerSourceEnum.main, viewModel.SeletedFiles[0], _password);
        }
    }

    [RelayCommand]
    private void Test()
    {
        if (ArchivePath != null)
        {
            ArchiveProgressHelper.Test(ArchivePath, TriggerSourceEnum.main);
        }
    }

    [RelayCommand]
    private void ScanVirus()
    {
        if (ArchivePath != null)
        {
            ArchiveProgressHelper.ScanVirus(ArchivePath, TriggerSourceEnum.main);
        }
    }

    [RelayCommand]
    private void OpenHistoryFolder()
    {
        // Only records whose archive directory still exists open a folder; the others are ignored.
        if (SelectedHistory is { ExistsArchiveDirectory: true } history)
        {
            EtcUtil.OpenExplorer(history.FolderPath);
        }
    }

    /// <summary>
    /// Runs a record's jobs again. Passwords are never stored, so a compression asks for its
    /// password again.
    /// </summary>
    [RelayCommand]
    private async Task RetryHistoryAsync()
    {
        // Records that cannot be retried are ignored.
        if (SelectedHistory is not { CanRetry: true } history)
        {
            return;
        }

        var setting = SettingHelper.GetSetting();
        // Collected up front for the decompress, test, scan and open cases.
        var archivePaths = history.Jobs.Select(i => i.ArchivePath).ToList();
        switch (history.HistoryType)
        {
            case HistoryTypeEnum.Compress:
                var passwordViewModel = new EnterPasswordViewModel(EnterPasswordModeEnum.History_Compress, history.HistoryName);
                // Cancelling the password dialog cancels the whole retry.
                if (!CoreViewManager.Instance.ShowDialog<EnterPasswordWindow>(passwordViewModel))
                {
                    return;
                }
                // An empty entry becomes null, so the archives are made without a password.
                var password = string.IsNullOrEmpty(passwordViewModel.Password) ? null : passwordViewModel.Password;
                foreach (var job in history.Jobs.Cast<JobCompressModel>())
                {
                    // The format is chosen by matching the archive's extension against each
                    // format's extension, ignoring case, so a path ending ".ABC" matches a format
                    // whose extension is ".abc". When no format matches, the format in the
                    // settings is used.
                    var format = Enum.GetValues<SevenZipCompressFormatEnum>().FirstOrDefault(i => i.ToExtension().Equals(Path.GetExtension(job.ArchivePath), StringComparison.OrdinalIgnoreCase), setting.CompressFormat);
                    // When GetActualArchivePath returns true, a new path is built from the format
                    // and the input paths; otherwise the recorded path is reused.
                    var archivePath = ArchiveUtil.GetActualArchivePath(job.ArchivePath, out _) ? ArchiveUtil.GetArchivePath(false, format, job.InputPaths) : job.ArchivePath;
                    // The current settings' level and test-after choice are used, not those of the
                    // original run, and the archive is never split.
                    ArchiveProgressHelper.Compress(job.InputPaths, archivePath, format, setting.CompressLevel, SplitSizeEnum.None, null, null, password, setting.TestAfterCompress, false, TriggerSourceEnum.history);
                }
                break;
            case HistoryTypeEnum.Decompress:
                // One job gets back its recorded output folder; several jobs pass null for the
                // output path.
                ArchiveProgressHelper.Decompress(archivePaths, setting.ScanVirusBeforeDecompress, !setting.NotCloseWindowAfterDecompress, setting.OpenFolderAfterDecompress, false,
                    TriggerSourceEnum.history, history.IsMultiJob ? null : ((JobDecompressModel)history.Jobs[0]).OutputPath);
                break;
            case HistoryTypeEnum.Test:
                archivePaths.ForEach(i => ArchiveProgressHelper.Test(i, TriggerSourceEnum.history));
                break;
            case HistoryTypeEnum.ScanVirus:
                archivePaths.ForEach(i => ArchiveProgressHelper.ScanVirus(i, TriggerSourceEnum.history));
                break;
            default:
                // Any other record type reopens its first archive in this window.
                await OpenArchiveAsync(archivePaths[0], TriggerSourceEnum.history);
                break;
        }
    }

    [RelayCommand]
    private void OpenDefaultProgramSetting()
    {
        CoreViewManager.Instance.ShowDialog<CoreSettingWindow>(new SettingViewModel("SettingMenu_DefaultProgram"));
        // The banner is recomputed after the dialog closes, because associations may have changed
        // there.
        ShowFileAssocBanner = AnyFormatNotTheProgramsYet();
    }

    private static bool AnyFormatNotTheProgramsYet()
    {
        // The banner is shown when at least one format's FileAssociationModel, built with true,
        // reports Enable.
        return Enum.GetValues<SevenZipCompressFormatEnum>().Any(i => new FileAssociationModel(i, true).Enable);
    }

    [RelayCommand]
    private void CloseFileAssocBanner()
    {
        // This only hides the banner; closing either settings dialog recomputes it and can show it
        // again.
        ShowFileAssocBanner = false;
    }
}
