using System.Windows;
using ezZip.Enums.Extensions;
using ezZip.Service;
using Fenravik.Core.Foundation.Services;
using Fenravik.Core.Wpf.Services;

namespace ezZip;

/// <summary>
/// The start: loads the string dictionaries, applies the saved theme and language, then shows the
/// main window.
/// </summary>
public partial class App : Application
{
    protected override void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);

        FoundationHelper.InitializeResource();
        var setting = SettingHelper.GetSetting();
        CoreThemeManager.Instance.ChangeTheme(setting.Theme);
        CoreLanguageManager.Instance.ChangeLanguage(setting.Language.ToLocaleCode());

        MainWindowManager.Instance.ShowWindow();
    }
}
