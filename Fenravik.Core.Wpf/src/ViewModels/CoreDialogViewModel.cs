using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Fenravik.Core.Wpf.ViewModels;

/// <summary>
/// The base of every view model that CoreViewManager shows. Windows are keyed by Id, and setting
/// DialogResult closes the window.
/// </summary>
public partial class CoreDialogViewModel : ObservableObject
{
    public Guid Id { get; } = Guid.NewGuid();

    [ObservableProperty]
    private bool? dialogResult;

    [RelayCommand]
    protected virtual void Ok()
    {
        DialogResult = true;
    }

    [RelayCommand]
    protected virtual void Cancel()
    {
        DialogResult = false;
    }
}
