/*
 * User control in the ScanVirus progress namespace whose constructor loads the markup content.
 */
namespace ezZip.Pages.Progress.ScanVirus;

public partial class UcProgress : global::System.Windows.Controls.UserControl
{
	public UcProgress()
	{
		this.InitializeComponent();
	}
}
