/*
 * Password prompt window; once loaded, keyboard focus goes to the password box.
 */
using Fenravik.Core.Wpf.CustomControls;

namespace ezZip.View;

public partial class EnterPasswordWindow : CoreWindow
{
    public EnterPasswordWindow()
    {
        InitializeComponent();
        Loaded += (_, _) => PasswordInput.Focus();
    }
}
