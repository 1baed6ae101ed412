/*
 * Compression progress window; ProgressWindow starts and stops the work, this builds layout.
 */
namespace ezZip.View;

public partial class ProgressCompressWindow : ProgressWindow
{
    public ProgressCompressWindow()
    {
        InitializeComponent();
    }
}
