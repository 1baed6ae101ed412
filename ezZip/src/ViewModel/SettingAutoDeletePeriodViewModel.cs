/*
 * Holds the auto delete period chosen in a settings dialog, seeded by the constructor with the
 * current value and exposed through the public AutoDeletePeriod property.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using ezZip.Enums;
using Fenravik.Core.Wpf.ViewModels;
using System.Diagnostics.CodeAnalysis;

namespace ezZip.ViewModel;

/// <summary>
/// 설정 > 자동삭제 > 기간 지정
/// </summary>
public sealed partial class SettingAutoDeletePeriodViewModel : CoreDialogViewModel {
    [ObservableProperty]
    private AutoDeletePeriodEnum autoDeletePeriod;

    public SettingAutoDeletePeriodViewModel() {

    }

    public SettingAutoDeletePeriodViewModel(AutoDeletePeriodEnum autoDeletePeriod) : this() {
        AutoDeletePeriod = autoDeletePeriod;
    }
}
