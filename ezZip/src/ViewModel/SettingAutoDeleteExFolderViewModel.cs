/*
 * Edits the list of folders excluded from auto delete, working on the caller's collection in
 * place. Add opens a multi-folder explorer dialog and appends each returned path that is not
 * already listed. Remove deletes the models currently in SelectedFolders, and the Delete key
 * reaches Remove through KeyDown.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ezZip.Model;
using ezZip.Properties;
using ezZip.View;
using Fenravik.Core.Wpf.CustomEventArgs;
using Fenravik.Core.Wpf.Services;
using Fenravik.Core.Wpf.ViewModels;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;

namespace ezZip.ViewModel;

/// <summary>
/// 설정 > 자동삭제 > 제외폴더 선택
/// </summary>
public sealed partial class SettingAutoDeleteExFolderViewModel : CoreDialogViewModel {
    [ObservableProperty]
    private ObservableCollection<AutoDeleteExFolderModel> autoDeleteExceptFolders;

    /// <summary>
    /// Typed as object, so Remove filters it with OfType and skips any entry that is not an
    /// AutoDeleteExFolderModel.
    /// </summary>
    [ObservableProperty]
    private ObservableCollection<object> selectedFolders = [];

    public SettingAutoDeleteExFolderViewModel() {

    }

    /// <summary>
    /// Stores the given collection reference rather than a copy, so every add or remove changes the
    /// caller's list directly.
    /// </summary>
    public SettingAutoDeleteExFolderViewModel(ObservableCollection<AutoDeleteExFolderModel> autoDeleteExceptFolders) : this() {
        AutoDeleteExceptFolders = autoDeleteExceptFolders;
    }

    #region Commands
    [RelayCommand]
    private void Add() {
        var vm = FileExplorerViewModel.GetInstance_OpenMultiFolder(null, null, Resources.Common_Decompress);
        // Paths are merged only when the dialog returns true; a cancelled dialog leaves the list
        // unchanged.
        if (CoreViewManager.Instance.ShowDialog<FileExplorerWindow>(vm)) {
            foreach (string SeletedFolder in vm.SeletedFiles) {
                // The duplicate test is an ordinal string comparison, so "C:\Logs" and "C:\logs"
                // both get added.
                if (AutoDeleteExceptFolders.All(i => i.FolderPath != SeletedFolder)) {
                    AutoDeleteExceptFolders.Add(new AutoDeleteExFolderModel(SeletedFolder));
                }
            }
        }
    }

    [RelayCommand]
    private void Remove() {
        if (SelectedFolders.Count == 0) {
            return;
        }

        foreach (var item in SelectedFolders.OfType<AutoDeleteExFolderModel>()) {
            AutoDeleteExceptFolders.Remove(item);
        }
    }

    [RelayCommand]
    private void KeyDown(CoreRelayCmdEventArgs<KeyEventArgs> e) {
        // Remove returns at once when nothing is selected, so pressing Delete with an empty
        // selection does nothing.
        if (e.EventArgs.Key == Key.Delete) {
            Remove();
        }
    }
    #endregion
}
