/*
 * Keeps one shared manager that wires login, my-page and point commands into the currently active
 * title module and popup items, and fills them with user info fetched from the server, falling
 * back to the local cache when a request throws HttpRequestException. Refreshes come from the
 * commands, a ten-minute dispatcher timer, host window state changes, and a background loop
 * waiting on a named event. Page navigations in the shared web window save fresh info and set that
 * event; the loop then reloads or closes the window and updates the controls. _userInfo holds the
 * last info shown, so a refresh can detect login changes.
 */
using CommunityToolkit.Mvvm.Input;
using Fenravik.Core.LoginKit.Models;
using Fenravik.Core.LoginKit.UserControls;
using Fenravik.Core.LoginKit.Utils;
using Fenravik.Core.LoginKit.ViewModels;
using Fenravik.Core.LoginKit.Views;
using Fenravik.Core.Services;
using Fenravik.Core.Utils;
using Fenravik.Core.Wpf.Constants;
using Fenravik.Core.Wpf.CustomControls;
using Fenravik.Core.Wpf.Services;
using Fenravik.Core.Wpf.Utils;
using Fenravik.Core.Wpf.ViewModels;
using Fenravik.Core.Wpf.Views;
using System.Net.Http;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace Fenravik.Core.LoginKit.Services
{
    /// <summary>
    /// 단일 인스턴스 매니저 클래스입니다. <br/>
    /// 프로그램 내에서 로그인 유저 모듈을 변경하거나 웹 페이지를 실행할 수 있습니다.
    /// </summary>
    public sealed class LoginKitManager
    {
        /// <summary>
        /// Lazy creates the instance on the first read of Instance, and the constructor creates a
        /// DispatcherTimer, which binds to the dispatcher of the thread it runs on, so that first
        /// read belongs on the UI thread.
        /// </summary>
        static readonly Lazy<LoginKitManager> _instance = new (() => new LoginKitManager());
        public static LoginKitManager Instance => _instance.Value;

        /// <summary>
        /// Set to 1 while the not-connected dialog is shown and for 500 ms after it closes; used
        /// with Interlocked so that overlapping callbacks show only one dialog.
        /// </summary>
        static int _noConnectedPopupShowing = 0;

        LoginUserPageViewModel? _webPageViewModel;
        /// <summary>
        /// Info last pushed to the controls by RefreshUiAsync; RefreshWebPageAsync compares against
        /// it to detect a login state change.
        /// </summary>
        UserInfoModel? _userInfo;

        readonly RelayCommand _exeLoginCommand;
        readonly RelayCommand _exeMyPageCommand;
        readonly RelayCommand _exePointCommand;
        UcTitleLoginUser? _activeTitleModule;
        UcPopupItemLoginUser? _activeLoginUserPopupItem;
        UcPopupItemPoint? _activePointPopupItem;

        EventWaitHandle? _commEventWaitHandle;
        DispatcherTimer? _refreshTimer;

        /// <summary>
        /// 생성자
        /// </summary>
        LoginKitManager()
        {
            // Each command refreshes the controls first, then opens a page URL whose first path
            // segment is the current language code.
            _exeLoginCommand = new RelayCommand(async () =>
            {
                await RefreshUiAsync().ConfigureAwait(false);
                await ExecuteWebPage(UrlUtil.GetFrontPageUrl(["/" + CoreLanguageManager.Instance.LanguageCode, Urls.LoginUrl]));
            });
            _exeMyPageCommand = new RelayCommand(async () =>
            {
                await RefreshUiAsync().ConfigureAwait(false);
                await ExecuteWebPage(UrlUtil.GetFrontPageUrl(["/" + CoreLanguageManager.Instance.LanguageCode, Urls.MyPageUrl]));
            });
            _exePointCommand = new RelayCommand(async () =>
            {
                await RefreshUiAsync().ConfigureAwait(false);
                // The point page passes false, so logging in from it reloads the page instead of
                // closing the window (see RefreshWebPageAsync).
                await ExecuteWebPage(UrlUtil.GetFrontPageUrl(["/" + CoreLanguageManager.Instance.LanguageCode, Urls.PointPageUrl]), false);
            });

            StartCommunicator();
            StartRefreshTimer();

            LoginUserHelper.CustomActionNoConnectedAccount += async () =>
            {
                // Exchange returns the previous value, so a call that arrives while the flag is
                // already 1 returns at once.
                if (Interlocked.Exchange(ref _noConnectedPopupShowing, 1) == 1)
                {
                    return;
                }
                try
                {
                    var userInfo = UserInfoHelper.GetUserInfo();
                    RefreshUiAsync(userInfo).ConfigureAwait(false);

                    CoreViewManager.Instance.ShowDialog<CoreMessageWindow>(new
                        CoreMessageViewModel(null, CoreLanguageManager.Instance.GetLocalizedString("LoginKit_Api_Error_NoConnected"), false));
                }
                finally
                {
                    // The flag is cleared 500 ms after the dialog returns, so a burst of callbacks
                    // right after dismissal does not reopen it.
                    await Task.Delay(500);
                    Interlocked.Exchange(ref _noConnectedPopupShowing, 0);
                }
            };
        }

        /// <summary>
        /// Merges the icon dictionary into the application resources and registers the four
        /// localized string dictionaries; it must run before controls or dialogs look up these
        /// keys, such as the not-connected message.
        /// </summary>
        public void InitializeResource()
        {
            // 로그인 유저 모듈의 리소스 데이터를 추가합니다
            Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary()
            {
                Source = new Uri("pack://application:,,,/Fenravik.Core.LoginKit;component/Resources/Icon/Icon.xaml",
                    UriKind.Absolute)
            });

            CoreLanguageManager.Instance.AddLocalizedResource("ko-KR", new ResourceDictionary()
            {
                Source = new Uri("pack://application:,,,/Fenravik.Core.LoginKit;component/Resources/Language/Localization.ko-KR.xaml",
                                 UriKind.Absolute)
            });

            CoreLanguageManager.Instance.AddLocalizedResource("en-US", new ResourceDictionary()
            {
                Source = new Uri("pack://application:,,,/Fenravik.Core.LoginKit;component/Resources/Language/Localization.en-US.xaml",
                                 UriKind.Absolute)
            });

            CoreLanguageManager.Instance.AddLocalizedResource("ja-JP", new ResourceDictionary()
            {
                Source = new Uri("pack://application:,,,/Fenravik.Core.LoginKit;component/Resources/Language/Localization.ja-JP.xaml",
                                 UriKind.Absolute)
            });

            CoreLanguageManager.Instance.AddLocalizedResource("zh-TW", new ResourceDictionary()
            {
                Source = new Uri("pack://application:,,,/Fenravik.Core.LoginKit;component/Resources/Language/Localization.zh-TW.xaml",
                                 UriKind.Absolute)
            });
        }

        /// <summary>
        /// 웹 페이지를 실행합니다.
        /// </summary>
        async Task ExecuteWebPage(string url, bool autoCloseOnLoginSuccess = true)
        {
            // One view model is reused for every page, so opening another page changes the URL of
            // the same window rather than opening a second one.
            if (_webPageViewModel == null)
            {
                _webPageViewModel = new LoginUserPageViewModel(OnPageMoved);
            }

            _webPageViewModel.Url = url;
            _webPageViewModel.AutoRedirectUrlOnLoginSuccess = autoCloseOnLoginSuccess;
            _webPageViewModel.LoadUrl();

            await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                // An open window with the view model's Id is reused; BringToFront is skipped when
                // that window is maximized.
                var loginUserPageWindow = CoreViewManager.Instance.GetWindow(_webPageViewModel.Id) ??
                    CoreViewManager.Instance.Show<LoginUserPageWindow>(_webPageViewModel);
                if (loginUserPageWindow.WindowState != WindowState.Maximized)
                {
                    CoreViewUtil.BringToFront(loginUserPageWindow);
                }
            });
        }

        /// <summary>
        /// 웹 페이지가 이동했을 때 발생하는 함수
        /// </summary>
        async void OnPageMoved()
        {
            // After a navigation the info is refetched and saved, and the event is set so the
            // background loop reloads or closes the window; an HTTP failure instead shows an error
            // and closes the window.
            try
            {
                await RefreshAnyInfoAsync().ConfigureAwait(false);

                SignalRefresh();
            }
            catch (HttpRequestException)
            {
                CoreViewManager.Instance.ShowDialog<CoreMessageWindow>(new CoreMessageViewModel(null,
                    CoreLanguageManager.Instance.GetLocalizedString("LoginKit_Api_Error_Infinite"), false));
                CoreViewManager.Instance.Close(_webPageViewModel?.Id ?? Guid.Empty);
            }
        }

        public async void OnWindowStateChanged(object? s, EventArgs e)
        {
            // Restoring or maximizing a host window refreshes the controls; minimizing does
            // nothing.
            if (s is Window window && window.WindowState != WindowState.Minimized)
            {
                await RefreshUiAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// 로그인 유저 모듈을 변경합니다.
        /// </summary>
        public async Task ChangeActiveTitleModuleAsync(UcTitleLoginUser loginUserModule)
        {
            // Calling with the active module after it has become hidden detaches it and unhooks
            // its window; any other call attaches it, replacing the previous module, and
            // refreshes.
            var window = Window.GetWindow(loginUserModule);

            if (_activeTitleModule == loginUserModule && loginUserModule.IsVisible == false)
            {
                window.StateChanged -= OnWindowStateChanged;

                _activeTitleModule = null;

                return;
            }

            window.StateChanged += OnWindowStateChanged;

            loginUserModule.CmdLogin = _exeLoginCommand;
            loginUserModule.CmdMyPage = _exeMyPageCommand;
            loginUserModule.CmdPointPage = _exePointCommand;

            _activeTitleModule = loginUserModule;

            await RefreshUiAsync().ConfigureAwait(false);
        }

        public async Task ChangeActiveLoginUserPopupItemAsync
            (UcPopupItemLoginUser loginUserPopupItem)
        {
            // Same toggle as ChangeActiveTitleModuleAsync, but without window events.
            if (_activeLoginUserPopupItem == loginUserPopupItem &&
                !loginUserPopupItem.IsVisible)
            {
                _activeLoginUserPopupItem = null;
                return;
            }
            loginUserPopupItem.CmdLogin = _exeLoginCommand;
            loginUserPopupItem.CmdMyPage = _exeMyPageCommand;
            _activeLoginUserPopupItem = loginUserPopupItem;

            await RefreshUiAsync().ConfigureAwait(false);
        }

        public async Task ChangeActivePointPopupItemAsync
           (UcPopupItemPoint pointPopupItem)
        {
            if (_activePointPopupItem == pointPopupItem &&
                !pointPopupItem.IsVisible)
            {
                _activePointPopupItem = null;
                return;
            }

            pointPopupItem.CmdPointPage = _exePointCommand;

            _activePointPopupItem = pointPopupItem;

            await RefreshUiAsync().ConfigureAwait(false);
        }

        void StartCommunicator()
        {
            try
            {
                // Manual-reset event named per environment; the Local prefix scopes the name to
                // the current session, so other processes in that session that open the same name
                // share it.
                _commEventWaitHandle = new EventWaitHandle(false, EventResetMode.ManualReset,
                    $"Local\\LormeriaLoginUser_{EnvConfig.Environment}", out _);

                _ = Task.Run(async Task () =>
                {
                    while (true)
                    {
                        // Blocks until SignalRefresh or another holder sets the event, then reads
                        // the info just saved locally, updates the web window and controls, and
                        // resets the event in finally so the next wait blocks again; failures are
                        // swallowed so the loop keeps running.
                        _commEventWaitHandle.WaitOne();

                        try
                        {
                            try
                            {
                                var userInfo = UserInfoHelper.GetUserInfo();
                                await RefreshWebPageAsync(userInfo).ConfigureAwait(false);
                                await RefreshUiAsync(userInfo).ConfigureAwait(false);
                            }
                            catch
                            {
                            }
                        }
                        finally
                        {
                            _commEventWaitHandle.Reset();
                        }
                    }
                });
            }
            catch
            {
            }
        }

        void SignalRefresh() => _commEventWaitHandle?.Set();

        /// <summary>
        /// Does nothing when no control is active. Given info is used as is; otherwise it is
        /// fetched and saved, and on an HTTP failure the cached file is used. Controls are updated
        /// on the UI thread before the info is kept for comparison.
        /// </summary>
        async Task RefreshUiAsync(UserInfoModel? userInfo = null)
        {
            if (_activeTitleModule == null && _activeLoginUserPopupItem == null && _activePointPopupItem == null) return;

            try
            {
                var resultUserInfo = userInfo ?? await RefreshAnyInfoAsync().ConfigureAwait(false);

                userInfo = resultUserInfo;
            }
            catch (HttpRequestException)
            {
                userInfo ??= UserInfoHelper.GetUserInfo();
            }

            await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                _activeTitleModule?.ChangeValue(userInfo.IsLogin, userInfo.Point, userInfo.Nickname, userInfo.ProfileImage);
                _activeLoginUserPopupItem?.ChangeValue(userInfo.IsLogin, userInfo.Nickname, userInfo.ProfileImage);
                _activePointPopupItem?.ChangeValue(userInfo.Point);
            });

            _userInfo = userInfo;
        }

        async Task RefreshWebPageAsync(UserInfoModel userInfo)
        {
            if (_webPageViewModel == null) return;

            // Example: the point page opened as a guest has AutoRedirect false, so when IsLogin
            // goes from false to true it is reloaded. Logging in from the login page, logging out,
            // or a refresh with no login change closes the window.
            if (_userInfo?.IsLogin != userInfo.IsLogin)
            {
                if (userInfo.IsLogin &&
                    _webPageViewModel.AutoRedirectUrlOnLoginSuccess == false)
                {
                    _webPageViewModel.LoadUrl();
                }
                else
                {
                    CoreViewManager.Instance.Close(_webPageViewModel.Id);
                }
            }
            else
            {
                CoreViewManager.Instance.Close(_webPageViewModel.Id);
            }
        }

        async Task<UserInfoModel?> RefreshAnyInfoAsync()
        {
            // Login metadata present means a signed-in user; otherwise guest info is fetched.
            if (LoginUserHelper.TryGetLoginUserMetadata() is not null)
            {
                return await RefreshLoginUserInfoAsync().ConfigureAwait(false);
            }
            else
            {
                return await RefreshGuestInfoAsync().ConfigureAwait(false);
            }
        }

        async Task<UserInfoModel> RefreshLoginUserInfoAsync()
        {
            var requestResult = await LoginUserHelper.GetUserPointBalanceAsync().ConfigureAwait(false);
            var profileInfoResult = await LoginUserHelper.GetUserInfoAsync().ConfigureAwait(false);
            // If either request returns null, metadata is checked again: if it is gone the session
            // ended and guest info is saved, and if it is still present the cached info is
            // returned unchanged.
            if (requestResult == null || profileInfoResult == null)
            {
                if (LoginUserHelper.TryGetLoginUserMetadata() is null)
                {
                    return await RefreshGuestInfoAsync().ConfigureAwait(false);
                }
                else
                {
                    return UserInfoHelper.GetUserInfo();
                }
            }
            UserInfoModel lastUserInfo = UserInfoHelper.GetUserInfo();

            var point = requestResult?.Total_point_amount ?? lastUserInfo.Point;
            var nickname = profileInfoResult?.Nickname ?? lastUserInfo.Nickname;

            // Saving also downloads or deletes the profile image and returns a new model, so its
            // ProfileImage reflects the new file.
            return await UserInfoHelper.SaveUserInfoAsync(true, point, nickname, profileInfoResult?.Profile_image_url);
        }

        async Task<UserInfoModel> RefreshGuestInfoAsync()
        {
            UserInfoModel userInfo = UserInfoHelper.GetUserInfo();
            var requestResult = await LoginUserHelper.GetGuestPointBalanceAsync().ConfigureAwait(false);
            var point = requestResult?.Total_point_amount ?? userInfo.Point;

            // Guests are saved with an empty nickname and no image URL, which deletes any cached
            // profile image.
            return await UserInfoHelper.SaveUserInfoAsync(false, point, string.Empty, null);
        }

        /// <summary>
        /// 10분 마다 자동으로 포인트와 프로필을 갱신합니다.
        /// </summary>
        void StartRefreshTimer()
        {
            // Ticks run on the dispatcher thread and refresh only the controls, not the web
            // window.
            _refreshTimer = new DispatcherTimer { Interval = TimeSpan.FromMinutes(10) };
            _refreshTimer.Tick += async (s, e) => await RefreshUiAsync().ConfigureAwait(false);
            _refreshTimer.Start();
        }
    }
}
