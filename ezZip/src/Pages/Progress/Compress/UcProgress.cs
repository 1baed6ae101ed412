/*
 * User control in the Compress progress namespace whose constructor loads the markup content.
 */
namespace ezZip.Pages.Progress.Compress;

public partial class UcProgress : global::System.Windows.Controls.UserControl
{
	public UcProgress()
	{
		this.InitializeComponent();
	}
}
