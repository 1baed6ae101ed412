/*
 * Window shown for FileExplorerViewModel; its code only builds the layout.
 */
using Fenravik.Core.Wpf.CustomControls;

namespace ezZip.View;

public partial class FileExplorerWindow : CoreWindow
{
    public FileExplorerWindow()
    {
        InitializeComponent();
    }
}
