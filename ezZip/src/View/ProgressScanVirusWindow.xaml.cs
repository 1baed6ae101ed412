/*
 * Virus scan progress window; ProgressWindow starts and stops the work, this builds layout.
 */
namespace ezZip.View;

public partial class ProgressScanVirusWindow : ProgressWindow
{
    public ProgressScanVirusWindow()
    {
        InitializeComponent();
    }
}
