/*
 * Setting page derived from CoreBaseSettingPage; construction just builds the markup-defined
 * content.
 */
using Fenravik.Core.Foundation.CustomControls;

namespace ezZip.Pages.Setting;

public partial class UcPasswordPage : CoreBaseSettingPage
{
	public UcPasswordPage()
	{
		this.InitializeComponent();
	}
}
