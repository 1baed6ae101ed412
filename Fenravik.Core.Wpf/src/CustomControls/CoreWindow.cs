using System.Windows;

namespace Fenravik.Core.Wpf.CustomControls;

/// <summary>
/// The base of every window of the program: centred, sized to its content, drawn with the theme's
/// brushes.
/// </summary>
public class CoreWindow : Window
{
    public CoreWindow()
    {
        WindowStartupLocation = WindowStartupLocation.CenterScreen;
        SizeToContent = SizeToContent.WidthAndHeight;
        SetResourceReference(BackgroundProperty, "General.Background");
        SetResourceReference(ForegroundProperty, "General.Foreground");
    }
}
