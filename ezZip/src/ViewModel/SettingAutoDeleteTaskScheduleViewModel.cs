/*
 * Lets the user drop scheduled auto delete tasks from the caller's collection, removing the
 * selected models by command or with the Delete key. Removals change only the in-memory list until
 * Ok saves the remaining tasks through AutoDeleteTaskHelper before the dialog closes.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ezZip.Model;
using ezZip.Service;
using Fenravik.Core.Wpf.CustomEventArgs;
using Fenravik.Core.Wpf.ViewModels;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;

namespace ezZip.ViewModel;

/// <summary>
/// 설정 > 자동삭제 > 자동삭제 스케줄 설정
/// </summary>
public sealed partial class SettingAutoDeleteTaskScheduleViewModel : CoreDialogViewModel {
    [ObservableProperty]
    private ObservableCollection<AutoDeleteTaskModel> autoDeleteTasks;

    [ObservableProperty]
    private ObservableCollection<object> selectedTasks = [];

    public SettingAutoDeleteTaskScheduleViewModel() {

    }

    /// <summary>
    /// Keeps the caller's collection reference, so removals here are visible to the caller.
    /// </summary>
    public SettingAutoDeleteTaskScheduleViewModel(ObservableCollection<AutoDeleteTaskModel> autoDeleteTasks) : this() {
        AutoDeleteTasks = autoDeleteTasks;
    }

    #region Method
    /// <summary>
    /// Confirming writes the remaining tasks to the task file, so removed archives are no longer
    /// deleted.
    /// </summary>
    protected override void Ok() {
        // Wait blocks until the save finishes, so base.Ok runs only afterwards; if the save
        // throws, Wait raises an AggregateException and base.Ok is skipped.
        AutoDeleteTaskHelper.SaveAutoDeleteTaskAsync(AutoDeleteTasks).Wait();
        base.Ok();
    }
    #endregion

    #region Commands
    [RelayCommand]
    private void Remove() {
        if (SelectedTasks.Count == 0) {
            return;
        }

        // OfType skips selection entries that are not AutoDeleteTaskModel.
        foreach (var item in SelectedTasks.OfType<AutoDeleteTaskModel>()) {
            AutoDeleteTasks.Remove(item);
        }
    }

    [RelayCommand]
    private void KeyDown(CoreRelayCmdEventArgs<KeyEventArgs> e) {
        // Remove returns early on an empty selection, so Delete with nothing selected does
        // nothing.
        if (e.EventArgs.Key == Key.Delete) {
            Remove();
        }
    }
    #endregion
}
