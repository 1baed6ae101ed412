/*
 * Gathers the files to compress and the options for their archive, starting format, level and the
 * test flag from SettingHelper and deriving the archive path from them. A format change renames
 * the path's extension, SelectFolder replaces the path through the program's own file dialog, and
 * Compress hands everything to ArchiveProgressHelper, setting DialogResult only when that call
 * returns true.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ezZip.Enums;
using ezZip.Service;
using ezZip.Util;
using ezZip.View;
using Fenravik.Core.Enums;
using Fenravik.Core.Wpf.Models;
using Fenravik.Core.Wpf.Services;
using Fenravik.Core.Wpf.ViewModels;
using SevenZipCore.Common.Enums;

namespace ezZip.ViewModel;

/// <summary>
/// The compress window: where the archive goes and how it is made. Its defaults come from the
/// settings.
/// </summary>
public sealed partial class CompressViewModel : CoreDialogViewModel
{
    public IReadOnlyList<string> FilePaths { get; }

    public TriggerSourceEnum TriggerSource { get; }

    [ObservableProperty]
    private string archivePath;

    [ObservableProperty]
    private SevenZipCompressFormatEnum compressFormat;

    [ObservableProperty]
    private SevenZipCompressLevelEnum compressLevel;

    [ObservableProperty]
    private SplitSizeEnum splitSize = SplitSizeEnum.None;

    [ObservableProperty]
    private string customSplitSize = string.Empty;

    [ObservableProperty]
    private UnitEnum customSplitUnit = UnitEnum.MB;

    [ObservableProperty]
    private string password = string.Empty;

    [ObservableProperty]
    private bool testAfterCompression;

    public IReadOnlyList<CoreComboBoxItemModel> Formats => CoreLanguageManager.Instance.GetEnumItems(typeof(SevenZipCompressFormatEnum));

    public IReadOnlyList<CoreComboBoxItemModel> Levels => CoreLanguageManager.Instance.GetEnumItems(typeof(SevenZipCompressLevelEnum));

    public IReadOnlyList<CoreComboBoxItemModel> SplitSizes => CoreLanguageManager.Instance.GetEnumItems(typeof(SplitSizeEnum));

    public IReadOnlyList<CoreComboBoxItemModel> Units => CoreLanguageManager.Instance.GetEnumItems(typeof(UnitEnum));

    public CompressViewModel(IEnumerable<string> filePaths, TriggerSourceEnum triggerSource)
    {
        FilePaths = filePaths.ToList();
        TriggerSource = triggerSource;
        var setting = SettingHelper.GetSetting();
        // The backing fields are set directly so that OnCompressFormatChanged does not run here;
        // the rename reads ArchivePath, which is not set until the last line.
        compressFormat = setting.CompressFormat;
        compressLevel = setting.CompressLevel;
        testAfterCompression = setting.TestAfterCompress;
        // Computed last because it needs the format just read from the settings.
        archivePath = ArchiveUtil.GetArchivePath(true, compressFormat, FilePaths);
    }

    /// <summary>
    /// The archive's name follows the format: its archive extension is replaced by the new one.
    /// </summary>
    partial void OnCompressFormatChanged(SevenZipCompressFormatEnum value)
    {
        // A path with no folder part gives an empty folder, and Path.Combine then returns the bare
        // name.
        var folder = Path.GetDirectoryName(ArchivePath) ?? string.Empty;
        // For example "C:\out\data.7z" with Zip chosen becomes "C:\out\data" plus Zip's extension,
        // since only the archive extension is dropped.
        ArchivePath = Path.Combine(folder, ArchiveUtil.GetFileNameWithoutExtensions(ArchivePath) + value.ToExtension());
    }

    [RelayCommand]
    private void SelectFolder()
    {
        // Opens at the archive's current folder with its file name prefilled; in save-folder mode
        // the dialog gives back the shown folder joined with the edited name, or the folder alone
        // if the name is blank.
        var viewModel = FileExplorerViewModel.GetInstance_SaveFolder(Path.GetDirectoryName(ArchivePath)!, Path.GetFileName(ArchivePath), Properties.Resources.Compress_SelectFolder);
        if (CoreViewManager.Instance.ShowDialog<FileExplorerWindow>(viewModel))
        {
            // Save-folder mode sets DialogResult only after adding exactly one path, so index 0
            // exists whenever the dialog returns true.
            ArchivePath = viewModel.SeletedFiles[0];
        }
    }

    [RelayCommand]
    private void Compress()
    {
        // When this returns false DialogResult is not set, so the window keeps the user's choices.
        if (ArchiveProgressHelper.Compress(FilePaths, ArchivePath, CompressFormat, CompressLevel, SplitSize, CustomSplitSize, CustomSplitUnit,
                string.IsNullOrEmpty(Password) ? null : Password, TestAfterCompression, inflowCompressWindow: true, TriggerSource))
        {
            DialogResult = true;
        }
    }
}
