/*
 * Compress progress user control; InitializeComponent builds its markup-defined content when
 * constructed.
 */
namespace ezZip.Pages.Progress.Compress;

public partial class UcSuccess : global::System.Windows.Controls.UserControl
{
	public UcSuccess()
	{
		this.InitializeComponent();
	}
}
