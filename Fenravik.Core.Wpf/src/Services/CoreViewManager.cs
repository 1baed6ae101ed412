using System.ComponentModel;
using System.Windows;
using System.Windows.Interop;
using Fenravik.Core.Wpf.ViewModels;

namespace Fenravik.Core.Wpf.Services;

/// <summary>
/// Opens windows for view models. The view model becomes the window's DataContext, the window is
/// kept under the view model's Id until it closes, and a DialogResult set on the view model closes
/// it.
/// </summary>
public sealed class CoreViewManager
{
    public static CoreViewManager Instance { get; } = new();

    private readonly Dictionary<Guid, Window> _windows = new();

    private CoreViewManager()
    {
    }

    public TWindow Show<TWindow>(CoreDialogViewModel viewModel) where TWindow : Window, new()
    {
        var window = Create<TWindow>(viewModel);
        window.Show();
        return window;
    }

    /// <summary>
    /// True only when the view model confirmed the dialog.
    /// </summary>
    public bool ShowDialog<TWindow>(CoreDialogViewModel viewModel) where TWindow : Window, new()
    {
        var window = Create<TWindow>(viewModel);
        var owner = Application.Current?.Windows.OfType<Window>().FirstOrDefault(i => i.IsActive && i != window);
        if (owner != null)
        {
            window.Owner = owner;
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }
        window.ShowDialog();
        return viewModel.DialogResult == true;
    }

    public Window? GetWindow(Guid id)
    {
        return _windows.GetValueOrDefault(id);
    }

    public IntPtr GetWindowHandle(Guid id)
    {
        return GetWindow(id) is { } window ? new WindowInteropHelper(window).Handle : IntPtr.Zero;
    }

    public void Close(Guid id)
    {
        if (GetWindow(id) is { } window)
        {
            window.Dispatcher.Invoke(window.Close);
        }
    }

    private TWindow Create<TWindow>(CoreDialogViewModel viewModel) where TWindow : Window, new()
    {
        var window = new TWindow { DataContext = viewModel };
        _windows[viewModel.Id] = window;

        PropertyChangedEventHandler handler = (_, e) =>
        {
            if (e.PropertyName == nameof(CoreDialogViewModel.DialogResult) && viewModel.DialogResult != null)
            {
                // A window that already closed itself, as a dialog's cancel button does, is left alone.
                window.Dispatcher.InvokeAsync(() =>
                {
                    if (_windows.ContainsKey(viewModel.Id))
                    {
                        window.Close();
                    }
                });
            }
        };
        viewModel.PropertyChanged += handler;
        window.Closed += (_, _) =>
        {
            viewModel.PropertyChanged -= handler;
            _windows.Remove(viewModel.Id);
        };
        return window;
    }
}
