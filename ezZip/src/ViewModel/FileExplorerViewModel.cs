/*
 * Backs the program's own file dialog in three modes picked by the static factories: one save
 * folder with a name, several folders, or files under an optional extension filter. LoadEntry
 * fills Entries with one folder's contents, or with quick access folders and ready drives for the
 * root; double-clicking a folder loads it. Ok turns the selection or the shown folder into
 * SeletedFiles and sets DialogResult only when at least one path was taken, so callers read
 * SeletedFiles after a true result.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.InteropServices;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ezZip.AttachedProperty.Comparers;
using ezZip.Enums;
using ezZip.Model;
using ezZip.Util;
using Fenravik.Core.Wpf.CustomEventArgs;
using Fenravik.Core.Wpf.ViewModels;
using Shell32;

namespace ezZip.ViewModel;

/// <summary>
/// The program's own file dialog: it lists a folder's entries and gives back the chosen folder
/// with a name, chosen folders, or chosen files.
/// </summary>
public sealed partial class FileExplorerViewModel : CoreDialogViewModel
{
    /// <summary>
    /// The shell folder that holds Explorer's quick access entries.
    /// </summary>
    private const string QuickAccessFolder = "shell:::{679f85cb-0220-4080-b29b-5540cc05aab6}";

    public string Title { get; }

    /// <summary>
    /// What a confirmed selection gives: folders, or files.
    /// </summary>
    public EntrySelectModeEnum SelectMode { get; }

    /// <summary>
    /// The save-folder dialog confirms the shown folder joined with the editable name.
    /// </summary>
    public bool IsSaveFolder { get; }

    /// <summary>
    /// False in save-folder mode, true for several folders, and the caller's choice for files.
    /// </summary>
    public bool IsMultiSelect { get; }

    /// <summary>
    /// Read only in file mode; both folder factories pass null.
    /// </summary>
    public FilterExtModel? Filter { get; }

    [ObservableProperty]
    private string fileName = string.Empty;

    /// <summary>
    /// Starts at the root, whose empty path Ok treats as nothing to take.
    /// </summary>
    [ObservableProperty]
    private EntryFolderModel currentFolder = MyPcFolder();

    [ObservableProperty]
    private ObservableCollection<EntryModel> entries = new();

    [ObservableProperty]
    private ObservableCollection<object> selectedEntries = new();

    /// <summary>
    /// Cleared and refilled by every Ok, and empty whenever Ok found nothing to take.
    /// </summary>
    public List<string> SeletedFiles { get; } = new();

    private FileExplorerViewModel(string title, EntrySelectModeEnum selectMode, bool isSaveFolder, bool isMultiSelect, FilterExtModel? filter, string? folder)
    {
        Title = title;
        SelectMode = selectMode;
        IsSaveFolder = isSaveFolder;
        IsMultiSelect = isMultiSelect;
        Filter = filter;
        // Runs last because LoadEntry reads SelectMode and Filter, which must already be set.
        LoadEntry(folder);
    }

    public static FileExplorerViewModel GetInstance_SaveFolder(string folder, string suggestedName, string title)
    {
        // The initializer sets FileName after the constructor has already loaded the folder.
        return new FileExplorerViewModel(title, EntrySelectModeEnum.Directory, true, false, null, folder) { FileName = suggestedName };
    }

    public static FileExplorerViewModel GetInstance_OpenMultiFolder(string? folder, string? name, string title)
    {
        // A null name becomes empty; Ok reads FileName only in save-folder mode.
        return new FileExplorerViewModel(title, EntrySelectModeEnum.Directory, false, true, null, folder) { FileName = name ?? string.Empty };
    }

    public static FileExplorerViewModel GetInstance_OpenFiles(string? folder, FilterExtModel? filter, string title, bool isMultiSelect)
    {
        return new FileExplorerViewModel(title, EntrySelectModeEnum.File, false, isMultiSelect, filter, folder);
    }

    /// <summary>
    /// Empty name and path mark the root; LoadEntry shows the root for an empty path and Ok takes
    /// nothing from it.
    /// </summary>
    private static EntryFolderModel MyPcFolder() => new(string.Empty, string.Empty, EntryDisplayTypeEnum.Root);

    /// <summary>
    /// Shows a folder: the back entry first, then its folders, then its files (only those the
    /// filter keeps, and none when folders are picked). No folder shows the quick access folders
    /// and the drives.
    /// </summary>
    [RelayCommand]
    private void LoadEntry(string? path)
    {
        var list = new List<EntryModel>();
        if (string.IsNullOrWhiteSpace(path))
        {
            CurrentFolder = MyPcFolder();
            list.AddRange(GetQuickAccessPaths().Select(i => new EntryFolderModel(Path.GetFileName(i), i, EntryDisplayTypeEnum.Group_QuickAccess)));
            // Drives that are not ready, such as an optical drive with no disc, are left out.
            list.AddRange(DriveInfo.GetDrives().Where(i => i.IsReady).Select(i => new EntryFolderModel(i.Name, i.RootDirectory.FullName, EntryDisplayTypeEnum.Group_MyPc)));
            Entries = new(list);
            return;
        }

        // Variables are expanded, so a typed "%USERPROFILE%" loads the user's folder; a folder
        // that does not exist leaves the listing and CurrentFolder unchanged.
        path = Environment.ExpandEnvironmentVariables(path.Trim());
        if (!Directory.Exists(path))
        {
            return;
        }

        var directory = new DirectoryInfo(path);
        CurrentFolder = new EntryFolderModel(directory.Name, directory.FullName, EntryDisplayTypeEnum.Directory);
        // At a drive root Parent is null, so ".." gets an empty path and double-clicking it loads
        // the root listing.
        list.Add(new EntryFolderModel("..", directory.Parent?.FullName ?? string.Empty, EntryDisplayTypeEnum.BackWards));
        list.AddRange(ExplorerUtil.SafeEnumerateDirectories(path).Select(i => new EntryFolderModel(Path.GetFileName(i), i, EntryDisplayTypeEnum.Directory, Directory.GetLastWriteTime(i))));
        if (SelectMode == EntrySelectModeEnum.File)
        {
            // The filter ignores case and looks only at the last extension: with ".gz" kept,
            // "a.tar.GZ" stays and "a.tar" goes.
            list.AddRange(ExplorerUtil.SafeEnumerateFiles(path).Where(i => Filter == null || Filter.IsMatch(i)).Select(i => new EntryModel(new FileInfo(i))));
        }

        list.Sort(new ExplorerNameComparer("Name", "DisplayType", ListSortDirection.Ascending).Compare);
        // A new collection is assigned, so the view gets one change notification instead of one
        // per entry.
        Entries = new(list);
    }

    /// <summary>
    /// Explorer's quick access entries on Windows; elsewhere, or when the shell does not answer,
    /// the user's own folders.
    /// </summary>
    private static List<string> GetQuickAccessPaths()
    {
        // The Windows check guards the shell call, which only works on Windows; a null answer
        // falls through to the user's folders.
        if (OperatingSystem.IsWindows() && GetShellQuickAccessPaths() is { } paths)
        {
            return paths;
        }

        // Folders that do not exist, or special folders with no path (GetFolderPath returns an
        // empty string), are dropped by Directory.Exists.
        return new[] { Environment.SpecialFolder.Desktop, Environment.SpecialFolder.MyDocuments, Environment.SpecialFolder.MyPictures, Environment.SpecialFolder.MyMusic }
            .Select(Environment.GetFolderPath)
            .Where(Directory.Exists)
            .ToList();
    }

    private static List<string>? GetShellQuickAccessPaths()
    {
        try
        {
            // Shell.Application is created by its ProgID through late-bound COM; with throwOnError
            // set, an unregistered ProgID throws instead of returning null.
            var shell = (IShellDispatch4)Activator.CreateInstance(Type.GetTypeFromProgID("Shell.Application", true)!)!;
            var items = shell.NameSpace(QuickAccessFolder).Items();
            // Items are indexed from 0 to Count-1; any item whose path is not an existing folder,
            // such as a file, is dropped.
            return Enumerable.Range(0, items.Count).Select(i => items.Item(i).Path).Where(Directory.Exists).ToList();
        }
        catch (COMException)
        {
            // Only a COMException gives the fallback; any other exception reaches LoadEntry.
            return null;
        }
    }

    [RelayCommand]
    private void EntryDoubleClick(CoreRelayCmdEventArgs<System.Windows.RoutedEventArgs>? e)
    {
        // Only the first selected item counts, and an empty selection does nothing. The folder
        // case must stay first because EntryFolderModel is also an EntryModel.
        switch (SelectedEntries.FirstOrDefault())
        {
            case EntryFolderModel folder:
                LoadEntry(folder.FilePath);
                break;
            case EntryModel when SelectMode == EntrySelectModeEnum.File:
                // Folder modes list no files, so this case is reached only in file mode.
                Ok();
                break;
        }
    }

    protected override void Ok()
    {
        SeletedFiles.Clear();
        if (IsSaveFolder)
        {
            // Confirming at the root adds nothing, so DialogResult stays unset.
            if (CurrentFolder.FilePath.Length > 0)
            {
                // For example, folder "D:\Backup" with name " data.7z " gives "D:\Backup\data.7z";
                // with a blank name it gives "D:\Backup".
                SeletedFiles.Add(string.IsNullOrWhiteSpace(FileName) ? CurrentFolder.FilePath : Path.Combine(CurrentFolder.FilePath, FileName.Trim()));
            }
        }
        else
        {
            // Only entries of the mode's own kind are taken, so a selected ".." or a folder in
            // file mode is ignored.
            var wanted = SelectMode == EntrySelectModeEnum.File ? EntryDisplayTypeEnum.File : EntryDisplayTypeEnum.Directory;
            SeletedFiles.AddRange(SelectedEntries.OfType<EntryModel>().Where(i => i.DisplayType == wanted).Select(i => i.FilePath));
            // Picking folders with none selected takes the shown folder.
            if (SeletedFiles.Count == 0 && SelectMode == EntrySelectModeEnum.Directory && CurrentFolder.FilePath.Length > 0)
            {
                SeletedFiles.Add(CurrentFolder.FilePath);
            }
        }

        // With nothing taken, DialogResult is not set and the dialog stays open.
        if (SeletedFiles.Count > 0)
        {
            DialogResult = true;
        }
    }
}
