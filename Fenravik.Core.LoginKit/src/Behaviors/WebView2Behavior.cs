using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using Microsoft.Xaml.Behaviors;
using Fenravik.Core.LoginKit.Utils;
using Fenravik.Core.Wpf.CustomEventArgs;
using Fenravik.Core.Wpf.Services;

namespace Fenravik.Core.LoginKit.Behaviors;

/// <summary> Handle the behavior about WebView2. </summary>
internal sealed class WebView2Behavior : Behavior<WebView2>
{
    /// <summary> Handle source changed. </summary>
    public static readonly DependencyProperty SourceChangedProperty = DependencyProperty.Register(
        nameof(SourceChanged),
        typeof(ICommand),
        typeof(WebView2Behavior));

    /// <summary> Handle core initialization changed. </summary>
    public static readonly DependencyProperty CoreWebView2InitializationCompletedProperty = DependencyProperty.Register(
        nameof(CoreWebView2InitializationCompleted),
        typeof(ICommand),
        typeof(WebView2Behavior));

    /// <summary> Handle dialog is opened or not. </summary>
    public static readonly DependencyProperty IsDefaultDownloadDialogOpenChangedProperty = DependencyProperty.Register(
        nameof(IsDefaultDownloadDialogOpenChanged),
        typeof(ICommand),
        typeof(WebView2Behavior));

    /// <summary> Handle navigation completed. </summary>
    public static readonly DependencyProperty NavigationCompletedProperty = DependencyProperty.Register(
        nameof(NavigationCompleted),
        typeof(ICommand),
        typeof(WebView2Behavior));

    /// <summary> Handle dialog is shown or not. </summary>
    public static readonly DependencyProperty IsShownDefaultDownloadDialogProperty = DependencyProperty.Register(
        nameof(IsShownDefaultDownloadDialog),
        typeof(bool),
        typeof(WebView2Behavior),
        new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsShownDefaultDownloadDialogChanged));

    /// <summary> Store the status that webView2 can go back. </summary>
    public static readonly DependencyProperty CanGoBackProperty = DependencyProperty.Register(
        nameof(CanGoBack),
        typeof(bool),
        typeof(WebView2Behavior),
        new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    /// <summary> Store the status that webView2 can go forward. </summary>
    public static readonly DependencyProperty CanGoForwardProperty = DependencyProperty.Register(
        nameof(CanGoForward),
        typeof(bool),
        typeof(WebView2Behavior),
        new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    /// <summary>
    /// Backing for the "Is the default download dialog open" (<see cref="IsShownDefaultDownloadDialog" />) dependency property's changed event.
    /// </summary>
    /// <param name="d">
    /// The <see cref="DependencyObject" />
    /// on which the property has changed value.
    /// </param>
    /// <param name="e">
    /// Information about the change.
    /// </param>
    private static void OnIsShownDefaultDownloadDialogChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not WebView2Behavior webViewBehavior)
        {
            return;
        }

        // ReSharper disable once SuspiciousTypeConversion.Global
        if (Window.GetWindow(webViewBehavior.AssociatedObject) is FrameworkElement { IsLoaded: false })
        {
            return;
        }

        // Until EnsureCoreWebView2Async finishes, CoreWebView2 is null, so an early binding update
        // is ignored rather than throwing. Such a value is not replayed later; only the next
        // change is acted on.
        if (webViewBehavior.AssociatedObject?.CoreWebView2 == null)
        {
            return;
        }

        // Both directions of sync meet here: opening or closing the dialog raises
        // IsDefaultDownloadDialogOpenChanged, which writes this property back to the same value.
        // Skipping when the value already matches the control ends that round trip instead of
        // issuing a second open or close.
        if ((bool)e.NewValue == webViewBehavior.AssociatedObject.CoreWebView2.IsDefaultDownloadDialogOpen)
        {
            return;
        }

        if ((bool)e.NewValue)
        {
            webViewBehavior.AssociatedObject.CoreWebView2.OpenDefaultDownloadDialog();
        }
        else
        {
            webViewBehavior.AssociatedObject.CoreWebView2.CloseDefaultDownloadDialog();
        }
    }

    /// <summary> Gets handle the URI source property is changed. </summary>
    public ICommand? SourceChanged
    {
        get => (ICommand?)GetValue(SourceChangedProperty);
        set => SetValue(SourceChangedProperty, value);
    }

    /// <summary> Gets handle the CoreWebView initialization Is Completed </summary>
    public ICommand? CoreWebView2InitializationCompleted
    {
        get => (ICommand?)GetValue(CoreWebView2InitializationCompletedProperty);
        set => SetValue(CoreWebView2InitializationCompletedProperty, value);
    }

    /// <summary> Gets handle the default download dialog is open or not. </summary>
    public ICommand? IsDefaultDownloadDialogOpenChanged
    {
        get => (ICommand?)GetValue(IsDefaultDownloadDialogOpenChangedProperty);
        set => SetValue(IsDefaultDownloadDialogOpenChangedProperty, value);
    }

    /// <summary> Gets handle the navigation was complete. </summary>
    public ICommand? NavigationCompleted
    {
        get => (ICommand?)GetValue(NavigationCompletedProperty);
        set => SetValue(NavigationCompletedProperty, value);
    }

    /// <summary> Gets or sets a value indicating whether the default download dialog is shown or not. </summary>
    public bool IsShownDefaultDownloadDialog
    {
        get => (bool)GetValue(IsShownDefaultDownloadDialogProperty);
        set => SetValue(IsShownDefaultDownloadDialogProperty, value);
    }

    /// <summary> Gets or sets a value indicating whether the webView2 can go backward or not. </summary>
    public bool CanGoBack
    {
        get => (bool)GetValue(CanGoBackProperty);
        set => SetValue(CanGoBackProperty, value);
    }

    /// <summary> Gets or sets a value indicating whether the webView2 can go forward or not. </summary>
    public bool CanGoForward
    {
        get => (bool)GetValue(CanGoForwardProperty);
        set => SetValue(CanGoForwardProperty, value);
    }

    /// <summary> Fires when the behavior is attached to the object. </summary>
    protected override void OnAttached()
    {
        base.OnAttached();

        AssociatedObject.Loaded += OnWebViewLoaded;
        AssociatedObject.CoreWebView2InitializationCompleted += OnCoreWebView2InitCompleted;
        AssociatedObject.SourceChanged += OnSourceChanged;
    }

    /// <summary> Fires when the behavior is detached from the object. </summary>
    protected override void OnDetaching()
    {
        base.OnDetaching();

        // Removing the control handlers mirrors OnAttached so a detached behavior keeps no
        // references to the control.
        AssociatedObject.Loaded -= OnWebViewLoaded;
        AssociatedObject.CoreWebView2InitializationCompleted -= OnCoreWebView2InitCompleted;
        AssociatedObject.SourceChanged -= OnSourceChanged;

        // The core's handlers are removed only when it exists, because they are attached only
        // after a successful initialization.
        if (AssociatedObject?.CoreWebView2 != null)
        {
            AssociatedObject.CoreWebView2.WebMessageReceived -= OnWebMessageReceived;
            AssociatedObject.CoreWebView2.IsDefaultDownloadDialogOpenChanged -= OnIsDefaultDownloadDialogOpenChanged;
            AssociatedObject.CoreWebView2.NavigationCompleted -= OnNavigationCompleted;
        }
    }

    /// <summary>
    /// Executed every time the view is loaded.
    /// On the first load, initialises the CoreWebView2 environment and control.
    /// On subsequent loads, the CoreWebView2 already exists and nothing is done.
    /// </summary>
    /// <param name="s"> The source of the event. </param>
    /// <param name="e"> The <see cref="RoutedEventArgs" /></param>
    private async void OnWebViewLoaded(object s, RoutedEventArgs e)
    {
        // Return if the environment variable has been initialized.
        if (AssociatedObject.CoreWebView2 != null)
        {
            return;
        }

        // Ensure the local cache folder exists before WebView2 attempts to write to it.
        // WebView2Cache stores WebView2 runtime state such as cookies, local storage,
        // and cache data, in a separate folder for each language.
        var cachePath = Path.Combine(
            EachLocalPaths.WebView2CachePath, CoreLanguageManager.Instance.LanguageCode);
        Directory.CreateDirectory(cachePath);

        // Tell WebView2 which language to use for its built-in UI elements
        // (browser context menus, tooltips, dialogs) so they match the app's language.
        var webView2Options =
            new CoreWebView2EnvironmentOptions(
                $"--lang={CoreLanguageManager.Instance.LanguageCode}");

        // The same language code goes to both the --lang switch and the folder path, so the
        // interface language and the data folder always match for one environment.
        var environment =
            await CoreWebView2Environment.CreateAsync(
                options: webView2Options,
                userDataFolder: cachePath);
        await AssociatedObject.EnsureCoreWebView2Async(environment);
    }

    /// <summary>
    /// Fires after the CoreWebView2 initialization started by <see cref="WebView2.EnsureCoreWebView2Async" /> completes.
    /// Applies baseline CoreWebView2 settings and injects initialization scripts.
    /// </summary>
    /// <param name="s"> The source of the event. </param>
    /// <param name="e"> The <see cref="CoreWebView2InitializationCompletedEventArgs" />. </param>
    private async void OnCoreWebView2InitCompleted(
        object s,
        CoreWebView2InitializationCompletedEventArgs e)
    {
        if (!e.IsSuccess || AssociatedObject.CoreWebView2 == null)
        {
            return;
        }

        // Set before the script and handlers are added, so no page loaded after initialization has
        // developer tools available.
        AssociatedObject.CoreWebView2.Settings.AreDevToolsEnabled = false;

        // Inject a document-created script that runs before any page content loads on every navigation.
        // - Adds a stylesheet that hides password reveal (eye) icons and browser autofill buttons.
        // - Sends "MouseDown" via window.chrome.webview.postMessage on any click
        //   inside the webview so the host can close the download dialog.
        await AssociatedObject.CoreWebView2.AddScriptToExecuteOnDocumentCreatedAsync(
            @"
                (() => {
                    const inject = () => {
                        if (document.getElementById('hide-reveal-style')) return;
                        const style = document.createElement('style');
                        style.id = 'hide-reveal-style';
                        style.textContent =
                            'input[type=""password""]::-ms-reveal,' +
                            'input[type=""password""]::-ms-clear,' +
                            'input::-webkit-credentials-auto-fill-button { display: none !important; }';
                        (document.head || document.documentElement).appendChild(style);
                    };

                    if (document.readyState === 'loading') {
                        document.addEventListener('DOMContentLoaded', inject, { once: true });
                    } else {
                        inject();
                    }

                    window.addEventListener('click', () => window.chrome.webview.postMessage('MouseDown'), true);
                })();
            ");

        // These handlers are only attached once initialization succeeds; OnDetaching removes them
        // only when CoreWebView2 exists, which matches this order.
        AssociatedObject.CoreWebView2.WebMessageReceived += OnWebMessageReceived;
        AssociatedObject.CoreWebView2.IsDefaultDownloadDialogOpenChanged += OnIsDefaultDownloadDialogOpenChanged;
        AssociatedObject.CoreWebView2.NavigationCompleted += OnNavigationCompleted;

        // The command runs last, after settings, script and handlers are in place, so a consumer
        // that navigates from it already gets the stylesheet and click messages. It is never
        // called on a failed initialization.
        CoreWebView2InitializationCompleted?.Execute(
            new CoreRelayCmdEventArgs<CoreWebView2InitializationCompletedEventArgs>(s, e));
    }

    /// <summary>
    /// Fires when the page posts a message to the host via window.chrome.webview.postMessage.
    /// Currently handles the MouseDown message to close the download dialog.
    /// Only the MouseDown message is handled; any other message is ignored.
    /// </summary>
    /// <param name="s"> The source of the event. </param>
    /// <param name="e"> The <see cref="CoreWebView2WebMessageReceivedEventArgs" />. </param>
    // ReSharper disable once UnusedParameter.Local
    private void OnWebMessageReceived(object? s, CoreWebView2WebMessageReceivedEventArgs e)
    {
        // The injected script posts this on every click in the page, so a click anywhere inside
        // the browser sets the property false and closes the download panel through
        // OnIsShownDefaultDownloadDialogChanged. Other strings fall through untouched.
        if (e.TryGetWebMessageAsString() == "MouseDown")
        {
            IsShownDefaultDownloadDialog = false;
        }
    }

    // ReSharper disable once UnusedParameter.Local
    private void OnIsDefaultDownloadDialogOpenChanged(object? s, object e)
    {
        if (AssociatedObject?.CoreWebView2 == null)
        {
            return;
        }

        // Copies the real state back into the two-way property so a bound view model sees panels
        // opened or closed by the browser itself. The write re-enters the changed callback, which
        // returns at the equality check.
        IsShownDefaultDownloadDialog = AssociatedObject.CoreWebView2.IsDefaultDownloadDialogOpen;

        IsDefaultDownloadDialogOpenChanged?.Execute(new CoreRelayCmdEventArgs<EventArgs>(s, EventArgs.Empty));
    }

    // ReSharper disable once UnusedParameter.Local
    private void OnSourceChanged(object s, CoreWebView2SourceChangedEventArgs e)
    {
        if (AssociatedObject?.CoreWebView2 == null)
        {
            return;
        }

        // History availability is read again on every source change as well as on navigation
        // completion, since a same-document change can update the history without a full
        // navigation.
        CanGoBack = AssociatedObject.CoreWebView2.CanGoBack;
        CanGoForward = AssociatedObject.CoreWebView2.CanGoForward;

        SourceChanged?.Execute(new CoreRelayCmdEventArgs<CoreWebView2SourceChangedEventArgs>(s, e));
    }

    // ReSharper disable once UnusedParameter.Local
    private void OnNavigationCompleted(object s, CoreWebView2NavigationCompletedEventArgs e)
    {
        if (AssociatedObject?.CoreWebView2 == null)
        {
            return;
        }

        // Reading again here picks up history changes that are only final once the navigation
        // completes, before the bound command runs.
        CanGoBack = AssociatedObject.CoreWebView2.CanGoBack;
        CanGoForward = AssociatedObject.CoreWebView2.CanGoForward;

        NavigationCompleted?.Execute(new CoreRelayCmdEventArgs<CoreWebView2NavigationCompletedEventArgs>(s, e));
    }
}
