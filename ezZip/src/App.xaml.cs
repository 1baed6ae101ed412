using System.Windows;
using ezZip.Enums.Extensions;
using ezZip.Service;
using Fenravik.Core.Foundation.Services;
using Fenravik.Core.Wpf.Services;
using ArgCommand = ezZip.Util.ArgsCommandUtil;

namespace ezZip;

/// <summary>
/// The start: loads the string dictionaries, applies the saved theme and language, then hands the
/// command line to its handler. The process ends when its last window closes, or at once when the
/// command opened none.
/// </summary>
public partial class App : Application
{
    protected override async void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);
        // Dialogs shown before the first window must not end the process when they close.
        ShutdownMode = ShutdownMode.OnExplicitShutdown;

        FoundationHelper.InitializeResource();
        var setting = SettingHelper.GetSetting();
        CoreThemeManager.Instance.ChangeTheme(setting.Theme);
        CoreLanguageManager.Instance.ChangeLanguage(setting.Language.ToLocaleCode());

        var args = e.Args;
        switch (args.FirstOrDefault())
        {
            case ArgCommand.DOUBLE_CLICK when args.Length > 1:
                new ExplorerActionHelper().ClickedArchive(args[1]);
                break;
            case ArgCommand.RIGHT_CLICK_MENU when args.Length > 1:
                new ExplorerActionHelper().ClickedRightMenu(args[1], args[2..]);
                break;
            case ArgCommand.ADMIN_RERUN when args.Length > 2:
                AdminRerunHelper.Rerunned(args[1], args[2]);
                break;
            case ArgCommand.SHARE_TO:
                new ExplorerActionHelper().ClickedRightMenu(ArgCommand.SHARE_TO, args[1..]);
                break;
            case ArgCommand.AUTO_LAUNCH:
                await AutoDeleteTaskHelper.RunAutoDeleteTask();
                break;
            default:
                MainWindowManager.Instance.ShowWindow();
                break;
        }

        if (Windows.Count == 0)
        {
            Shutdown();
            return;
        }
        ShutdownMode = ShutdownMode.OnLastWindowClose;
    }
}
