/*
 * User control in the Test progress namespace that loads its markup content on construction.
 */
namespace ezZip.Pages.Progress.Test;

public partial class UcFailed : global::System.Windows.Controls.UserControl
{
	public UcFailed()
	{
		this.InitializeComponent();
	}
}
