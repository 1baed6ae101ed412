/*
 * An address bar that switches between a breadcrumb view and a text box for typing a folder path,
 * with a popup list of matching subfolders. Focusing the text box hides the breadcrumb; typing or
 * Down runs ShowSuggestion, which scans the file system on a worker thread and then publishes
 * Suggestions and opens the popup on the UI thread. Choosing a suggestion runs LoadEntryCommand
 * with its path, while Escape, focus loss, outside clicks or window deactivation go through
 * CancelInputChange to bring the breadcrumb back. While the popup is open, the owner window's
 * mouse, key and activation events are hooked, and they are unhooked when it closes.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Fenravik.Core.Wpf.CustomEventArgs;
using Fenravik.Core.Wpf.Services;

namespace ezZip.CustomControl;

[TemplatePart(Name = InputTextBoxPartName, Type = typeof(TextBox))]
[TemplatePart(Name = PopupListBoxPartName, Type = typeof(ListBox))]
[TemplatePart(Name = PopupPartName, Type = typeof(Popup))]
internal sealed class CcFileExplorerBreadcrumBar : Control
{
    private const string InputTextBoxPartName = "Part_InputTextBox";
    private const string PopupListBoxPartName = "Part_popupListBox";
    private const string PopupPartName = "Part_popup";

    private TextBox? _inputText;
    private ListBox? _popupListBox;
    private ScrollViewer? _popupListScrollViewer;
    private Popup? _popup;
    /// <summary>
    /// The window that currently has the popup handlers attached; set when the popup opens and
    /// cleared when it closes, so OnPopupClosed knows what to detach.
    /// </summary>
    private Window? _ownerWindow;
    /// <summary>
    /// Created in OnApplyTemplate with a callback that cancels the input; AttachNcMouseHook and
    /// DetachNcMouseHook are called on it as the popup opens and closes.
    /// </summary>
    private CorePopupWindowHelper? _popupWindowHelper;

    /// <summary>
    /// True while the user moves through the suggestion list with the keyboard, so selection
    /// changes only preview the path in SelectedFolderPath instead of loading it. Down sets it;
    /// mouse presses, Up in the list and cancelling clear it.
    /// </summary>
    private bool _popupListBox_Keyboard;

    /// <summary>
    /// Set by key presses so that the next TextChanged refreshes the suggestions; a text change
    /// with no key press before it leaves this false and starts no scan.
    /// </summary>
    private bool _textChangedByKey;
    /// <summary>
    /// The expanded, trimmed path last passed to the scan; Up in the list puts it back, and
    /// CancelInputChange clears it.
    /// </summary>
    private string? _prevInputPath;

    #region Dependency Property 선언부

    public static readonly DependencyProperty SelectedFolderPathProperty = DependencyProperty.Register(
        nameof(SelectedFolderPath),
        typeof(string),
        typeof(CcFileExplorerBreadcrumBar),
        new FrameworkPropertyMetadata(string.Empty));

    /// <summary>
    /// Keeps SelectedFolderPath in step with SelectedFolder by copying the new folder's FilePath; a
    /// null new value leaves the path as it was.
    /// </summary>
    private static void OnSelectedFolderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is CcFileExplorerBreadcrumBar control)
        {
            if (e.NewValue is null)
                return;

            control.SelectedFolderPath = ((Model.EntryFolderModel)e.NewValue).FilePath;
        }
    }

    public string SelectedFolderPath
    {
        get => (string)GetValue(SelectedFolderPathProperty);
        set => SetValue(SelectedFolderPathProperty, value);
    }

    public static readonly DependencyProperty OpenSuggestionProperty = DependencyProperty.Register(
        nameof(OpenSuggestion),
        typeof(bool),
        typeof(CcFileExplorerBreadcrumBar),
        new FrameworkPropertyMetadata(false));

    public bool OpenSuggestion
    {
        get => (bool)GetValue(OpenSuggestionProperty);
        set => SetValue(OpenSuggestionProperty, value);
    }

    public static readonly DependencyProperty SuggestionsProperty = DependencyProperty.Register(
        nameof(Suggestions),
        typeof(ObservableCollection<string>),
        typeof(CcFileExplorerBreadcrumBar),
        new FrameworkPropertyMetadata(new ObservableCollection<string>()));

    public ObservableCollection<string> Suggestions
    {
        get => (ObservableCollection<string>)GetValue(SuggestionsProperty);
        set => SetValue(SuggestionsProperty, value);
    }

    public static readonly DependencyProperty SelectedFolderProperty = DependencyProperty.Register(
        nameof(SelectedFolder),
        typeof(Model.EntryFolderModel),
        typeof(CcFileExplorerBreadcrumBar),
        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedFolderChanged));

    public Model.EntryFolderModel SelectedFolder
    {
        get => (Model.EntryFolderModel)GetValue(SelectedFolderProperty);
        set => SetValue(SelectedFolderProperty, value);
    }

    public static readonly DependencyProperty LoadEntryCommandProperty = DependencyProperty.Register(
        nameof(LoadEntryCommand),
        typeof(ICommand),
        typeof(CcFileExplorerBreadcrumBar));

    public ICommand LoadEntryCommand
    {
        get => (ICommand)GetValue(LoadEntryCommandProperty);
        set => SetValue(LoadEntryCommandProperty, value);
    }

    public static readonly DependencyProperty BreadcrumbBarVisibleProperty = DependencyProperty.Register(
        nameof(BreadcrumbBarVisible),
        typeof(bool),
        typeof(CcFileExplorerBreadcrumBar),
        new FrameworkPropertyMetadata(true));

    public bool BreadcrumbBarVisible
    {
        get => (bool)GetValue(BreadcrumbBarVisibleProperty);
        set => SetValue(BreadcrumbBarVisibleProperty, value);
    }

    /// <summary>
    /// Only true in text mode with no suggestions; ShowSuggestion recomputes it each time it
    /// publishes results.
    /// </summary>
    public static readonly DependencyProperty EmptyHintPathTextVisibleProperty = DependencyProperty.Register(
        nameof(EmptyHintPathTextVisible),
        typeof(bool),
        typeof(CcFileExplorerBreadcrumBar));

    public bool EmptyHintPathTextVisible
    {
        get => (bool)GetValue(EmptyHintPathTextVisibleProperty);
        set => SetValue(EmptyHintPathTextVisibleProperty, value);
    }
    #endregion

    static CcFileExplorerBreadcrumBar() => DefaultStyleKeyProperty.OverrideMetadata(typeof(CcFileExplorerBreadcrumBar), new FrameworkPropertyMetadata(typeof(CcFileExplorerBreadcrumBar)));

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        if (GetTemplateChild(InputTextBoxPartName) is TextBox tbPart)
        {
            _inputText = tbPart;
            _inputText.KeyDown -= InputText_KeyDown;
            _inputText.KeyDown += InputText_KeyDown;
            _inputText.PreviewKeyDown -= InputText_PreviewKeyDown;
            _inputText.PreviewKeyDown += InputText_PreviewKeyDown;
            _inputText.TextChanged -= InputText_TextChanged;
            _inputText.TextChanged += InputText_TextChanged;
            _inputText.GotKeyboardFocus -= InputText_GotKeyboardFocus;
            _inputText.GotKeyboardFocus += InputText_GotKeyboardFocus;
            _inputText.LostKeyboardFocus -= InputText_LostKeyboardFocus;
            _inputText.LostKeyboardFocus += InputText_LostKeyboardFocus;
        }

        if (GetTemplateChild(PopupListBoxPartName) is ListBox lbPart)
        {
            _popupListBox = lbPart;
            _popupListBox.KeyDown -= PopupListBox_KeyDown;
            _popupListBox.KeyDown += PopupListBox_KeyDown;
            _popupListBox.PreviewMouseDown -= PopupListBox_PreviewMouseDown;
            _popupListBox.PreviewMouseDown += PopupListBox_PreviewMouseDown;
            _popupListBox.SelectionChanged -= PopupListBox_SelectionChanged;
            _popupListBox.SelectionChanged += PopupListBox_SelectionChanged;
        }

        if (GetTemplateChild(PopupPartName) is Popup pPart)
        {
            _popup = pPart;
            // The helper's callback cancels with the default restore, so the path reverts to
            // SelectedFolder's.
            _popupWindowHelper = new(_popup, () => CancelInputChange());
            _popup.Opened -= OnPopupOpened;
            _popup.Opened += OnPopupOpened;
            _popup.Closed -= OnPopupClosed;
            _popup.Closed += OnPopupClosed;
        }
    }

    /// <summary>
    /// Returns the worker task, which completes once the UI update has been queued, before that
    /// update has run.
    /// </summary>
    private Task ShowSuggestion(string input)
    {
        // Trims one trailing separator so C:\Data\ is treated as the folder C:\Data rather than a
        // folder plus an empty name; a root such as C:\ keeps its separator.
        input = Path.TrimEndingDirectorySeparator(input);
        input = Environment.ExpandEnvironmentVariables(input); // 경로에 다음과 같은 환경 변수가 포함된 문자열 내의 모든 환경 변수 참조를 확장.

        _prevInputPath = input;
        return Task.Run(() =>
        {
            List<string> results = new();

            // Example: input C:\Users lists every subfolder of C:\Users; input C:\Users\Pu is not
            // a folder, so the else branch lists subfolders of C:\Users whose names start with Pu,
            // ignoring case.
            if (Directory.Exists(input))
            {
                // 정확히 디렉토리 경로인 경우, 해당 디렉토리의 모든 하위 폴더를 추천
                foreach (var dir in Util.ExplorerUtil.SafeEnumerateDirectories(input))
                    results.Add(dir);
            }
            else
            {
                var parent = Path.GetDirectoryName(input);
                var filePart = Path.GetFileName(input) ?? string.Empty;
                // A bare name with no directory part, or a parent that does not exist, gives an
                // empty result.
                if (!string.IsNullOrWhiteSpace(parent) && Directory.Exists(parent))
                {
                    // 입력된 경로가 부분적으로 경로일 경우, 부분 경로와 일치하는 하위 폴더를 추천
                    var matches = Util.ExplorerUtil.SafeEnumerateDirectories(parent)
                                .Where(d => Path.GetFileName(d).StartsWith(filePart, StringComparison.OrdinalIgnoreCase));
                    results.AddRange(matches);
                }
            }

            // The results are published on the UI thread because the dependency properties below
            // can only be set on the thread that owns this control.
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                ObservableCollection<string> newSuggest = new();
                foreach (var item in results)
                {
                    newSuggest.Add(item);
                }

                Suggestions = newSuggest;
                EmptyHintPathTextVisible = !BreadcrumbBarVisible && Suggestions.Count == 0;
                // The popup opens only in text mode; if the breadcrumb came back before the scan
                // finished, the results are stored but the popup stays closed.
                OpenSuggestion = !BreadcrumbBarVisible;
            });
        });
    }

    private void EnterSuggestion(string? hintPath)
    {
        if (hintPath is null)
            return;

        // Cancels without restoring so SelectedFolderPath keeps the chosen path while the command
        // loads it.
        CancelInputChange(restoreSelectedFolderPath: false);
        LoadEntryCommand?.Execute(hintPath);
    }

    /// <summary>
    /// 입력을 취소하고 입력 뷰 모드로 되돌림
    /// </summary>
    /// <param name="restoreSelectedFolderPath">선택된 폴더로 입력 경로 복구 여부</param>
    public void CancelInputChange(bool restoreSelectedFolderPath = true)
    {
        Keyboard.ClearFocus();
        _popupListBox_Keyboard = false;
        BreadcrumbBarVisible = true;
        if (restoreSelectedFolderPath && SelectedFolder is not null)
            SelectedFolderPath = SelectedFolder.FilePath;
        OpenSuggestion = false;
        _prevInputPath = null;
        Focus();
    }

    /// <summary>
    /// Enter submits the text box's raw text, not the expanded path, and Escape only acts in text
    /// mode; any other key marks the next text change as typed so it refreshes the suggestions.
    /// </summary>
    private void InputText_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Enter)
        {
            EnterSuggestion(_inputText!.Text);
            return;
        }

        if (e.Key == Key.Escape && !BreadcrumbBarVisible)
        {
            CancelInputChange();
            e.Handled = true;
            return;
        }

        _textChangedByKey = true;
    }

    /// <summary>
    /// Arrow keys and Backspace are caught in the preview phase; Backspace only marks the change as
    /// typed and lets the key through to the text box.
    /// </summary>
    private void InputText_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Down)
        {
            _popupListBox_Keyboard = true;
            // Reuses the list already shown when the popup is open; otherwise scans
            // SelectedFolderPath first.
            var suggestion = OpenSuggestion ? Task.CompletedTask : ShowSuggestion(SelectedFolderPath);

            // Runs once the suggestions have been handed to the UI thread, at Input priority so the
            // popup and its item containers exist before focus moves into the list.
            suggestion.ContinueWith(_ => Dispatcher.InvokeAsync(() =>
            {
                _popupListBox!.Focus();
                if (_popupListBox!.ItemContainerGenerator.ContainerFromIndex(0) is ListBoxItem lbitem)
                    lbitem.Focus();
            }, System.Windows.Threading.DispatcherPriority.Input));
            e.Handled = true;
            return;
        }

        if (e.Key == Key.Up)
        {
            OpenSuggestion = false;
            e.Handled = true;
            return;
        }

        if (e.Key == Key.Back)
        {
            _textChangedByKey = true;
            return;
        }
    }

    /// <summary>
    /// Scans from SelectedFolderPath, not from the text box's own text.
    /// </summary>
    private void InputText_TextChanged(object sender, TextChangedEventArgs e)
    {
        if (_textChangedByKey)
        {
            ShowSuggestion(SelectedFolderPath);
            _textChangedByKey = false;
        }
    }

    /// <summary>
    /// With the popup closed the whole path is selected, queued at Input priority so it runs after
    /// the current focus handling; with the popup open, as when focus returns from the list, the
    /// caret goes to the end so typing continues.
    /// </summary>
    private void InputText_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
        if (OpenSuggestion is false)
            Dispatcher.InvokeAsync(_inputText!.SelectAll, System.Windows.Threading.DispatcherPriority.Input);
        else
            _inputText!.CaretIndex = _inputText.Text.Length;

        BreadcrumbBarVisible = false;
    }

    /// <summary>
    /// Focus moving from the text box into the open popup list must not cancel, so only a loss
    /// while the popup is closed reverts.
    /// </summary>
    private void InputText_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
        if (OpenSuggestion)
            return;

        CancelInputChange();
    }

    private void PopupListBox_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Escape)
        {
            CancelInputChange();
            e.Handled = true;
            return;
        }

        if (e.Key == Key.Enter)
        {
            EnterSuggestion(_popupListBox!.SelectedItem?.ToString());
            return;
        }

        // Up in the list goes back to the text box and restores the path typed before the list
        // preview overwrote it, or the selected folder's path if none is stored.
        if (e.Key == Key.Up)
        {
            SelectedFolderPath = _prevInputPath ?? SelectedFolder.FilePath;
            _inputText!.Focus();
            _popupListBox!.SelectedIndex = -1;
            _popupListBox_Keyboard = false;
            e.Handled = true;
            return;
        }
    }

    private void PopupListBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
        _popupListBox_Keyboard = false;

        // Only a press on the item already selected is handled here; a press on another item
        // changes the selection, which then loads through SelectionChanged because keyboard mode
        // was just cleared.
        if (ItemsControl.ContainerFromElement(_popupListBox, e.OriginalSource as DependencyObject) is ListBoxItem lbItem && lbItem.IsSelected)
        {
            EnterSuggestion(lbItem.Content.ToString());
            e.Handled = true;
        }
    }

    private void PopupListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (e.AddedItems.Count == 0)
            return;

        // Example: after Down, arrowing through the list writes each highlighted path to
        // SelectedFolderPath without loading it, while a mouse selection loads it at once.
        if (_popupListBox_Keyboard)
            SelectedFolderPath = e.AddedItems[0].ToString()!;
        else
            EnterSuggestion(e.AddedItems[0].ToString());
    }

    private void OnPopupOpened(object? sender, EventArgs e)
    {
        _ownerWindow = Window.GetWindow(this);
        if (_ownerWindow is null)
            return;

        _ownerWindow.PreviewMouseWheel -= Owner_PreviewMouseWheel;
        _ownerWindow.PreviewMouseWheel += Owner_PreviewMouseWheel;
        _ownerWindow.PreviewMouseDown -= Owner_PreviewMouseDown;
        _ownerWindow.PreviewMouseDown += Owner_PreviewMouseDown;
        _ownerWindow.PreviewKeyDown -= Owner_PreviewKeyDown;
        _ownerWindow.PreviewKeyDown += Owner_PreviewKeyDown;
        _ownerWindow.Deactivated -= Owner_Deactivated;
        _ownerWindow.Deactivated += Owner_Deactivated;
        _ownerWindow.Closed -= Owner_Closed;
        _ownerWindow.Closed += Owner_Closed;

        _popupWindowHelper!.AttachNcMouseHook(_ownerWindow);
    }

    private void OnPopupClosed(object? sender, EventArgs e)
    {
        if (_ownerWindow is not null)
        {
            _ownerWindow.PreviewMouseWheel -= Owner_PreviewMouseWheel;
            _ownerWindow.PreviewMouseDown -= Owner_PreviewMouseDown;
            _ownerWindow.PreviewKeyDown -= Owner_PreviewKeyDown;
            _ownerWindow.Deactivated -= Owner_Deactivated;
            _ownerWindow.Closed -= Owner_Closed;
            _popupWindowHelper!.DetachNcMouseHook();
            _ownerWindow = null;
        }
    }

    /// <summary>
    /// While the popup is open and the list exists, every wheel event in the owner window is marked
    /// handled; only when the pointer is over the list is a copy raised on the list's ScrollViewer,
    /// so the list still scrolls.
    /// </summary>
    private void Owner_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
    {
        // 팝업이 열려 있지 않으면 무시
        if (_popup?.IsOpen != true)
            return;

        if (_popupListBox is null)
            return;

        // 마우스가 listbox 위에 있을 때만 동작
        if (_popupListBox.IsVisible && _popupListBox.IsMouseOver)
        {
            _popupListScrollViewer ??= Util.VisualUtil.FindVisualChild<ScrollViewer>(_popupListBox);
            if (_popupListScrollViewer is not null)
            {
                // 스크롤 처리
                var args = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
                {
                    RoutedEvent = MouseWheelEvent
                };
                _popupListScrollViewer.RaiseEvent(args);
            }
        }

        e.Handled = true; // 이벤트를 완전히 소비하여 상위(메인창)로 전달 안됨
    }

    /// <summary>
    /// A press while the pointer is over this control keeps the input open; any other press in the
    /// owner window cancels it.
    /// </summary>
    private void Owner_PreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
        // 팝업 외부 클릭일 때 팝업 취소
        if (_popup?.IsOpen == true && !IsMouseOver)
            CancelInputChange();
    }

    private void Owner_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        // 팝업이 열려 있을 때 ESC 처리
        if (e.Key == Key.Escape)
        {
            if (_popup?.IsOpen == true)
            {
                // 팝업이 열려 있을 때만 Escape가 여기서 처리됨
                CancelInputChange();
                e.Handled = true;
            }
            // 팝업이 닫혀 있으면 여기서 아무것도 하지 않음 → InputText의 Key.Escape 처리로 내려감
        }
    }

    private void Owner_Deactivated(object? sender, EventArgs e)
    {
        // 창이 비활성화될 때 팝업 취소
        if (_popup?.IsOpen == true)
            CancelInputChange();
    }

    private void Owner_Closed(object? sender, EventArgs e)
        => _popupWindowHelper!.DetachNcMouseHook();
}
