/*
 * Edits the list of keywords excluded from auto delete, changing the caller's collection in place.
 * A keyword is added when Enter is pressed in a text box, after blank and duplicate text are
 * rejected with a message. Removal is driven by the CcKeyword control that raised the command,
 * using its KeywordText.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ezZip.CustomControl;
using ezZip.Properties;
using Fenravik.Core.Wpf.CustomEventArgs;
using Fenravik.Core.Wpf.Services;
using Fenravik.Core.Wpf.ViewModels;
using Fenravik.Core.Wpf.Views;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using System.Windows.Input;

namespace ezZip.ViewModel;

/// <summary>
/// 설정 > 자동삭제 > 제외단어 지정
/// </summary>
public sealed partial class SettingAutoDeleteExKeywordViewModel : CoreDialogViewModel {
    [ObservableProperty]
    private ObservableCollection<string> autoDeleteExceptKeywords;

    public SettingAutoDeleteExKeywordViewModel() {

    }

    public SettingAutoDeleteExKeywordViewModel(ObservableCollection<string> autoDeleteExceptKeywords) : this() {
        AutoDeleteExceptKeywords = autoDeleteExceptKeywords;
    }

    #region Method
    private void Add(string keyword) {
        AutoDeleteExceptKeywords.Add(keyword);
    }
    #endregion

    #region Commands
    [RelayCommand]
    private void Remove(CoreRelayCmdEventArgs<EventArgs> e) {
        // Only a sender of type CcKeyword removes anything, and Remove drops the first string
        // equal to its KeywordText.
        if (e.Sender is CcKeyword ck) {
            AutoDeleteExceptKeywords.Remove(ck.KeywordText);
        }
    }

    [RelayCommand]
    private void EnterKeywordKeydown(CoreRelayCmdEventArgs<KeyEventArgs> e) {
        if (e.EventArgs.Key == Key.Enter) {
            // The cast requires the key event to come from a TextBox; any other source throws
            // InvalidCastException.
            TextBox txt = (TextBox)e.EventArgs.OriginalSource;

            // Whitespace-only text such as "   " is rejected, and the box keeps its text so it can
            // be corrected.
            if (string.IsNullOrWhiteSpace(txt.Text)) {
                CoreViewManager.Instance.ShowDialog<CoreMessageWindow>(new CoreMessageViewModel(message: Resources.AutoDelete_ExKeyword_AddEmpty));
                return;
            }

            // Contains compares exact strings, so "Temp" and "temp" are both accepted, and " temp"
            // with a leading space differs from "temp" because nothing is trimmed.
            if (AutoDeleteExceptKeywords.Contains(txt.Text)) {
                CoreViewManager.Instance.ShowDialog<CoreMessageWindow>(new CoreMessageViewModel(message: Resources.AutoDelete_ExKeyword_AddDupl));
                return;
            }

            Add(txt.Text);
            // The box is cleared only after a successful add, ready for the next keyword.
            txt.Text = string.Empty;
        }
    }
    #endregion
}
