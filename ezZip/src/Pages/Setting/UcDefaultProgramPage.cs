/*
 * Setting page derived from CoreBaseSettingPage whose constructor only loads its markup content.
 */
using Fenravik.Core.Foundation.CustomControls;

namespace ezZip.Pages.Setting;

public partial class UcDefaultProgramPage : CoreBaseSettingPage
{
	public UcDefaultProgramPage()
	{
		this.InitializeComponent();
	}
}
