using Fenravik.Core.Wpf.CustomControls;

namespace Fenravik.Core.Wpf.Views;

public partial class CoreMessageWindow : CoreWindow
{
    public CoreMessageWindow()
    {
        InitializeComponent();
    }
}
