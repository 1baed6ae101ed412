/*
 * User control in the Decompress progress namespace whose constructor loads the markup content.
 */
namespace ezZip.Pages.Progress.Decompress;

public partial class UcProgress : global::System.Windows.Controls.UserControl
{
	public UcProgress()
	{
		this.InitializeComponent();
	}
}
