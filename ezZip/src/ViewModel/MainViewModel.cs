/*
 * Keeps one archive open in the main window and shows it as a folder tree with the entries of the
 * selected folder. OpenArchiveAsync gets the password, closes any current archive, locks the new
 * one and sets ArchivePath and _password, which the tree, the reload and the modify commands in
 * the other partial file all share. ReloadAsync lists the archive, rebuilds Root and tries to keep
 * the shown folder. CloseArchive undoes all of this state.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ezZip.Enums;
using ezZip.Model;
using ezZip.Service;
using ezZip.Util;
using Fenravik.Core.Enums;
using Fenravik.Core.Wpf.CustomEventArgs;
using Fenravik.Core.Wpf.Services;
using Fenravik.Core.Wpf.ViewModels;
using Fenravik.Core.Wpf.Views;
using SevenZipCore.Common.Enums;
using SevenZipCore.Exe;

namespace ezZip.ViewModel;

/// <summary>
/// The main window: the open archive as a folder tree and the selected folder's entries.
/// </summary>
public sealed partial class MainViewModel : CoreDialogViewModel
{
    /// <summary>
    /// Builds the tree from a listing. The add path in the actions file also uses it to extend the
    /// existing tree.
    /// </summary>
    private readonly ArchiveEntryHelper _entryHelper = new();

    /// <summary>
    /// Set and cleared together with ArchivePath, and passed to every list and modify call.
    /// </summary>
    private string? _password;

    [ObservableProperty]
    private string? archivePath;

    [ObservableProperty]
    private ObservableCollection<EntryFolderModel> root = new();

    [ObservableProperty]
    private EntryFolderModel? selectedFolder;

    /// <summary>
    /// Typed as object, so readers filter it by type.
    /// </summary>
    [ObservableProperty]
    private ObservableCollection<object> selectedEntries = new();

    /// <summary>
    /// Asks for the password when the archive needs one, locks the archive while it is open and
    /// records the opening.
    /// </summary>
    public async Task OpenArchiveAsync(string archivePath, TriggerSourceEnum triggerSource)
    {
        // The password is asked for before the current archive is closed, so refusing leaves the
        // current archive open.
        if (!PasswordManager.Instance.TryGetArchivePassword(archivePath, out var password, true))
        {
            return;
        }

        // The current archive is closed before the new one is locked. If locking fails, the window
        // ends up with no archive open.
        CloseArchive();
        if (!ArchiveUtil.TryLockArchive(archivePath))
        {
            return;
        }

        ArchivePath = archivePath;
        _password = password;

        var job = new BaseJobModel(archivePath, password);
        // ReloadAsync reads ArchivePath and _password, so both must be set first.
        if (await ReloadAsync())
        {
            job.AddResult(ProgressTypeEnum.Archive_Load);
        }
        else
        {
            job.AddResult(ProgressTypeEnum.Archive_Load, false, ProgressErrorTypeEnum.Open_Archive);
            // A failed load closes again, so no lock or path is left behind.
            CloseArchive();
        }
        // The opening is recorded whether it succeeded or failed.
        HistoryHelper.SaveHistory(new HistoryOpenArchiveModel([job]));
    }

    /// <summary>
    /// Lists the archive again and rebuilds its tree, keeping the shown folder when it still exists.
    /// </summary>
    private async Task<bool> ReloadAsync()
    {
        var (result, entries) = await new ArchiveExecutor().ListAsync(ArchivePath!, _password);
        if (result != SevenZipResultEnum.Success)
        {
            // On failure a message is shown and the old tree and selection are left as they were.
            CoreViewManager.Instance.ShowDialog<CoreMessageWindow>(new CoreMessageViewModel(null, EtcUtil.GetEnumResourceString(ProgressErrorTypeEnum.Open_Archive), false));
            return false;
        }

        // The path is taken before Root is replaced, because the old folder object belongs to the
        // old tree.
        var shownPath = SelectedFolder?.FilePath;
        Root = await _entryHelper.GetCreatedEntryTreeAsync(ArchivePath!, entries);
        Root[0].IsExpanded = true;
        // The folder is looked up by path in the new tree. For example, if the shown folder
        // "docs\old" no longer exists, the top folder is selected instead.
        SelectedFolder = FindFolder(Root[0], shownPath) ?? Root[0];
        return true;
    }

    private static EntryFolderModel? FindFolder(EntryFolderModel folder, string? filePath)
    {
        // Paths are compared ignoring case.
        if (string.Equals(folder.FilePath, filePath, StringComparison.OrdinalIgnoreCase))
        {
            return folder;
        }
        // Depth-first search that stops at the first match; it returns null when no folder has the
        // path.
        return folder.SubFolders.Select(i => FindFolder(i, filePath)).FirstOrDefault(i => i != null);
    }

    /// <summary>
    /// Unlocks the archive and empties the window.
    /// </summary>
    public void CloseArchive()
    {
        // Unlocks only when an archive is actually open.
        if (ArchivePath != null)
        {
            ArchiveUtil.TryUnlockArchive(ArchivePath);
        }
        ArchivePath = null;
        _password = null;
        Root = new();
        SelectedFolder = null;
    }

    /// <summary>
    /// Picks an archive with the program's own file dialog and opens it.
    /// </summary>
    [RelayCommand]
    private async Task OpenAsync()
    {
        // The dialog starts in the open archive's folder, or with no start folder when none is
        // open.
        var viewModel = FileExplorerViewModel.GetInstance_OpenFiles(ArchivePath == null ? null : Path.GetDirectoryName(ArchivePath), ArchiveUtil.GetFilter(), Properties.Resources.Main_Open_Title, false);
        if (CoreViewManager.Instance.ShowDialog<View.FileExplorerWindow>(viewModel))
        {
            await OpenArchiveAsync(viewModel.SeletedFiles[0], TriggerSourceEnum.main);
        }
    }

    [RelayCommand]
    private void OpenSetting()
    {
        CoreViewManager.Instance.ShowDialog<Fenravik.Core.Foundation.Views.CoreSettingWindow>(new SettingViewModel());
        // Settings may have changed file associations, so the banner is recomputed.
        ShowFileAssocBanner = AnyFormatNotTheProgramsYet();
    }

    [RelayCommand]
    private void EntryDoubleClick(CoreRelayCmdEventArgs<System.Windows.RoutedEventArgs> e)
    {
        // Only a folder as the first selected item opens; double-clicking a file does nothing
        // here.
        if (SelectedEntries.FirstOrDefault() is EntryFolderModel folder)
        {
            SelectedFolder = folder;
        }
    }

    [RelayCommand]
    private void UpFolder()
    {
        // Nothing happens with no selection, an empty tree, or when the top folder is already
        // shown.
        if (SelectedFolder == null || Root.Count == 0 || SelectedFolder == Root[0])
        {
            return;
        }
        // The parent path is the text before the last backslash: "root\docs\img" gives
        // "root\docs". When that path is not found, the top folder is selected.
        var parentPath = SelectedFolder.FilePath[..SelectedFolder.FilePath.LastIndexOf('\\')];
        SelectedFolder = FindFolder(Root[0], parentPath) ?? Root[0];
    }
}
