using CommunityToolkit.Mvvm.ComponentModel;
using Fenravik.Core;
using Fenravik.Core.Windows.Explorer;
using SevenZipCore.Common.Enums;

namespace ezZip.Model;

/// <summary>
/// One archive format on the Default program page: its extension, the program that opens it now,
/// and whether it can still be made the program's.
/// </summary>
public sealed partial class FileAssociationModel : ObservableObject
{
	public SevenZipCompressFormatEnum Format { get; }

	/// <summary>
	/// The extension, e.g. ".7z".
	/// </summary>
	public string Caption { get; }

	/// <summary>
	/// True while the format is not yet opened by this program.
	/// </summary>
	[ObservableProperty]
	private bool enable;

	[ObservableProperty]
	private string appName = string.Empty;

	public FileAssociationModel(SevenZipCompressFormatEnum format, bool refresh)
	{
		Format = format;
		Caption = format.ToExtension();
		if (refresh)
		{
			Refresh();
		}
	}

	/// <summary>
	/// Reads the format's current program again.
	/// </summary>
	public void Refresh()
	{
		Enable = FileAssociationHelper.GetAssociatedProgId(Caption) != EnvConfig.ProgramName + Caption;
		AppName = FileAssociationHelper.GetAssociatedAppName(Caption) ?? string.Empty;
	}
}
