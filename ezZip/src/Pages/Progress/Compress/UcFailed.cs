/*
 * User control in the Compress progress namespace that loads its markup content on construction.
 */
namespace ezZip.Pages.Progress.Compress;

public partial class UcFailed : global::System.Windows.Controls.UserControl
{
	public UcFailed()
	{
		this.InitializeComponent();
	}
}
