/*
 * Settings dialog window whose code only builds its XAML-defined layout.
 */
using Fenravik.Core.Wpf.CustomControls;

namespace ezZip.View;

public partial class SettingAutoDeleteExKeywordWindow : CoreWindow
{
    public SettingAutoDeleteExKeywordWindow()
    {
        InitializeComponent();
    }
}
