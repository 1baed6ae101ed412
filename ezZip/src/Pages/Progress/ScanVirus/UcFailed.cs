/*
 * User control in the ScanVirus progress namespace that loads its markup content on construction.
 */
namespace ezZip.Pages.Progress.ScanVirus;

public partial class UcFailed : global::System.Windows.Controls.UserControl
{
	public UcFailed()
	{
		this.InitializeComponent();
	}
}
