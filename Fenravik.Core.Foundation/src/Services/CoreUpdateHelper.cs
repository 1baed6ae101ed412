/*
 * Checks the server for a newer client build, shows the update dialog, and runs the downloaded
 * installer. GetExistsUpdateInfoAsync feeds both other methods and keeps its last positive result
 * in a static field, so the dialog and the install step use the same update record unless a
 * refresh is forced. ShowAlertUpdateAsync shows the dialog on the UI thread and records a
 * per-version dismissal. RunUpdate downloads and checks the installer, launches it elevated, waits
 * for it, then shuts the application down.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Threading;
using Fenravik.Core.Enums;
using Fenravik.Core.Foundation.Models;
using Fenravik.Core.Foundation.UIComponents;
using Fenravik.Core.Foundation.ViewModels;
using Fenravik.Core.Foundation.Views;
using Fenravik.Core.Models;
using Fenravik.Core.Models.Response;
using Fenravik.Core.Services;
using Fenravik.Core.Utils;
using Fenravik.Core.Wpf.Services;

namespace Fenravik.Core.Foundation.Services;

public static class CoreUpdateHelper
{
    private static ResponseGetUpdateModel? _cachedUpdateInfo;
    public static string CurrentVersion => ClientHelper.GetClientVersion();

    public static async Task<ResponseGetUpdateModel?> GetExistsUpdateInfoAsync(bool forceRefresh = false)
    {
        // Only a found update is cached; a null result is never stored, so later calls query
        // again. A forced refresh that finds nothing returns null but leaves any earlier cached
        // record in place.
        if (!forceRefresh && _cachedUpdateInfo != null)
            return _cachedUpdateInfo;

        var metadata = await ClientHelper.TryGetClientMetadataAsync().ConfigureAwait(false);
        if (metadata?.ClientId == null)
            return null;

        var headers = await ApiManager.GetCreatedHeadersAsync(metadata.ClientId, metadata.Version).ConfigureAwait(false);

        var data = await ApiManager.Instance
            .GetAsync<ResponseCommonModel<ResponseGetUpdateModel>>($"{EnvConfig.BaseApiUrl}/v2/clients/update",
                new Dictionary<string, object> { ["client_id"] = metadata.ClientId }, headers)
            .ConfigureAwait(false);

        // Each check below returns null: no payload, not an update target, a mode other than
        // Outer, an empty latest version, or a latest version not greater than the current one.
        if (data?.Data == null)
            return null;

        if (!data.Data.Is_update_target)
            return null;

        if (data.Data.Update_mode != UpdateModeEnum.Outer)
            return null;

        if (string.IsNullOrWhiteSpace(data.Data.Latest_version))
            return null;

        if (!VersionUtil.IsGreater(data.Data.Latest_version, CurrentVersion))
            return null;

        _cachedUpdateInfo = data.Data;
        return _cachedUpdateInfo;
    }

    public static async Task ShowAlertUpdateAsync(bool callInSetting)
    {
        var existUpdateInfo = await GetExistsUpdateInfoAsync().ConfigureAwait(false);

        if (existUpdateInfo == null)
            return;

        var remindFlag = RemindFlagHelper.GetRemindFlag();
        if (!callInSetting)
        {
            // Outside the settings page, the dialog is skipped only when the stored dismissed
            // version equals the latest version exactly, so a newer release shows it again.
            if (remindFlag?.DontDisplayAgainRecentVersion != null &&
                existUpdateInfo.Latest_version != null &&
                remindFlag.DontDisplayAgainRecentVersion == existUpdateInfo.Latest_version)
                return;
        }

        var adSettingList = await AdInstallHelper.GetAdSettingAsync().ConfigureAwait(false);

        // The dialog is built and shown on the UI thread at Background priority, because after
        // ConfigureAwait(false) this method continues off that thread.
        await Application.Current.Dispatcher.InvokeAsync(async () =>
        {
            var adComponents = new List<AdAgreementComponent>();
            if (adSettingList != null)
            {
                foreach (var ad in adSettingList.Ad_programs)
                {
                    // Only ads marked to show an agreement and not yet installed are offered, each
                    // labeled with the text for the current language code.
                    if (ad.Is_show_agreement && !AdInstallHelper.IsInstalled(ad))
                        adComponents.Add(new AdAgreementComponent(ad.Display_info[CoreLanguageManager.Instance.LanguageCode].Text, ad));
                }
            }

            var viewModel = new CoreUpdateViewModel(
                CurrentVersion,
                existUpdateInfo.Latest_version,
                existUpdateInfo.Release_info[CoreLanguageManager.Instance.LanguageCode].Release_content,
                callInSetting ? Visibility.Collapsed : Visibility.Visible,
                adComponents);
            var closeResult = CoreViewManager.Instance.ShowDialog<CoreUpdateWindow>(viewModel);
            // The dismissal is saved only when the dialog returns false and its don't-show-again
            // box is checked. The flag is read again so the write starts from the current stored
            // state.
            if (!closeResult && viewModel.CheckDontShowAgain)
            {
                remindFlag = RemindFlagHelper.GetRemindFlag();
                remindFlag.DontDisplayAgainRecentVersion = existUpdateInfo.Latest_version;
                RemindFlagHelper.SaveRemindFlag(remindFlag);
            }
        }, DispatcherPriority.Background);
    }

    public static async Task<bool> RunUpdate(AdProgramEnum[] agreedTypes, IProgress<int>? progress = null)
    {
        var existUpdateInfo = await GetExistsUpdateInfoAsync().ConfigureAwait(false);
        if (existUpdateInfo == null)
            return false;

        await ApiManager.Instance
            .DownloadFileAsync(existUpdateInfo.File_url, LocalPaths.RecentUpdateExePath, progress)
            .ConfigureAwait(false);

        // A downloaded file whose file version differs from the announced latest version is not
        // run.
        if (FileVersionInfo.GetVersionInfo(LocalPaths.RecentUpdateExePath).FileVersion != existUpdateInfo.Latest_version)
            return false;

        try
        {
            // Agreed ad types are appended as their enum names joined by commas.
            var arguments = "/include /lang " + CoreLanguageManager.Instance.LanguageCode;

            if (agreedTypes.Length > 0)
            {
                arguments += " /agreedAd " + string.Join(",", agreedTypes);
            }

            // The runas verb asks for elevation and needs UseShellExecute. The thread then blocks
            // until the installer exits, and the null check covers Process.Start returning no
            // process.
            Process.Start(new ProcessStartInfo
            {
                FileName = LocalPaths.RecentUpdateExePath,
                Arguments = arguments,
                Verb = "runas",
                UseShellExecute = true
            })?.WaitForExit();

            // After ConfigureAwait(false) this runs on a pool thread, so the shutdown goes through
            // the application's dispatcher.
            Application.Current.Dispatcher.Invoke(() => Application.Current.Shutdown());
        }
        catch (System.ComponentModel.Win32Exception ex) when (ex.NativeErrorCode == 1223)
        {
            return false; // 사용자가 UAC 거부
        }
        catch
        {
            return false;
        }

        return true;
    }
}
