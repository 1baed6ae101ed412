/*
 * Dialog window for editing a password; its code only builds the layout.
 */
using Fenravik.Core.Wpf.CustomControls;

namespace ezZip.View;

public partial class SettingEditPasswordWindow : CoreWindow
{
    public SettingEditPasswordWindow()
    {
        InitializeComponent();
    }
}
