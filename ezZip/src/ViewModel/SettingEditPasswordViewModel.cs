/*
 * Validates an edited password entry before the dialog is accepted. Ok shows a message and keeps
 * the dialog open when the caption or password is blank or the password is shorter than four
 * characters, and otherwise sets DialogResult to true. Pressing Enter runs the same checks through
 * KeyDown.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ezZip.Model;
using ezZip.Properties;
using Fenravik.Core.Wpf.CustomEventArgs;
using Fenravik.Core.Wpf.Services;
using Fenravik.Core.Wpf.ViewModels;
using Fenravik.Core.Wpf.Views;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;

namespace ezZip.ViewModel;

/// <summary>
/// 설정 > 비밀번호 편집
/// </summary>
public sealed partial class SettingEditPasswordViewModel : CoreDialogViewModel {
    [ObservableProperty]
    private PasswordModel password;

    public SettingEditPasswordViewModel() {

    }

    /// <summary>
    /// Stores the given PasswordModel itself, so edits made through Password change that same
    /// object.
    /// </summary>
    public SettingEditPasswordViewModel(PasswordModel password) : this() {
        Password = password;
    }

    #region Method
    protected override void Ok() {
        if (string.IsNullOrWhiteSpace(Password.Caption) || string.IsNullOrWhiteSpace(Password.Password)) {
            CoreViewManager.Instance.ShowDialog<CoreMessageWindow>(new CoreMessageViewModel(message: Resources.Setting_Pw_Empty));
            return;
        }

        // 암호는 4자리 이상
        if (Password.Password.Length < 4) {
            CoreViewManager.Instance.ShowDialog<CoreMessageWindow>(new CoreMessageViewModel(message: Resources.Setting_Pw_Valid_Length));
            return;
        }

        // Only reached when both checks pass.
        DialogResult = true;
    }
    #endregion

    #region Commands
    [RelayCommand]
    private void KeyDown(CoreRelayCmdEventArgs<KeyEventArgs> e) {
        // Enter runs the same validation as Ok, so an invalid entry shows its message instead of
        // closing.
        if (e.EventArgs.Key == Key.Enter) {
            Ok();
        }
    }
    #endregion
}
