/*
 * User control in the Decompress progress namespace that loads its markup content on construction.
 */
namespace ezZip.Pages.Progress.Decompress;

public partial class UcFailed : global::System.Windows.Controls.UserControl
{
	public UcFailed()
	{
		this.InitializeComponent();
	}
}
