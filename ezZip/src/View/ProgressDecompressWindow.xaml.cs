/*
 * Extraction progress window; ProgressWindow starts and stops the work, this builds layout.
 */
namespace ezZip.View;

public partial class ProgressDecompressWindow : ProgressWindow
{
    public ProgressDecompressWindow()
    {
        InitializeComponent();
    }
}
