/*
 * Archive test progress window; ProgressWindow starts and stops the work, this builds layout.
 */
namespace ezZip.View;

public partial class ProgressTestWindow : ProgressWindow
{
    public ProgressTestWindow()
    {
        InitializeComponent();
    }
}
