using CommunityToolkit.Mvvm.ComponentModel;
using ezZip.Enums;
using Fenravik.Core.Wpf.ViewModels;

namespace ezZip.ViewModel;

/// <summary>
/// Asks for an archive's password. With a check, a wrong password is said and the dialog stays
/// open.
/// </summary>
public sealed partial class EnterPasswordViewModel : CoreDialogViewModel
{
    private readonly Func<string, bool>? _check;

    public EnterPasswordModeEnum Mode { get; }

    public string ArchiveName { get; }

    [ObservableProperty]
    private string password = string.Empty;

    [ObservableProperty]
    private bool isWrongPassword;

    public EnterPasswordViewModel(EnterPasswordModeEnum mode, string archiveName, Func<string, bool>? check = null)
    {
        Mode = mode;
        ArchiveName = archiveName;
        _check = check;
    }

    protected override void Ok()
    {
        IsWrongPassword = _check != null && !_check(Password);
        if (!IsWrongPassword)
        {
            DialogResult = true;
        }
    }
}
