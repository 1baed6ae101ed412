/*
 * Registers the Foundation assembly's localized resource dictionaries with the language manager
 * for four cultures: ko-KR, en-US, ja-JP and zh-TW. Each culture gets two dictionaries, a shared
 * one and then one from a subfolder named by EnvConfig.ProgramName, registered in the order shown.
 */
using System.Windows;
using Fenravik.Core.Wpf.Services;

namespace Fenravik.Core.Foundation.Services;

public static class FoundationHelper
{
    /// <summary>
    /// Foundation 기본 리소스를 초기화합니다.
    /// </summary>
    public static void InitializeResource()
    {
        // A pack URI of the form application:,,,/AssemblyName;component/path points at XAML
        // compiled as a resource into the named assembly, here Fenravik.Core.Foundation, so these
        // files must be built into that assembly rather than into the calling application.
        CoreLanguageManager.Instance.AddLocalizedResource("ko-KR", new ResourceDictionary
        {
            Source = new Uri(
                "pack://application:,,,/Fenravik.Core.Foundation;component/Resources/Language/Localization.ko-KR.xaml",
                UriKind.Absolute)
        });

        CoreLanguageManager.Instance.AddLocalizedResource("en-US", new ResourceDictionary
        {
            Source = new Uri(
                "pack://application:,,,/Fenravik.Core.Foundation;component/Resources/Language/Localization.en-US.xaml",
                UriKind.Absolute)
        });

        CoreLanguageManager.Instance.AddLocalizedResource("ja-JP", new ResourceDictionary
        {
            Source = new Uri(
                "pack://application:,,,/Fenravik.Core.Foundation;component/Resources/Language/Localization.ja-JP.xaml",
                UriKind.Absolute)
        });

        CoreLanguageManager.Instance.AddLocalizedResource("zh-TW", new ResourceDictionary
        {
            Source = new Uri(
                "pack://application:,,,/Fenravik.Core.Foundation;component/Resources/Language/Localization.zh-TW.xaml",
                UriKind.Absolute)
        });

        // The program-specific path is built by concatenation. With a ProgramName of Sample, the
        // URI ends in Language/Sample/Localization.ko-KR.xaml, and this second ko-KR dictionary is
        // added after the shared one.
        CoreLanguageManager.Instance.AddLocalizedResource("ko-KR", new ResourceDictionary
        {
            Source = new Uri(
                "pack://application:,,,/Fenravik.Core.Foundation;component/Resources/Language/" + EnvConfig.ProgramName +
                "/Localization.ko-KR.xaml", UriKind.Absolute)
        });

        CoreLanguageManager.Instance.AddLocalizedResource("en-US", new ResourceDictionary
        {
            Source = new Uri(
                "pack://application:,,,/Fenravik.Core.Foundation;component/Resources/Language/" + EnvConfig.ProgramName +
                "/Localization.en-US.xaml", UriKind.Absolute)
        });

        CoreLanguageManager.Instance.AddLocalizedResource("ja-JP", new ResourceDictionary
        {
            Source = new Uri(
                "pack://application:,,,/Fenravik.Core.Foundation;component/Resources/Language/" + EnvConfig.ProgramName +
                "/Localization.ja-JP.xaml", UriKind.Absolute)
        });

        CoreLanguageManager.Instance.AddLocalizedResource("zh-TW", new ResourceDictionary
        {
            Source = new Uri(
                "pack://application:,,,/Fenravik.Core.Foundation;component/Resources/Language/" + EnvConfig.ProgramName +
                "/Localization.zh-TW.xaml", UriKind.Absolute)
        });
    }
}
