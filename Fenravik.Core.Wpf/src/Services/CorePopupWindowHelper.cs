using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;

namespace Fenravik.Core.Wpf.Services;

/// <summary>
/// Calls back when the owner window's title bar or border is pressed, which WPF's mouse events do
/// not report, so an open popup can close.
/// </summary>
public sealed class CorePopupWindowHelper
{
    private const int WM_NCLBUTTONDOWN = 0x00A1;
    private const int WM_NCRBUTTONDOWN = 0x00A4;

    private readonly Popup _popup;
    private readonly Action _onOutsideClick;
    private HwndSource? _source;

    public CorePopupWindowHelper(Popup popup, Action onOutsideClick)
    {
        _popup = popup;
        _onOutsideClick = onOutsideClick;
    }

    public void AttachNcMouseHook(Window window)
    {
        DetachNcMouseHook();
        _source = PresentationSource.FromVisual(window) as HwndSource;
        _source?.AddHook(WndProc);
    }

    public void DetachNcMouseHook()
    {
        _source?.RemoveHook(WndProc);
        _source = null;
    }

    private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
    {
        if ((msg == WM_NCLBUTTONDOWN || msg == WM_NCRBUTTONDOWN) && _popup.IsOpen)
        {
            _onOutsideClick();
        }
        return IntPtr.Zero;
    }
}
